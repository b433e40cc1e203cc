/*
 * Contract wrapping a Unity Animator: assigning it with a RuntimeAnimatorController, then setting
 * or resetting triggers and setting bool, float and int parameters by name.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface IEntityAnimator
    {
        Animator Animator { get; }
        void SetAnimator(Animator animator, RuntimeAnimatorController controller);
        void TriggerAnimator(string triggerName);
        void ResetTriggerAnimator(string triggerName);
        void SetBoolAnimator(string boolName, bool value);
        void SetFloatAnimator(string floaName, float value);
        void SetIntAnimator(string intName, int value);
    }
}
