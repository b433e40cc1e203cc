/*
 * Base asset for spell indicators, holding a logic controller name and a position offset and
 * exposing them through ISpellIndicatorData. It has no Create menu entry of its own; its
 * subclasses supply the entries.
 */
using UnityEngine;
using ArenaTargetFilter = ArenaMode.CoreGameplay.ArenaTargetFilter;

namespace ArenaMode.CoreGameplay
{
    public class BaseSpellIndicatorData: ScriptableObject, ISpellIndicatorData
    {
        [SerializeField]
        private string logicController;
        
        [SerializeField]
        private Vector3 positionOffset;

        public string ID => name;
        public string LogicController => logicController;
        public Vector3 PositionOffset => positionOffset;
    }
}
