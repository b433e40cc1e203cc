/*
 * Event payload that carries a power-up id and the world position where the power-up is to be
 * created.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class CreatePowerUpEventData
    {
        public string powerUpId;
        public Vector3 position;

        public CreatePowerUpEventData(string powerUpId, Vector3 position)
        {
            this.powerUpId = powerUpId;
            this.position = position;
        }
    }
}
