/*
 * Runs a leap skill. After the cast wind-up, the server moves the owner in a straight line from a
 * start point to a landing point. Meanwhile clients lift only the character's graphics along a
 * parabola whose height grows with the leap length. On landing, a sphere of damage and a buff hit
 * nearby valid targets. ProcessExecuteData picks the landing point, FinishCast starts the dash and
 * enters Channeling, ChannelingUpdate and Update drive the motion each frame, and FinishChannel or
 * Interrupt restores the owner's layer and graphics. The endpoints and channelDuration reach
 * clients through the two RPCs that start or resync the dash.
 */
using System.Collections.Generic;
using System.Linq;
using ArenaMode.CoreGameplay;
using Helper.Math;
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BuckSkill2 : HeroActiveSpell
    {
        #region Server variables
        /// <summary>
        /// Typed view of the loaded spell data, set in both LoadSpellData and ApplySyncSpellData so
        /// server and clients read the same dash and AoE values.
        /// </summary>
        protected BuckSkill2Data buckSkill2Data;

        /// <summary>
        /// Ground-level start of the leap, with y forced to 0; both the server lerp and the client
        /// arc are measured along the line from here to selectedPosition.
        /// </summary>
        [SerializeField]
        protected Vector3 initPosition;

        /// <summary>
        /// Peak height of the client-side arc in world units, already divided by 1000 from the data
        /// values.
        /// </summary>
        [SerializeField]
        protected float dashHeight;

        /// <summary>
        /// Flat distance from initPosition to selectedPosition, used for the dash duration and the
        /// arc height ratio.
        /// </summary>
        [SerializeField]
        protected float dashDistance;
        #endregion

        #region Client variables
        /// <summary>
        /// Makes the finish channel animation play once per cast; cleared in ChangeToCasting.
        /// </summary>
        private bool finishChannelAnimationPlayed;
        #endregion

        #region Sync data
        /// <summary>
        /// 1/3
        /// </summary>
        protected override void ServerSyncData(NetworkConnection connection)
        {
            base.ServerSyncData(connection);
            // Sends the dash endpoints and channel timing to this connection only, so that client
            // can rebuild its arc mid-dash.
            TargetRpcSyncDashData(connection, initPosition, selectedPosition, currentChannelTime, channelDuration);
        }

        /// <summary>
        /// 2/3
        /// </summary>
        [TargetRpc]
        void TargetRpcSyncDashData(NetworkConnection connection, Vector3 initPosition, Vector3 selectedPosition,
            int currentChannelTime, int channelDuration)
        {
            this.initPosition = initPosition;
            this.selectedPosition = selectedPosition;
            this.currentChannelTime = currentChannelTime;
            this.channelDuration = channelDuration;
            // Distance and height are recomputed locally from the sent endpoints rather than sent
            // themselves.
            dashDistance = Vector3.Magnitude(selectedPosition - initPosition);
            // Example: min 500, max 2000 and a 3 unit leap with CastRange 6 give t 0.5 and a
            // height of 1.25; Mathf.Lerp clamps t, so a leap at or past CastRange gets the max
            // height.
            dashHeight = Mathf.Lerp(buckSkill2Data.minDashHeight / 1000f, buckSkill2Data.maxDashHeight / 1000f,
                dashDistance / SpellData.CastRange);
        }
        #endregion

        #region Server methods
        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
            // With no stick input the leap goes along the owner's facing.
            if (inputDirection.sqrMagnitude == 0)
            {
                inputDirection = SpellOwner.Transform.FaceDirection;
            }

            // Input length scales the range: a half-length input with CastRange 8 lands 4 units
            // away; StartDashing later passes this point through ValidatePosition.
            selectedPosition = SpellOwner.Transform.Position + inputDirection.normalized * SpellData.CastRange *
                                inputDirection.magnitude;
            selectedDirection = inputDirection;
            // Keeps the landing point on the ground plane.
            selectedPosition.y = 0;
        }

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            // Stored before the base call, so the typed data is in place before the base loading
            // runs.
            buckSkill2Data = spellData as BuckSkill2Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);
            buckSkill2Data = spellData as BuckSkill2Data;

            // Outside a dash, pending cast and finish channel triggers are cleared so a resynced
            // client does not play a stale animation.
            if(currentState != (int)BaseSpellState.Channeling)
            {
                SpellOwner.ResetTriggerAnimator(SpellData.CastAnimation);
                SpellOwner.ResetTriggerAnimator(SpellData.FinishChannelAnimation);
            }
        }

        protected override void ChangeToCasting()
        {
            SpellOwner.SetRotation(MathHelper.ConvertDirectionToQuaternionOXZ(selectedDirection));
            // Re-arms the one-shot finish animation for this cast.
            finishChannelAnimationPlayed = false;
            base.ChangeToCasting();
        }

        protected override void FinishCast()
        {
            CheckAndUnlockCastMovement();
            CheckAndUnlockCastRotation();
            // StartDashing must set the endpoints and channelDuration before the state becomes
            // Channeling, because ChannelingUpdate and DashUpdate divide by channelDuration.
            StartDashing();
            ChangeState((int)BaseSpellState.Channeling);
        }

        private void StartDashing()
        {
            ShowDashVfx();
            // The start point is taken when the wind-up ends, so any movement during casting is
            // included.
            initPosition = SpellOwner.Transform.Position;
            initPosition.y = 0;
            // The landing point goes through ValidatePosition with the owner's collider radius,
            // which may move it, before the distance is measured.
            selectedPosition = ValidatePosition(SpellOwner.Transform.Position, selectedPosition,
                SpellOwner.EntityCollider.GetBoundaryRadius());
            selectedPosition.y = 0;
            dashDistance = Vector3.Magnitude(selectedPosition - initPosition);
            // Example: dashDistance 5 with dashSpeed 10000 gives 5000 / 10 = 500 for
            // channelDuration.
            channelDuration = (int)((dashDistance * 1000) / (buckSkill2Data.dashSpeed / 1000f));
            // The owner stays on the dash layer for the whole leap; FinishChannel and Interrupt
            // set it back to Character.
            SpellOwner.SetObjectLayer(buckSkill2Data.dashLayer.LayerIndex);
            // Only the server broadcasts; clients get the endpoints and duration through
            // ClientRpcSyncStartDashing.
            if (IsServer)
                ClientRpcSyncStartDashing(initPosition, selectedPosition, channelDuration);
        }

        protected virtual void ShowDashVfx()
        {
            RaiseShowVfx(new ShowVfxData(buckSkill2Data.dashVfxId, SpellOwner.Transform.Position,
                Quaternion.identity, spellOwner));
        }
        
        [ObserversRpc]
        void ClientRpcSyncStartDashing(Vector3 initPosition, Vector3 selectedPosition, int channelDuration)
        {
            this.initPosition = initPosition;
            this.selectedPosition = selectedPosition;
            this.channelDuration = channelDuration;
            // Resets the client's channel timer so its progress starts with the server dash.
            currentChannelTime = 0;
            dashDistance = Vector3.Magnitude(selectedPosition - initPosition);
            float dashRatio = dashDistance / SpellData.CastRange;
            // Same height rule as TargetRpcSyncDashData, with the division by 1000 after the lerp,
            // which gives the same value.
            dashHeight = Mathf.Lerp(buckSkill2Data.minDashHeight, buckSkill2Data.maxDashHeight,
                dashRatio) / 1000f;
        }

        protected override void ChannelingUpdate(float delta)
        {
            //update finish channel animation
            if ((float)currentChannelTime / channelDuration >=
                buckSkill2Data.finishAnimationPlayTime / 100f
                && !finishChannelAnimationPlayed)
            {
                // Example: finishAnimationPlayTime 80 fires the animation once progress reaches
                // 0.8 of channelDuration; the flag stops it repeating on later frames.
                finishChannelAnimationPlayed = true;
                PlayFinishChannelAnimation();
            }

            base.ChannelingUpdate(delta);
            //update movement
            if (IsServer)
            {
                // Only the server moves the owner; clients follow that position and add the arc
                // themselves in Update.
                DashUpdate(delta);
            }
        }
        #endregion

        #region Client methods
        /// <summary>
        /// Runs every frame on clients; the arc is drawn only while channeling.
        /// </summary>
        protected void Update()
        {
            if(IsClient)
            {
                if(currentState == (int)BaseSpellState.Channeling)
                {
                    ClientDashUpdate(Time.deltaTime);
                }
            }
        }
        private void ClientDashUpdate(float delta)
        {
            
            // t is the owner's current position projected onto the start-to-landing line, so the
            // arc follows the server-driven position instead of a local timer; a zero-length leap
            // uses t 0.5.
            var d = selectedPosition - initPosition;
            var v = SpellOwner.Transform.Position - initPosition;
            var t = Vector3.Dot(d, d) == 0 ? 0.5f : Vector3.Dot(v, d) / Vector3.Dot(d, d);
            // Example: the owner halfway along gives t 0.5, the top of the parabola; clamping
            // keeps t in 0..1 if the owner drifts past either end.
            var position = MathParabola.Parabola(initPosition,
                selectedPosition, dashHeight, Mathf.Clamp01(t));
            // Only the graphic child is lifted, so the owner's logical position stays on the
            // ground.
            SpellOwner.GraphicHolder.localPosition = new Vector3(0,position.y, 0);
        }
        [Server()]
        private void DashUpdate(float delta)
        {
            // Progress is currentChannelTime over channelDuration, clamped so the owner stops
            // exactly at selectedPosition if the timer overruns.
            Vector3 newPos = Vector3.Lerp(initPosition, selectedPosition,
                Mathf.Clamp01((float)currentChannelTime / channelDuration));
            SpellOwner.SetPosition(newPos);
        }

        protected override void FinishChannel()
        {
            // Landing order: leave the dash layer, hit and show the AoE at the landing spot, free
            // movement and rotation, then go to cooldown.
            SpellOwner.SetObjectLayer(LayerMask.NameToLayer("Character"));
            ApplyAoe(SpellOwner.Transform.Position);
            ShowAoeVfx(SpellOwner.Transform.Position);
            CheckAndUnlockChannelMovement();
            CheckAndUnlockChannelRotation();
            SpellOwner.SetCastingSpell(null);
            ChangeState((int)BaseSpellState.Cooldown);
            // Clients drop the arc offset from the graphics.
            if (IsServer)
                ClientRpcFinishChannel();
        }

        protected virtual void ShowAoeVfx(Vector3 position)
        {
            RaiseShowVfx(new ShowVfxData(buckSkill2Data.aoeVfxId, position,
                Quaternion.identity));
        }
        protected virtual void ApplyAoe(Vector3 position)
        {
            // aoeRadius is stored in thousandths, so 1500 gives a radius of 1.5.
            IEnumerable<IArenaEntity> overlapEntities = OverlapsSphere(position,
                buckSkill2Data.aoeRadius / 1000f);
            
            if(overlapEntities == null)
                return;
            
            List<IArenaEntity> validTargets = overlapEntities
                .Where(entity => ValidateTarget(entity))
                .ToList();

            // Damage is computed once and shared by all targets: FlatDamage 100, ATK 200 and
            // DamageScale 150 give 100 + 200 * 1.5 = 400.
            float damage = SpellData.FlatDamage +
                                    SpellOwner.Stats.GetStatTotal(CharacterStatType.ATK) *
                                    (SpellData.DamageScale / 100f);
                
                
            foreach(IArenaEntity entity in validTargets)
            {
                ApplyDamage(damage, entity);
                // Each damaged target also gets the buff from the spell data.
                RaiseTakeBuffEvent(new TakeBuffData(SpellOwner, entity,buckSkill2Data.buffEffectId));
            }
        }
        
        [ObserversRpc]
        void ClientRpcFinishChannel()
        {
            // Puts the graphics back on the ground after the leap ends or is cut off.
            SpellOwner.GraphicHolder.localPosition = Vector3.zero;
        }
        #endregion

        #region Common methods
        public override void Interrupt()
        {
            // Idle and Cooldown need no cleanup.
            switch ((BaseSpellState)currentState)
            {
                case BaseSpellState.Idle:
                case BaseSpellState.Cooldown:
                    return;
                case BaseSpellState.Casting:
                    // Before the cast frame the wind-up is dropped: no dash starts and the spell
                    // goes to cooldown.
                    if (!castFrameTriggered)
                    {
                        CheckAndUnlockCastMovement();
                        CheckAndUnlockCastRotation();
                        ChangeState((int)BaseSpellState.Cooldown);
                        return;
                    }

                    break;
                case BaseSpellState.Channeling:
                    // A mid-leap interruption undoes what StartDashing set and resets the
                    // graphics, but applies no AoE; the owner stays where the server lerp left it.
                    SpellOwner.SetObjectLayer(LayerMask.NameToLayer("Character"));

                    CheckAndUnlockChannelMovement();
                    CheckAndUnlockChannelRotation();
                    SpellOwner.SetCastingSpell(null);
                    ChangeState((int)BaseSpellState.Cooldown);
                    ClientRpcFinishChannel();
                    break;
            }
        }
        #endregion
    }
}
