/*
 * Destructible crate prop that adds hit points to the base dynamic prop. HP starts at the MaxHP of
 * crate prop data, and damage lowers it, clamping at zero. Reaching zero disables the collider,
 * raises onUnitDie and posts a ShowGameVfx event with the crate's destroy effect at its position.
 * The server pushes every HP change to observers, and late sync sends a crate snapshot with both
 * HP values to one connection. Healing is not supported.
 */
using System;
using System.Threading.Tasks;
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LevelCratePropSyncData : BaseDynamicPropSyncData
    {
        public float maxHP;
        public float currentHP;
    }
    
    public class LevelCrateProp : BaseDynamicProp, IArenaAttackableEntity
    {
        public float MaxHP { get; protected set; }
        public float CurrentHP { get; protected set; }
        
        public event EntityDieAction onUnitDie;
        public event ArenaEntityTakeDamageAction onUnitTakeDamage;
        public event ArenaEntityTakeDamageAction onUnitTakeHeal;
        
        public Action onHpChange;

        private string destroyVfxId;
        
        protected override void ServerSyncData(NetworkConnection connection)
        {
            // Replaces the base prop sync so the snapshot also carries HP values.
            TargetRpcSyncCrateData(connection, CreateCrateSyncData());
        }

        [TargetRpc]
        private void TargetRpcSyncCrateData(NetworkConnection connection, LevelCratePropSyncData data)
        {
            ApplySyncEntityData(data);
            ApplySyncPropData(data);
            ApplyCrateData(data);
        }

        private void ApplyCrateData(LevelCratePropSyncData data)
        {
            // MaxHP is set before current HP so onHpChange listeners read both new values.
            MaxHP = data.maxHP;
            DoSetCurrentHp(data.currentHP);
        }
        
        /// <summary>
        /// Sets HP on this side only and notifies onHpChange; SetCurrentHp adds the broadcast from
        /// the server.
        /// </summary>
        private void DoSetCurrentHp(float currentHP)
        {
            CurrentHP = currentHP;
            onHpChange?.Invoke();
        }
        
        protected LevelCratePropSyncData CreateCrateSyncData()
        {
            return new LevelCratePropSyncData()
            {
                id = ID,
                tag = Tag,
                isActivated = IsActivated,
                team = Team,
                name = Name,
                skinId = SelectedSkinId,
                propDataId = PropData.ID,
                maxHP = MaxHP,
                currentHP = CurrentHP
            };
        }

        public override void LoadPropData(IMapPropData propData)
        {
            base.LoadPropData(propData);

            // HP and the destroy effect come only from crate prop data; for other prop data they
            // keep their previous values, which start at zero, so IsDead is true.
            if (propData is CratePropData cratePropData)
            {
                MaxHP = cratePropData.MaxHP;
                destroyVfxId = cratePropData.DestroyVfxId;
                
                SetCurrentHp(MaxHP);
            }
        }

        private void SetCurrentHp(float hp)
        {
            DoSetCurrentHp(hp);
            
            if (IsServer)
            {
                ClientRpcSetCurrentHp(CurrentHP);
            }
        }
        
        public bool CanDie() => !IsDead();
        
        public bool CanTakeDamage() => !IsDead();
        
        public bool CanTakeHeal() => false;

        public override bool CanBeTargeted() => true;

        public void Die(IArenaEntity suspect)
        {
            EntityCollider.SetColliderActive(false);
            
            onUnitDie?.Invoke(suspect, this);
            // If destroyVfxId is empty or unknown, the VFX service drops this event without
            // showing anything.
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.ShowGameVfx, new ShowVfxData(destroyVfxId, Transform.Position, Quaternion.identity, null, null));
        }

        public bool IsDead() => CurrentHP <= 0;
        
        public async Task<bool> IsDeadAsync() => CurrentHP <= 0;

        public void TakeDamage(IArenaEntity from, float damage, bool shouldReveal = true)
        {
            // Clamped at zero: 30 HP taking 50 damage becomes 0, which triggers Die below;
            // CanTakeDamage is not consulted here, so a hit at 0 HP calls Die again.
            SetCurrentHp(Mathf.Max(0, CurrentHP - damage));

            if (IsServer)
            {
                ClientRpcSetCurrentHp(CurrentHP);
            }
            
            if (CurrentHP == 0)
            {
                Die(from);
            }
        }

        [ObserversRpc]
        private void ClientRpcSetCurrentHp(float currentHP)
        {
            // Runs on observers and only applies the value, without broadcasting it again.
            DoSetCurrentHp(currentHP);
        }
        
        public void TakeHeal(IArenaEntity from, float heal)
        {
            
        }

        public virtual float ReduceDamage(float inputDamage)
        {
            return inputDamage;
        }

        public virtual float AmplifyHeal(float inputHeal)
        {
            return inputHeal;
        }

        public virtual float GetMaxHp()
        {
            return MaxHP;
        }

        public virtual float GetCurrentHp()
        {
            return CurrentHP;
        }

        public virtual bool EvadeHit()
        {
            return false;
        }

        public virtual float GetAttackDamage()
        {
            return 0;
        }
    }
}
