/*
 * Makes one camera rig follow a target and sets the orthographic size of every camera in its list.
 * FocusTarget stores the target and either sets the focus size at once or tweens to it from the
 * unfocus size. LateUpdate then eases the rig's position toward the target each frame.
 */
using DG.Tweening;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class PvpGameplayCameraController : MonoBehaviour
    {
        [SerializeField]
        private float focusSize = 6;
        [SerializeField]
        private float unfocusSize = 13;
        [SerializeField]
        private float speed = 10;
        private Transform target;
        [SerializeField]
        private Camera[] controllingCameras;

        /// <summary>
        /// Replaces any earlier target; the animated path always starts from unfocusSize, whatever
        /// size the cameras have now.
        /// </summary>
        public virtual void FocusTarget(Transform target, bool animateChangeFocusSize = false)
        {
            this.target = target;

            if (animateChangeFocusSize)
            {
                DoAnimateChangeFocusSize(unfocusSize, focusSize);
            }
            else
            {
                SetCameraSize(focusSize);
            }
        }

        private void DoAnimateChangeFocusSize(float from, float to, float time = 0.35f)
        {
            // DOTween moves the value from start to end over 0.35 seconds by default and applies
            // it to the cameras at each step.
            DOVirtual.Float(from, to, time, new TweenCallback<float>(value =>
            {
                SetCameraSize(value);
            }));
        }

        protected virtual void LateUpdate()
        {
            if (target == null)
            {
                return;
            }

            // Covers a fraction speed × smoothDeltaTime of the gap each frame, for example 10 ×
            // 0.016 ≈ 16%; Vector3.Lerp clamps t, so a product of 1 or more snaps onto the target.
            transform.position = Vector3.Lerp(transform.position, target.position, speed * Time.smoothDeltaTime);
        }

        private void SetCameraSize(float size)
        {
            foreach (var cam in controllingCameras)
            {
                // Empty slots in the serialized array are skipped.
                if (cam == null)
                {
                    continue;
                }

                cam.orthographicSize = size;
            }
        }
    }
}
