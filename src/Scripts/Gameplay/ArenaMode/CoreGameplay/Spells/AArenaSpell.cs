/*
 * Base for networked arena spells: holds spell data, owner, the player's aim and the indicator,
 * and gives subclasses helpers for movement and rotation locks, area queries, target picking,
 * landing checks and damage. On a client, OnStartClient asks the server for sync data; the server
 * answers that client alone with the spell ID and owner, and the client loads data from
 * AContentProvider, sets the owner and builds a hidden indicator. State, cooldown and cast rules
 * are left to subclasses.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using FishNet.Object;
using UnityEngine;
using Object = UnityEngine.Object;
using Sequence = DG.Tweening.Sequence;

namespace ArenaMode.CoreGameplay
{
    public abstract class AArenaSpell : NetworkBehaviour, IArenaSpell, IUpdatable
    {
        /// <summary>
        /// Set by LoadSpellData or ApplySyncSpellData; the CheckAnd helpers do nothing while it is
        /// null.
        /// </summary>
        protected IArenaSpellData spellData;

        /// <summary>
        /// Serialized so it can be set in the inspector; DoSetSpellOwner overwrites it, and an
        /// owner that is not an ArenaCharacter becomes null through the as-cast.
        /// </summary>
        [SerializeField]
        protected ArenaCharacter spellOwner;

        /// <summary>
        /// Filled by ProcessExecuteData, falling back to the owner's facing when the input is zero.
        /// </summary>
        protected Vector3 selectedDirection;

        protected Vector3 selectedPosition;

        protected IArenaEntity selectedTarget;

        /// <summary>
        /// Created at most once by DoCreateSpellIndicator and then reused.
        /// </summary>
        protected ISpellIndicator spellIndicator;

        public abstract int CurrentState { get; }
        public abstract int CurrentCoolDown { get; }
        public abstract int CurrentChannelTime { get; }
        public abstract bool CanCancel();
        public abstract bool CanCast();
        public abstract int GetCooldown();
        public abstract void SetState(int state);
        public abstract void SetCooldown(int cooldown);

        public IArenaSpellData SpellData => spellData;
        public IArenaCharacter SpellOwner => spellOwner;
        public bool IsActive { get; protected set; }
        /// <summary>
        /// Raised only through RaiseStateChanged; ChangeState does not raise it.
        /// </summary>
        public event SpellStateEvent onChangeState;
        public event Action onSpellInterrupted;
        public event Action onSpellFinished;

        protected void RaiseSpellFinishedEvent()
        {
            onSpellFinished?.Invoke();
        }

        protected void RaiseSpellInterruptedEvent()
        {
            onSpellInterrupted?.Invoke();
        }

        /// <summary>
        /// Each client pulls its own spell setup after spawning; LocalConnection lets the server
        /// address the reply to this client only.
        /// </summary>
        public override void OnStartClient()
        {
            base.OnStartClient();
            ServerRpcRequestSyncData(LocalConnection);
        }

        /// <summary>
        /// RequireOwnership false lets clients that do not own this object make the request.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        private void ServerRpcRequestSyncData(FishNet.Connection.NetworkConnection connection)
        {
            ServerSyncData(connection);
        }

        protected virtual void ServerSyncData(FishNet.Connection.NetworkConnection connection)
        {
            TargetRpcSyncData(connection, CreateArenaSpellSyncData());
        }

        /// <summary>
        /// Runs only on the client of the given connection.
        /// </summary>
        [TargetRpc]
        private void TargetRpcSyncData(FishNet.Connection.NetworkConnection connection, BaseArenaSpellSyncData data)
        {
            ApplySyncSpellData(data);
        }
        
        public virtual void SetActive(bool value)
        {
            IsActive = value;
        }

        /// <summary>
        /// Order matters: spellData must be set before LoadAdditionalData and before
        /// SpellData.IndicatorId is read, and the owner is set first so DoCreateSpellIndicator can
        /// attach the indicator to the owner's transform.
        /// </summary>
        protected virtual void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            spellData = AContentProvider.Instance.GetSpellData(data.spellId);
            LoadAdditionalData(spellData.AdditionalData);
            DoSetSpellOwner(data.spellOwner);
            DoCreateSpellIndicator(SpellData.IndicatorId);
        }

        /// <summary>
        /// Returns quietly when the ID has no indicator data or the creator yields nothing; an
        /// existing indicator is reused and only gets SetData again.
        /// </summary>
        protected virtual void DoCreateSpellIndicator(string indicatorId)
        {
            var indicatorData = AContentProvider.Instance.GetIndicatorData(indicatorId);
            if (indicatorData == null)
            {
                return;
            }

            if (spellIndicator == null)
            {
                spellIndicator = ArenaServiceLocator.GetService<ISpellIndicatorCreator>()
                    .CreateSpellIndicator(indicatorData.LogicController);
            }

            if (spellIndicator == null)
            {
                return;
            }

            spellIndicator.SetData(indicatorData, this);
            if (SpellOwner != null)
            {
                spellIndicator.AssignTransform(SpellOwner.Transform.GetTransform());
            }

            // The indicator starts hidden; on SpellIndicator, Hide also clears the started flag,
            // so the first Show aims it along the owner's facing.
            spellIndicator.Hide();
        }

        protected BaseArenaSpellSyncData CreateArenaSpellSyncData()
        {
            // Sends only the ID, which the receiver resolves through AContentProvider; SpellData
            // must already be set or reading ID throws.
            return new BaseArenaSpellSyncData
            {
                spellId = SpellData.ID,
                spellOwner = spellOwner,
            };
        }

        /// <summary>
        /// Unlike ApplySyncSpellData, this neither sets the owner nor creates the indicator.
        /// </summary>
        public virtual void LoadSpellData(IArenaSpellData spellData)
        {
            this.spellData = spellData;
            LoadAdditionalData(spellData.AdditionalData);
        }

        public virtual void LoadAdditionalData(IEnumerable<KeyValuePairData> additionalData)
        {
            //Override this
        }

        /// <summary>
        /// Only forwards to SetState; subclasses decide when to call RaiseStateChanged.
        /// </summary>
        public virtual void ChangeState(int nextState)
        {
            SetState(nextState);
        }

        protected void RaiseStateChanged(int state)
        {
            onChangeState?.Invoke(state);
        }

        public virtual void Execute(Vector3 selectedDirection, IArenaEntity selectedTarget = null)
        {
            ProcessExecuteData(selectedDirection, selectedTarget);
        }

        /// <summary>
        /// A zero input such as (0,0,0) is replaced by the owner's current FaceDirection, which
        /// needs SpellOwner set; any other vector, say (3,0,4), is kept without normalizing. The
        /// target is always overwritten, null included.
        /// </summary>
        protected virtual void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
            selectedTarget = inputTarget;

            if (inputDirection.sqrMagnitude == 0)
            {
                selectedDirection = SpellOwner.Transform.FaceDirection;
            }
            else
            {
                selectedDirection = inputDirection;
            }
        }

        public virtual ISpellIndicator GetIndicator()
        {
            return spellIndicator;
        }

        public virtual void Interrupt()
        {
            RaiseSpellInterruptedEvent();
        }

        public virtual void FixedRefresh(float fixedDelta)
        {
        }

        public virtual void LateRefresh(float lateDelta)
        {
        }

        public virtual void Refresh(float delta)
        {
        }
        
        /// <summary>
        /// Applies the owner locally; on the server it also broadcasts it so observing clients
        /// match.
        /// </summary>
        public virtual void SetSpellOwner(IArenaCharacter character)
        {
            DoSetSpellOwner(character);
            if (IsServer)
            {
                ClientRpcSetSpellOwner(spellOwner);
            }
        }

        protected virtual void DoSetSpellOwner(IArenaCharacter character)
        {
            spellOwner = character as ArenaCharacter;
            if (SpellOwner != null && spellIndicator != null)
            {
                spellIndicator.AssignTransform(SpellOwner.Transform.GetTransform());
            }
        }

        [ObserversRpc]
        private void ClientRpcSetSpellOwner(ArenaCharacter spellOwner)
        {
            DoSetSpellOwner(spellOwner);
        }

        /// <summary>
        /// Lock and unlock helpers form pairs that read the same flag, so a lock adds one modifier
        /// and its matching unlock removes one, provided SpellData does not change in between. Cast
        /// and channel variants read different flags but share the same status constant; movement
        /// locks also stop current movement, rotation locks do not.
        /// </summary>
        protected void CheckAndLockCastMovement()
        {
            if (SpellData == null)
            {
                return;
            }

            if (!SpellData.CanMoveOnCasting)
            {
                SpellOwner.AddStatusModifier(Const.LOCK_MOVEMENT_STATUS);
                SpellOwner.StopMovement();
            }
        }

        protected void CheckAndUnlockCastMovement()
        {
            if (SpellData == null)
            {
                return;
            }

            if (!SpellData.CanMoveOnCasting)
            {
                SpellOwner.RemoveStatusModifier(Const.LOCK_MOVEMENT_STATUS);
            }
        }

        protected void CheckAndLockChannelMovement()
        {
            if (SpellData == null)
            {
                return;
            }

            if (!SpellData.CanMoveOnChannelling)
            {
                SpellOwner.AddStatusModifier(Const.LOCK_MOVEMENT_STATUS);
                SpellOwner.StopMovement();
            }
        }

        protected void CheckAndUnlockChannelMovement()
        {
            if (SpellData == null)
            {
                return;
            }

            if (!SpellData.CanMoveOnChannelling)
            {
                SpellOwner.RemoveStatusModifier(Const.LOCK_MOVEMENT_STATUS);
            }
        }

        protected void CheckAndLockCastRotation()
        {
            if (SpellData == null)
            {
                return;
            }

            if (!SpellData.CanRotateOnCasting)
            {
                SpellOwner.AddStatusModifier(Const.LOCK_ROTATION_STATUS);
            }
        }

        protected void CheckAndUnlockCastRotation()
        {
            if (SpellData == null)
            {
                return;
            }

            if (!SpellData.CanRotateOnCasting)
            {
                SpellOwner.RemoveStatusModifier(Const.LOCK_ROTATION_STATUS);
            }
        }

        protected void CheckAndLockChannelRotation()
        {
            if (SpellData == null)
            {
                return;
            }

            if (!SpellData.CanRotateOnChanneling)
            {
                SpellOwner.AddStatusModifier(Const.LOCK_ROTATION_STATUS);
            }
        }

        protected void CheckAndUnlockChannelRotation()
        {
            if (SpellData == null)
            {
                return;
            }

            if (!SpellData.CanRotateOnChanneling)
            {
                SpellOwner.RemoveStatusModifier(Const.LOCK_ROTATION_STATUS);
            }
        }

        #region Projectile

        /// <summary>
        /// Turns an offset given in the aim frame into a world vector: x along Cross(direction,
        /// up), y along world up, z along the aim. For direction (0,0,1) the side axis is (-1,0,0),
        /// so offset (1,2,3) gives (-1,2,3). The result is relative and must be added to a start
        /// point; a vertical direction makes the side axis zero and drops x.
        /// </summary>
        protected Vector3 GetProjectileOffsetPosition(Vector3 direction, Vector3 offSet)
        {
            var orthogonal = Vector3.Cross(direction, Vector3.up).normalized;
            return offSet.x * orthogonal + offSet.y * Vector3.up + offSet.z * direction.normalized;
        }

        #endregion

        #region AOE

        /// <summary>
        /// Lazy: the physics query runs when enumeration starts. Colliders without an
        /// IEntityColliderDetector, or whose actor is null or has no IArenaEntity, are skipped; an
        /// entity with several such colliders in range is yielded once per collider.
        /// </summary>
        protected virtual IEnumerable<IArenaEntity> OverlapsSphere(Vector3 position, float radius)
        {
            var overlaps = Physics.OverlapSphere(position, radius);
            foreach (var overlap in overlaps)
            {
                if (overlap.TryGetComponent<IEntityColliderDetector>(out var colliderDetector))
                {
                    if (colliderDetector.GetActor() == null)
                    {
                        continue;
                    }

                    if (colliderDetector.GetActor().TryGetComponent<IArenaEntity>(out var entity))
                    {
                        yield return entity;
                    }
                }
            }
        }

        protected virtual IEnumerable<IArenaEntity> OverlapsRect(Vector3 position, Vector3 direction, Vector3 aoeSize)
        {
            // OverlapBox takes half extents around a centre; LookRotation lays the box's z along
            // direction, so size (2,1,6) gives a box 6 long in the aim direction and 2 wide.
            var overlaps = Physics.OverlapBox(position, aoeSize / 2, Quaternion.LookRotation(direction, Vector3.up));
            foreach (var overlap in overlaps)
            {
                if (overlap.TryGetComponent<IEntityColliderDetector>(out var colliderDetector))
                {
                    if (colliderDetector.GetActor() == null)
                    {
                        continue;
                    }

                    if (colliderDetector.GetActor().TryGetComponent<IArenaEntity>(out var entity))
                    {
                        yield return entity;
                    }
                }
            }
        }

        /// <summary>
        /// Angle is a half-angle in degrees: 45 keeps colliders within 45° either side of
        /// direction. The test uses each collider's transform position, and SignedAngle measures
        /// the full 3D angle with up only setting the sign, so height difference adds to it.
        /// Detector filtering is the same as in OverlapsSphere.
        /// </summary>
        protected virtual IEnumerable<IArenaEntity> OverlapsCone(Vector3 position, float radius, Vector3 direction,
            float angle)
        {
            var overlaps = Physics.OverlapSphere(position, radius);
            foreach (var overlap in overlaps)
            {
                if (Math.Abs(Vector3.SignedAngle(overlap.transform.position - position, direction, Vector3.up)) > angle)
                {
                    continue;
                }

                if (overlap.TryGetComponent<IEntityColliderDetector>(out var colliderDetector))
                {
                    if (colliderDetector.GetActor() == null)
                    {
                        continue;
                    }

                    if (colliderDetector.GetActor().TryGetComponent<IArenaEntity>(out var entity))
                    {
                        yield return entity;
                    }
                }
            }
        }

        #endregion

        #region Target

        protected virtual IArenaEntity FindNearestEntity()
        {
            return AGameController.Instance.FindNearestEntity(spellOwner.Transform.Position, CheckFindTarget);
        }

        /// <summary>
        /// Cheap checks run first: removed entities, then distance beyond sight range compared
        /// squared (sight 10 rejects squared distance over 100), then bush visibility and
        /// untargetable units, and finally FindTargetValidate for tag, death and team.
        /// </summary>
        protected virtual bool CheckFindTarget(IArenaEntity entity)
        {
            if (entity.IsRemoved)
            {
                return false;
            }

            if ((entity.Transform.Position - spellOwner.Transform.Position).sqrMagnitude > Mathf.Pow(
                    spellOwner.GetSightRange(), 2))
            {
                return false;
            }

            if (entity.BushVisionHandler != null && !entity.BushVisionHandler.CanBeSeen(spellOwner))
            {
                return false;
            }

            if (entity is IArenaGameUnit gameUnit)
            {
                if (!gameUnit.CanBeTargeted())
                {
                    return false;
                }
            }

            return FindTargetValidate(entity);
        }

        #endregion

        /// <summary>
        /// Pulls a destination back until it is accepted. Each pass casts down from height 30 at to
        /// against the HardBlock and SoftBlock layers; no hit, or a walkable static prop, accepts
        /// to. Otherwise a ray from from toward to is tested against that collider only; a miss
        /// accepts to, and a hit moves to back to the hit point less characterRadius along the move
        /// direction. When no length remains, from is returned, at once if from equals to.
        /// </summary>
        protected virtual Vector3 ValidatePosition(Vector3 from, Vector3 to, float characterRadius)
        {
            var moveVector = to - from;
            var moveLength = moveVector.magnitude;

            const float magnitude = 40f;
            var isWalkable = false;
            var layerMask = 1 << LayerMask.NameToLayer("HardBlock") | 1 << LayerMask.NameToLayer("SoftBlock");

            RaycastHit hitinfo;
            var ray = new Ray(from, moveVector.normalized);
            while (moveLength > 0)
            {
                var begin = new Vector3(to.x, 30, to.z);
                var raycast = Physics.Raycast(begin, Vector3.down, out var hit, magnitude, layerMask);
                if (raycast)
                {
                    if (hit.collider.TryGetComponent<IStaticMapProp>(out var staticMapProp))
                    {
                        isWalkable = staticMapProp.Walkable;
                    }
                }

                if (isWalkable)
                {
                    return to;
                }

                if (hit.collider && hit.collider.Raycast(ray, out hitinfo, Vector3.Magnitude(from - to)))
                {
                    var tempTo = to;
                    // Example: from the origin to (10,0,0), radius 1, blocker face at x=6: to
                    // becomes (5,0,0) and moveLength drops from 10 to 5.
                    to = hitinfo.point - moveVector.normalized * characterRadius;
                    moveLength -= Vector3.Magnitude(tempTo - to);
                }
                else
                {
                    return to;
                }
            }

            return from;
        }

        /// <summary>
        /// Non-attackable targets are ignored. The calculated damage is posted as an event, then
        /// life steal is taken from the dealt damage, zero on a miss, and healed to the owner only
        /// when positive and the owner is alive.
        /// </summary>
        protected virtual void ApplyDamage(float damage, IArenaEntity target)
        {
            if (!(target is IArenaAttackableEntity attackableEntity))
            {
                return;
            }

            var damageCalculator = new ArenaDamageCalculator(SpellOwner);
            var output = damageCalculator.CalculateDamage(damage, attackableEntity, true);
            RaiseTakeDamageEvent(new TakeDamageData(SpellOwner, target, output.damage, output.isCriticalHit, output.isMissed));

            var lifeSteal = output.isMissed ? 0 : damageCalculator.CalculateLifeSteal(output.damage);
            if (lifeSteal > 0 && !SpellOwner.IsDead())
            {
                var heal = new ArenaHealCalculator().CalculateHeal(lifeSteal, SpellOwner);
                ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeHeal, new TakeHealData(SpellOwner, SpellOwner, heal));
            }
        }

        protected virtual void RaiseTakeDamageEvent(TakeDamageData takeDamageData)
        {
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeDamage, takeDamageData);
        }

        public virtual void RaiseTakeBuffEvent(TakeBuffData takeBuffData)
        {
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeBuff, takeBuffData);
        }

        public virtual void RaiseShowVfx(ShowVfxData vfxData)
        {
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.ShowGameVfx, vfxData);
        }

        public virtual void RaisePlaySfx(PlaySfxData sfxData)
        {
            ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.PlayGameSfx, sfxData);
        }

        #region Validate Target

        /// <summary>
        /// Null, removed and dead entities fail; static map props pass whatever their team; game
        /// units pass by the team filter; anything else fails.
        /// </summary>
        public virtual bool ValidateTarget(IArenaEntity entity)
        {
            if (entity == null)
            {
                return false;
            }

            if (entity.IsRemoved)
            {
                return false;
            }

            if (entity is IArenaAttackableEntity attackableEntity)
            {
                if (attackableEntity.IsDead())
                {
                    return false;
                }
            }

            if (entity is IStaticMapProp)
            {
                return true;
            }

            if (entity is IArenaGameUnit gameUnit)
            {
                if (ValidateTeam(gameUnit))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stricter than ValidateTarget: only EntityTag.Unit passes, so static props are never
        /// picked by automatic targeting.
        /// </summary>
        protected virtual bool FindTargetValidate(IArenaEntity entity)
        {
            if (entity == null)
            {
                return false;
            }

            if (entity.IsRemoved)
            {
                return false;
            }

            if (entity.Tag != EntityTag.Unit)
            {
                return false;
            }

            if (entity is IArenaAttackableEntity attackableEntity)
            {
                if (attackableEntity.IsDead())
                {
                    return false;
                }
            }

            if (entity is IArenaGameUnit gameUnit)
            {
                if (ValidateTeam(gameUnit))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Enemy covers any other team, or another unit when both are Free; Self covers the owner
        /// itself; Ally covers the same non-Free team, owner included. So a Free owner with only
        /// the Ally flag matches no one, while two Free units count as enemies.
        /// </summary>
        protected bool ValidateTeam(IArenaGameUnit gameUnit)
        {
            if (gameUnit.Team != SpellOwner.Team ||
                (gameUnit.Team == ArenaTeam.Free && gameUnit != SpellOwner))
            {
                if (SpellData.TargetFilter.HasFlag(ArenaTargetFilter.Enemy))
                {
                    return true;
                }
            }

            if (gameUnit == spellOwner && SpellData.TargetFilter.HasFlag(ArenaTargetFilter.Self))
            {
                return true;
            }

            if (gameUnit.Team == SpellOwner.Team
                && gameUnit.Team != ArenaTeam.Free && SpellData.TargetFilter.HasFlag(ArenaTargetFilter.Ally))
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
