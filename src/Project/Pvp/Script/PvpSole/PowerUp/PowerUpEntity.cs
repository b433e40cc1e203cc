/*
 * A pickup entity that a living hero collects by touching it. InitializePowerUpEntity sets the
 * name, tag and trigger collider from the data and activates the entity. After that, on the server
 * only, a trigger-stay from a living hero posts an EntityTakeBuff event with the buff id. It then
 * notifies the hero's PowerUpCollector if the hero has one, disables the collider and marks the
 * entity removed.
 */
using ArenaMode.CoreGameplay;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay {
    public class PowerUpEntity : ArenaEntity {
        public IPowerUpEntityData PowerUpData { get; protected set; }

        public void InitializePowerUpEntity(IPowerUpEntityData data) {
            PowerUpData = data;
            SetName(data.Name);
            SetObjectTag(data.Tag);
            ApplyColliderData(data.ColliderSize);
            EntityCollider.SetColliderIsTrigger(true);
            // Created while playing: the game only activates the entities present at the start.
            SetActivated(true);
        }

        protected override void OnDetectTriggerStay(Collider collider, IEntityColliderDetector collisionDetector) {
            if (!IsServer || !IsActivated || ShouldRemoved || PowerUpData == null) return;
            if (!collider.TryGetComponent(out IEntityColliderDetector detector) ||
                !detector.GetActor().TryGetComponent(out ArenaHero hero) || hero.IsDead()) return;

            CollectBy(hero);
        }

        private void CollectBy(ArenaHero hero) {
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeBuff,
                new TakeBuffData(this, hero, PowerUpData.PowerUpBuffID));
            if (hero.TryGetComponent(out PowerUpCollector collector)) {
                collector.CollectPowerUp();
            }
            EntityCollider.SetColliderActive(false);
            SetRemoved();
        }
    }
}
