/*
 * Drives a character's Unity Animator over the network. Each public setter runs only on the
 * server, where it forwards the parameter change as an observers RPC, and every observer applies
 * it to its own Animator. On a client the public setters do nothing, so animation changes must
 * start from server code. SetAnimator has to run on each peer first; until then the RPC handlers
 * see a null Animator and skip the change.
 */
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class CharacterAnimator : AEntityAnimator
    {
        public override Animator Animator { get; protected set; }

        public override void SetAnimator(Animator animator, RuntimeAnimatorController animatorController)
        {
            Animator = animator;
            // If either argument is null the animator is still stored, but its controller is left
            // unchanged.
            if (Animator != null && animatorController != null)
            {
                Animator.runtimeAnimatorController = animatorController;
            }
        }

        /// <summary>
        /// The parameter name is sent as a string in every RPC.
        /// </summary>
        public override void TriggerAnimator(string triggerName)
        {
            if (IsServer)
                ObserversRpcTrigger(triggerName);
        }

        [ObserversRpc]
        private void ObserversRpcTrigger(string triggerName)
        {
            if (Animator != null)
                Animator.SetTrigger(triggerName);
        }

        public override void ResetTriggerAnimator(string triggerName)
        {
            if (IsServer)
                ObserversRpcResetTrigger(triggerName);
        }

        [ObserversRpc]
        private void ObserversRpcResetTrigger(string triggerName)
        {
            if (Animator != null)
                Animator.ResetTrigger(triggerName);
        }

        public override void SetBoolAnimator(string boolName, bool value)
        {
            if (IsServer)
                ObserversRpcSetBool(boolName, value);
        }

        [ObserversRpc]
        private void ObserversRpcSetBool(string boolName, bool value)
        {
            if (Animator != null)
                Animator.SetBool(boolName, value);
        }

        public override void SetFloatAnimator(string floatName, float value)
        {
            if (IsServer)
                ObserversRpcSetFloat(floatName, value);
        }

        [ObserversRpc]
        private void ObserversRpcSetFloat(string floatName, float value)
        {
            if (Animator != null)
                Animator.SetFloat(floatName, value);
        }

        public override void SetIntAnimator(string intName, int value)
        {
            if (IsServer)
                ObserversRpcSetInt(intName, value);
        }

        [ObserversRpc]
        private void ObserversRpcSetInt(string intName, int value)
        {
            if (Animator != null)
                Animator.SetInteger(intName, value);
        }
    }
}
