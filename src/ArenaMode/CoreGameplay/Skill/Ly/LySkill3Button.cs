/*
 * Skill button for LySkill3 that also shows the self-buff's remaining time. SetData moves the buff
 * subscription to the new spell. Each duration update replaces the running countdown with a new
 * one that lowers imageBuffFill every frame until it hits 0.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LySkill3Button : SpellUIButton
    {
        private LySkill3 skill3;
        private CancellationTokenSource buffDurationFillSource;

        public override void SetData(int index, IArenaSpell spell)
        {
            // Removes the handler from the old skill before rebinding, so stale events are
            // ignored.
            if (skill3 != null)
            {
                skill3.onSelfBuffDurationUpdate -= OnBuffDurationUpdate;
            }

            base.SetData(index, spell);
            // A spell of another type gives null here, so nothing subscribes.
            skill3 = spell as LySkill3;
            if (skill3 != null)
            {
                skill3.onSelfBuffDurationUpdate += OnBuffDurationUpdate;
            }
        }

        private async void OnBuffDurationUpdate(float remainDuration, float originDuration)
        {
            if (buffDurationFillSource != null)
            {
                // Ends the earlier countdown, so the fill follows only the latest duration.
                buffDurationFillSource.Cancel();
            }

            buffDurationFillSource = new CancellationTokenSource();
            try
            {
                while (remainDuration > 0)
                {
                    remainDuration = Mathf.Max(0, remainDuration - Time.deltaTime);
                    // Example: 1.5 s left of 3 s shows 0.5 and drains to 0 over 1.5 s.
                    imageBuffFill.fillAmount = remainDuration / originDuration;
                    await UniTask.Yield(buffDurationFillSource.Token);
                }
                imageBuffFill.fillAmount = 0;
            }
            catch
            {
            }
        }

    }
}
