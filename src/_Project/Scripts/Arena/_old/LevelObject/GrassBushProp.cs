/*
 * Static bush prop that units walk through and bullets pass. Its trigger collider tells an
 * entering or leaving actor's BushVisionHandler, and it can play a wave animation or fade its
 * grass material.
 */
using ArenaMode.CoreGameplay;
using UnityEngine;

namespace ArenaMode
{
    public class GrassBushProp : MonoBehaviour, IStaticMapProp
    {
        [SerializeField] private Renderer grassRender;
        [SerializeField] private Animator bushAnimator;

        private bool isReduceVisible;
        
        public bool Walkable => true;
        public bool PreventBulletGoThrough => false;
        
        public void TriggerWave()
        {
            // Bushes without an Animator simply skip the wave.
            if (bushAnimator == null)
            {
                return;
            }

            bushAnimator.SetTrigger("wave");
        }

        public void ReduceVisible()
        {
            isReduceVisible = true;
            SetAlpha(0.5f);
        }

        public void RestoreVisible()
        {
            isReduceVisible = false;
            SetAlpha(1f);
        }
        
        private void SetAlpha(float amount)
        {
            // Renderer.material gives this renderer its own material instance, so the alpha change
            // affects only this bush.
            grassRender.material.SetFloat("_Alpha", amount);
        }
    
    
        private void OnTriggerEnter(Collider other)
        {
            // Only colliders carrying an IEntityColliderDetector whose actor has a
            // BushVisionHandler are reported; anything else is ignored.
            if (other.TryGetComponent<IEntityColliderDetector>(out var colliderDetector) &&
                colliderDetector.GetActor().TryGetComponent<BushVisionHandler>(out var bushVisionHandler))
            {
                bushVisionHandler.EnterBush();
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.TryGetComponent<IEntityColliderDetector>(out var colliderDetector) &&
                colliderDetector.GetActor().TryGetComponent<BushVisionHandler>(out var bushVisionHandler))
            {
                bushVisionHandler.ExitBush();
            }
        }
    }
}
