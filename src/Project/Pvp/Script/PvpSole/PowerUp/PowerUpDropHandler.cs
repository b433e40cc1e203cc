/*
 * Makes an attackable entity drop a power-up when it dies. Awake subscribes to the entity's death
 * callback, and OnDestroy unsubscribes. On death, the handler posts one CreatePowerUp event with
 * an id picked at random from its list and the entity's current position. ArenaPvpMapController
 * adds this component to props whose placeholder lists drop ids.
 */
using ArenaMode.CoreGameplay;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ArenaMode.SolePvpGameplay {
    
    [RequireComponent(typeof(IArenaAttackableEntity))]
    public class PowerUpDropHandler : MonoBehaviour {
        [SerializeField]
        private string[] shouldDropPowerUpIds;

        private IArenaAttackableEntity attackableEntity;
        
        private void Awake() {
            attackableEntity = GetComponent<IArenaAttackableEntity>();
            if (attackableEntity == null) return;
            attackableEntity.onUnitDie += OnUnitDie;
        }

        private void OnDestroy() {
            if (attackableEntity == null) return;
            attackableEntity.onUnitDie -= OnUnitDie;
        }

        /// <summary>
        /// Called right after AddComponent, so the ids are in place once Awake has already
        /// subscribed.
        /// </summary>
        public void SetPowerUpIds(string[] ids) {
            shouldDropPowerUpIds = ids;
        }
        
        /// <summary>
        /// The integer Random.Range excludes its upper bound, so every index is valid. A null or
        /// empty array throws here when the entity dies.
        /// </summary>
        private string RandomPowerUp() {
            return shouldDropPowerUpIds[Random.Range(0, shouldDropPowerUpIds.Length)];
        }
        
        private void OnUnitDie(IArenaEntity suspect, IArenaEntity victim) {
            // More powerUp can be created by calling more Post event with different power up id
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.CreatePowerUp,
                new CreatePowerUpEventData(RandomPowerUp(), transform.position));
        }
    }
}
