// Stand-in for DOTween (DG.Tweening): UI shortcuts.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            var startValue = 0f;
            return new Tweener(target, duration, () => startValue = target.color.a, t =>
            {
                var color = target.color;
                color.a = Mathf.LerpUnclamped(startValue, endValue, t);
                target.color = color;
            });
        }
    }
}
