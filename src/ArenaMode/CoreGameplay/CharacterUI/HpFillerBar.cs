/*
 * Hit-point bar built on FillerBar. Its SetPercent override sets the filler to the same clamped
 * current/max ratio as the base.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class HpFillerBar : FillerBar
    {
        public override void SetPercent(float currentValue, float maxValue)
        {
            filler.fillAmount = Mathf.Clamp01(currentValue / maxValue);
        }
    }
}
