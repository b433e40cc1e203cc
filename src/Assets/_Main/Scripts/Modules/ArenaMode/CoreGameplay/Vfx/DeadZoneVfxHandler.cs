/*
 * Drives the zone visuals by setting a boundary transform's uniform scale and the kill-zone
 * material's _TransitionSlide value from a safe-zone size. During a change, both values are
 * interpolated from the current size to the next by elapsed time over total duration. SetDeadZone
 * snaps both values to a single size. Sizes are matched exactly against tables in steps of 10, so
 * any other value falls through to a fixed default.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class DeadZoneVfxHandler : MonoBehaviour
    {
        [SerializeField] private Transform boundaryScale;
        [SerializeField] private Renderer killZoneRenderer;

        private Material killZoneMaterial;

        /// <summary>
        /// Caches the renderer's shared material on first use. Writing to a shared material changes
        /// every renderer that uses it.
        /// </summary>
        private Material KillZoneMaterial
        {
            get
            {
                if (killZoneMaterial == null)
                {
                    killZoneMaterial = killZoneRenderer.sharedMaterial;
                }

                return killZoneMaterial;
            }
        }

        public void ShowDeadZone(float currentSafeZoneSize, float nextSafeZoneSize, float currentZoneChangeDuration,
            float safeZoneChangeDuration)
        {
            // For example, with current 30, next 20 and 2 of 4 seconds elapsed, the fraction is
            // 0.5. The slide is then Lerp(0.789, 0.859, 0.5) = 0.824 and the boundary is
            // Lerp(0.43, 0.29, 0.5) = 0.36. Mathf.Lerp clamps the fraction to 0..1, so time past
            // the duration holds the next size.
            ShowKillZoneScale(currentSafeZoneSize, nextSafeZoneSize, currentZoneChangeDuration / safeZoneChangeDuration);
            ShowBoundaryScale(currentSafeZoneSize, nextSafeZoneSize, currentZoneChangeDuration / safeZoneChangeDuration);
        }

        public void SetDeadZone(float size)
        {
            boundaryScale.localScale = Vector3.one*GetBoundaryScale(size);
            KillZoneMaterial.SetFloat("_TransitionSlide", GetKillZoneScale(size));
        }

        private void ShowBoundaryScale(float currentSafeZoneSize, float nextSafeZoneSize, float percent)
        {
            float currentScale = GetBoundaryScale(currentSafeZoneSize);
            float nextScale = GetBoundaryScale(nextSafeZoneSize);
            boundaryScale.localScale = Vector3.one * Mathf.Lerp(currentScale, nextScale, percent);
        }
        private void ShowKillZoneScale(float currentSafeZoneSize, float nextSafeZoneSize, float percent)
        {
            float currentScale = GetKillZoneScale(currentSafeZoneSize);
            float nextScale = GetKillZoneScale(nextSafeZoneSize);
            KillZoneMaterial.SetFloat("_TransitionSlide", Mathf.Lerp(currentScale, nextScale, percent));
        }

        /// <summary>
        /// The float switch compares exactly: 50 returns 0.646, but 55 returns 0, and so does 100,
        /// which has no case.
        /// </summary>
        private float GetKillZoneScale(float percent)
        {
            switch (percent)
            {
                case 0:
                    return 1f;
                case 10:
                    return 0.929f;
                case 20:
                    return 0.859f;
                case 30:
                    return 0.789f;
                case 40:
                    return 0.718f;
                case 50:
                    return 0.646f;
                case 60:
                    return 0.576f;
                case 70:
                    return 0.505f;
                case 80:
                    return 0.435f;
                case 90:
                    return 0.365f;
            }

            return 0;
        }
        /// <summary>
        /// Covers 0 through 100 in steps of 10; any other size returns -1.
        /// </summary>
        private float GetBoundaryScale(float percent)
        {
            switch (percent)
            {
                case 0:
                    return 0f;
                case 10:
                    return 0.145f;
                case 20:
                    return 0.29f;
                case 30:
                    return 0.43f;
                case 40:
                    return 0.58f;
                case 50:
                    return 0.725f;
                case 60:
                    return 0.87f;
                case 70:
                    return 1.02f;
                case 80:
                    return 1.165f;
                case 90:
                    return 1.31f;
                case 100:
                    return 1.5f;
            }

            return -1;
        }
    }
}
