/*
 * Serializable movement input: stick direction and whether it is currently pressed.
 */
using UnityEngine;

namespace ArenaMode
{
    [System.Serializable]
    public struct MoveInputData
    {
        public Vector2 inputDirection;
        public bool isPressing;
    }
}
