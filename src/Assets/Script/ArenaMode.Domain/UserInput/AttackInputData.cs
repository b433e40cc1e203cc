/*
 * Serializable attack input: an aim direction plus a status int that holds an AttackInputStatus
 * value, where holding is 0 and release is 1.
 */
using UnityEngine;

namespace ArenaMode
{
    [System.Serializable]
    public struct AttackInputData
    {
        public enum AttackInputStatus
        {
            holding,
            release,
        }

        public Vector2 inputDirection;
        public int status;
    }
}
