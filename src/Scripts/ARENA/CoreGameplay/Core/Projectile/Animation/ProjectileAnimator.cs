/*
 * Drives projectile animation from the server. Each parameter setter does nothing unless it is
 * called on the server, where it sends an observers RPC. Every observing client then applies the
 * same bool, float, integer or trigger change to its local Animator. SetAnimator acts only
 * locally, and RPCs that arrive while Animator is null are dropped.
 */
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ProjectileAnimator : AEntityAnimator
    {
        public override Animator Animator { get; protected set; }

        /// <summary>
        /// Trigger resets are not networked and do nothing.
        /// </summary>
        public override void ResetTriggerAnimator(string triggerName) {}

        public override void SetAnimator(Animator animator, RuntimeAnimatorController animatorController)
        {
            // This must run on each client that should animate, because the RPC handlers use this
            // local reference.
            Animator = animator;
            if (Animator != null)
            {
                Animator.runtimeAnimatorController = animatorController;
            }
        }
        
        public override void SetBoolAnimator(string boolName, bool value)
        {
            // A call made on a client sends nothing and does not change the local Animator either.
            if (IsServer)
                ClientRpcSetBoolAnimator(boolName, value);
        }

        [ObserversRpc]
        private void ClientRpcSetBoolAnimator(string boolName, bool value)
        {
            if (Animator != null)
            {
                Animator.SetBool(boolName, value);
            }
        }

        public override void SetFloatAnimator(string floatName, float value)
        {
            // Float and integer values go through their own RPCs, so each parameter type keeps its
            // matching Animator setter.
            if (IsServer)
                ClientRpcSetFloat(floatName, value);
        }

        [ObserversRpc]
        private void ClientRpcSetFloat(string floatName, float value)
        {
            if (Animator != null)
            {
                Animator.SetFloat(floatName, value);
            }
        }
        
        public override void SetIntAnimator(string intName, int value)
        {
            if (IsServer)
                ClientRpcSetInt(intName, value);
        }

        [ObserversRpc]
        private void ClientRpcSetInt(string intName, int value)
        {
            if (Animator != null)
            {
                Animator.SetInteger(intName, value);
            }
        }
        
        public override void TriggerAnimator(string triggerName)
        {
            // Triggers are sent once per call; a client that is not observing at that moment
            // misses them.
            if (IsServer)
                ClientRpcTriggerAnimator(triggerName);
        }

        [ObserversRpc]
        private void ClientRpcTriggerAnimator(string triggerName)
        {
            if (Animator != null)
            {
                Animator.SetTrigger(triggerName);
            }
        }
    }
}
