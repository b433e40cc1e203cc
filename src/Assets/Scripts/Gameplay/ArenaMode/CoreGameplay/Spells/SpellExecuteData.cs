/*
 * Plain holder for a spell's chosen direction, target and position.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class SpellExecuteData
    {
        public Vector3 selectedDirection;
        public IArenaEntity selectedTarget;
        public Vector3 selectPosition;
    }
}
