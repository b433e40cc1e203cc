/*
 * Indicator data: an id, a logic controller name and a position offset.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface ISpellIndicatorData
    {
        string ID { get; }
        string LogicController { get; }
        Vector3 PositionOffset { get; }
    }
}
