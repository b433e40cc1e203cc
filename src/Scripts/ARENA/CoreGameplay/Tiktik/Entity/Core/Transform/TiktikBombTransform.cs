/*
 * Moves bomb projectiles toward a destination across the ground plane, ignoring any height
 * difference.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class TiktikBombTransform : ProjectileTransform
    {
        public override void MoveToPosition(Vector3 destination, float speed)
        {
            Vector3 toTarget = destination - transform.position;
            toTarget.y = 0;

            // Movement stops within about 0.03 units; a speed of 2000 moves 2 units per second.
            if (toTarget.sqrMagnitude <= 0.001f)
                return;

            GetTransform().position += toTarget.normalized * speed/1000 * Time.deltaTime;
        }
    }
}
