/*
 * Serializable spell-cast input: which spell slot to cast and its aim direction.
 */
using UnityEngine;

namespace ArenaMode
{
    [System.Serializable]
    public struct CastSpellInputData
    {
        public int spellIndex;
        public Vector2 inputDirection;
    }
}
