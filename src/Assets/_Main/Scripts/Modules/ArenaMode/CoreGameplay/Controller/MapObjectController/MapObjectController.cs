/*
 * Exposes the spawn point transforms assigned in the inspector through a getter that returns the
 * serialized array itself.
 */
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class MapObjectController : MonoBehaviour
    {
        [SerializeField] private Transform[] spawnPoints;

        public Transform[] SpawnPoints => spawnPoints;
    }
}
