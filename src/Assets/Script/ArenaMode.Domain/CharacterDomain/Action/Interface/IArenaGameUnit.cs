/*
 * An entity that belongs to an ArenaTeam, read through Team and set through SetTeam.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface IArenaGameUnit : IArenaEntity
    {
        ArenaTeam Team { get; }
        void SetTeam(ArenaTeam team);
    }
}
