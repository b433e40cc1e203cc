/*
 * Base image bar: one Image is the background and a second is the filler, whose fillAmount shows a
 * ratio. Subclasses can override each setter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ArenaMode.CoreGameplay
{
    public class FillerBar : MonoBehaviour
    {
        [SerializeField] protected Image background;
        [SerializeField] protected Image filler;

        public virtual void SetFillerColor(Color color)
        {
            filler.color = color;
        }

        public virtual void SetBackgroundColor(Color color)
        {
            background.color = color;
        }

        public virtual void SetPercent(float currentValue, float maxValue)
        {
            // Fill is current/max clamped to 0..1: 30 of 120 gives 0.25, 150 of 120 gives 1, and a
            // negative value gives 0.
            filler.fillAmount = Mathf.Clamp01(currentValue / maxValue);
        }

    }
}
