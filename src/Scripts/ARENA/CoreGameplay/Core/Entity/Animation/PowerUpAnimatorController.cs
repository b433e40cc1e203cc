/*
 * Animator wrapper for power-ups that only assigns the controller asset to the given Animator.
 * Every parameter and trigger call is a no-op, so animation state cannot be driven through this
 * class.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class PowerUpAnimatorController : AEntityAnimator
    {
        public override Animator Animator { get; protected set; }

        public override void ResetTriggerAnimator(string triggerName) {}

        public override void SetAnimator(Animator animator, RuntimeAnimatorController animatorController)
        {
            Animator = animator;
            // A null animator is still stored but gets no controller.
            if (Animator != null)
            {
                Animator.runtimeAnimatorController = animatorController;
            }
        }

        public override void SetBoolAnimator(string boolName, bool value) {}
        public override void SetFloatAnimator(string floaName, float value) {}
        public override void SetIntAnimator(string intName, int value) {}
        public override void TriggerAnimator(string triggerName) {}
    }
}
