/*
 * A scene-wide helper that gives bots map positions. It picks the configured crate attack point
 * nearest an actor within a radius of a crate, and it searches the unit grid around a point for a
 * spot with no HardBlock or SoftBlock collider beneath it. The first instance to Awake becomes
 * Instance, and Instance is cleared only when that same instance is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay {
    public class BotMapHelper : MonoBehaviour {
        [SerializeField]
        private Transform[] crateAttackPositions;

        public static BotMapHelper Instance { get; protected set; }

        protected void Awake() {
            if (Instance == null) {
                Instance = this;
            }
        }

        protected void OnDestroy() {
            if (Instance == this) {
                Instance = null;
            }
        }

        public virtual Vector3 GetCrateAttackPosition(Vector3 cratePosition, Vector3 actorPosition, float radius) {
            var attackPositions = new List<Vector3>();
            foreach (var item in crateAttackPositions) {
                if (item == null) {
                    continue;
                }

                // Squared distances avoid a square root; a point exactly at the radius is still
                // kept.
                if (Vector3.SqrMagnitude(cratePosition - item.position) > Mathf.Pow(radius, 2f)) {
                    continue;
                }

                attackPositions.Add(item.position);
            }

            if (attackPositions.Count == 0) {
                // If no attack point is in range, the crate's own position is returned.
                return cratePosition;
            }

            var result = cratePosition;
            foreach (var item in attackPositions) {
                // The first candidate seeds result; later candidates replace it only when strictly
                // closer to the actor, so ties keep the earlier transform.
                if (result == cratePosition) {
                    result = item;
                    continue;
                }

                if (Vector3.SqrMagnitude(result - actorPosition) <= Vector3.SqrMagnitude(item - actorPosition)) {
                    continue;
                }

                result = item;
            }

            return result;
        }

        public virtual Vector3? GetWalkablePosition(Vector3 position) {
            var checkedNeighborPositions = new List<Vector3>();
            var availablePositions = new List<Vector3>();
            // A step budget of 4 reaches cells up to 3 unit steps away, and the first free cell
            // found in forward, back, right, left search order is returned.
            CheckNeighbor(position, checkedNeighborPositions, availablePositions, 4);
            if (availablePositions.Count < 1) {
                return null;
            }

            return availablePositions[0];
        }

        private void CheckNeighbor(Vector3 position, List<Vector3> checkedPosition, List<Vector3> availablePosition, int remainStep) {
            if (remainStep == 0) {
                return;
            }

            var mask = (1 << LayerMask.NameToLayer("HardBlock")) | (1 << LayerMask.NameToLayer("SoftBlock"));
            // The ray starts at y=10 and goes down 11 units, to y=-1; a hit on either block layer
            // marks the cell as blocked.
            if (!Physics.Raycast(origin: new Vector3(position.x, 10f, position.z), Vector3.down, maxDistance: 11f, layerMask: mask)) {
                availablePosition.Add(position);
                return;
            }

            checkedPosition.Add(position);
            this.CheckNeighbor(position + Vector3.forward, checkedPosition, availablePosition, remainStep - 1);
            this.CheckNeighbor(position + Vector3.back, checkedPosition, availablePosition, remainStep - 1);
            this.CheckNeighbor(position + Vector3.right, checkedPosition, availablePosition, remainStep - 1);
            this.CheckNeighbor(position + Vector3.left, checkedPosition, availablePosition, remainStep - 1);
        }
    }
}
