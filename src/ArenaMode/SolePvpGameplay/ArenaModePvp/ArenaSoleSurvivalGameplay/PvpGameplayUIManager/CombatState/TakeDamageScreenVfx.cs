/*
 * Flashes a hit overlay: the image fades to full alpha in 0.05 s, then back to zero over
 * visibleTime.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ArenaMode.SolePvpGameplay
{
    public class TakeDamageScreenVfx : MonoBehaviour
    {
        [SerializeField]
        private Image imageHit;
        [SerializeField]
        private float visibleTime = 0.5f;

        private Sequence tweenShow;

        public void Trigger()
        {
            // Killing the running sequence lets a new hit restart the flash from the current alpha
            // instead of stacking tweens.
            tweenShow?.Kill();
            tweenShow = DOTween.Sequence();
            tweenShow.Append(imageHit.DOFade(1, 0.05f));
            tweenShow.Append(imageHit.DOFade(0, visibleTime));
            // Sets alpha to exactly 0 once the fade-out finishes.
            tweenShow.onComplete += () =>
            {
                var tmpColor = imageHit.color;
                tmpColor.a = 0;
                imageHit.color = tmpColor;
            };
        }
    }
}
