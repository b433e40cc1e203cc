/*
 * Abstract networked wrapper around a Unity Animator: subclasses assign the Animator and its
 * controller through SetAnimator, then set bool, float, int and trigger parameters by name.
 */
using FishNet.Object;
using UnityEngine;

namespace ArenaMode
{
    public abstract class AEntityAnimator : NetworkBehaviour, IEntityAnimator
    {
        public abstract Animator Animator { get; protected set; }

        public abstract void ResetTriggerAnimator(string triggerName);

        public abstract void SetAnimator(Animator animator, RuntimeAnimatorController animatorController);

        public abstract void SetBoolAnimator(string boolName, bool value);

        public abstract void SetFloatAnimator(string floaName, float value);

        public abstract void SetIntAnimator(string intName, int value);

        public abstract void TriggerAnimator(string triggerName);
    }
}
