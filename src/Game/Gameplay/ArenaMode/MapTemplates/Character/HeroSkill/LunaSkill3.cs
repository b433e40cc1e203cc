/*
 * A blink spell that moves the owner to a point within cast range during its cast. The destination
 * is fixed when casting starts. TriggerCast makes the owner immune to stun, knockback, targeting
 * and damage, and FinishCast lifts those modifiers again. CastingUpdate checks four time
 * thresholds, each firing once per cast: disappear VFX, the actual move, appear VFX, and the
 * finish animation with sound. Interrupt does nothing, so the base interrupt logic never runs for
 * this spell.
 */
using Helper.Math;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LunaSkill3 : HeroActiveSpell
    {
        protected LunaSkill3Data lunaSkill3Data;
        protected Vector3 teleportDestination;

        /// <summary>
        /// These one-shot flags stop each threshold in CastingUpdate from firing again on later
        /// updates.
        /// </summary>
        protected bool isTeleported;
        protected bool isAppeared;
        protected bool wasShowVfxDisappear;
        protected bool wasShowVfxAppear;

        public override void LoadSpellData(IArenaSpellData spellData)
        {
            lunaSkill3Data = spellData as LunaSkill3Data;
            base.LoadSpellData(spellData);
        }

        protected override void ApplySyncSpellData(BaseArenaSpellSyncData data)
        {
            base.ApplySyncSpellData(data);

            lunaSkill3Data = spellData as LunaSkill3Data;
        }

        protected override void ProcessExecuteData(Vector3 inputDirection, IArenaEntity inputTarget = null)
        {
            if (inputDirection.sqrMagnitude == 0)
            {
                // With no input, the owner blinks the full cast range along its facing direction.
                selectedPosition = SpellOwner.Transform.Position + SpellOwner.Transform.FaceDirection * SpellData.CastRange;
            }
            else
            {
                // The input length scales the distance, so half-length input blinks half the
                // range.
                selectedPosition = SpellOwner.Transform.Position + inputDirection.normalized * SpellData.CastRange * inputDirection.magnitude;
            }

            selectedDirection = Vector3.Normalize(selectedPosition - SpellOwner.Transform.Position);
        }

        protected override void ChangeToCasting()
        {
            SpellOwner.SetRotation(selectedDirection.ConvertDirectionToQuaternionOXZ());

            // The destination is computed once, before casting, from the owner's position and
            // collider radius; later movement during the cast does not change it.
            CalculateTeleportDestination();

            // The flags are reset on every cast so that each threshold fires again.
            isTeleported = false;
            isAppeared = false;
            wasShowVfxAppear = false;
            wasShowVfxDisappear = false;

            base.ChangeToCasting();
        }

        protected override void CastingUpdate(float delta)
        {
            base.CastingUpdate(delta);

            // Each threshold is checked on its own, so one large delta can fire several steps in
            // the same update, still in this order.
            if (currentCastTime >= lunaSkill3Data.showDisAppearVfxFrame && !wasShowVfxDisappear)
            {
                wasShowVfxDisappear = true;

                // Uses the position before the move, since the teleport step has not run yet in
                // this update.
                ShowDisappearVfx(SpellOwner.Transform.Position);
            }

            if (currentCastTime >= lunaSkill3Data.teleportFrame && !isTeleported)
            {
                isTeleported = true;

                // The owner is placed at the validated destination, not the raw selected point.
                SpellOwner.SetPosition(teleportDestination);
            }

            if (currentCastTime >= lunaSkill3Data.showAppearVfxFrame && !wasShowVfxAppear)
            {
                wasShowVfxAppear = true;

                ShowAppearVfx(teleportDestination);
            }

            if (currentCastTime >= lunaSkill3Data.appearFrame && !isAppeared)
            {
                isAppeared = true;

                OnAppear();
            }
        }

        protected void OnAppear()
        {
            PlayFinishCastAnimation();

            // The sound plays at the owner's current position, which is the destination once the
            // teleport threshold has passed.
            PlayBlinkSfx(SpellOwner.Transform.Position);
        }

        private void PlayBlinkSfx(Vector3 position)
        {
            RaisePlaySfx(new PlaySfxData(lunaSkill3Data.blinkSfxId, position));
        }

        private void ShowAppearVfx(Vector3 position)
        {
            RaiseShowVfx(new ShowVfxData(lunaSkill3Data.appearVfxId, position, SpellOwner.Transform.Rotation));
        }

        protected override void TriggerCast()
        {
            // Does not call base.TriggerCast; at the cast frame it only adds the protective
            // modifiers.
            StartTeleporting();
        }

        private void ShowDisappearVfx(Vector3 position)
        {
            RaiseShowVfx(new ShowVfxData(lunaSkill3Data.disappearVfxId, position, SpellOwner.Transform.Rotation));
        }

        private void StartTeleporting()
        {
            // All four modifiers are created with false and removed with matching values in
            // EndTeleport.
            SpellOwner.AddStatusModifier(new CharacterStatusModifier(CharacterStatusType.CanBeStun, false));
            SpellOwner.AddStatusModifier(new CharacterStatusModifier(CharacterStatusType.CanBeKnockBack, false));
            SpellOwner.AddStatusModifier(new CharacterStatusModifier(CharacterStatusType.CanBeTargeted, false));
            SpellOwner.AddStatusModifier(new CharacterStatusModifier(CharacterStatusType.CanTakeDamage, false));
        }

        private void CalculateTeleportDestination()
        {
            teleportDestination = ValidatePosition(SpellOwner.Transform.Position,
                selectedPosition,
                SpellOwner.EntityCollider.GetBoundaryRadius());
        }
        protected override void FinishCast()
        {
            // The modifiers are removed before the base finish runs.
            EndTeleport();

            base.FinishCast();
        }

        private void EndTeleport()
        {
            SpellOwner.RemoveStatusModifier(new CharacterStatusModifier(CharacterStatusType.CanBeStun, false));
            SpellOwner.RemoveStatusModifier(new CharacterStatusModifier(CharacterStatusType.CanBeKnockBack, false));
            SpellOwner.RemoveStatusModifier(new CharacterStatusModifier(CharacterStatusType.CanBeTargeted, false));
            SpellOwner.RemoveStatusModifier(new CharacterStatusModifier(CharacterStatusType.CanTakeDamage, false));
        }

        public override void Interrupt()
        {
        }
    }
}
