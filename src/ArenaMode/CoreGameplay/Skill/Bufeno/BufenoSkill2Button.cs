/*
 * Skill button for BufenoSkill2 that also draws the self-buff's remaining time. SetData moves the
 * buff-duration subscription to the new spell. Each update starts a per-frame loop that lowers
 * imageBuffFill from remaining/original toward 0 and cancels any loop already running.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BufenoSkill2Button : SpellUIButton
    {
        private BufenoSkill2 skill2;
        private CancellationTokenSource buffDurationFillSource;

        public override void SetData(int index, IArenaSpell spell)
        {
            // Unsubscribes from the old skill first, so rebinding never leaves a second handler
            // attached.
            if (skill2 != null)
            {
                skill2.onSelfBuffDurationUpdate -= OnBuffDurationUpdate;
            }

            base.SetData(index, spell);
            // If the spell is not a BufenoSkill2, skill2 stays null and no buff events arrive.
            skill2 = spell as BufenoSkill2;
            if (skill2 != null)
            {
                skill2.onSelfBuffDurationUpdate += OnBuffDurationUpdate;
            }
        }

        private async void OnBuffDurationUpdate(float remainDuration, float originDuration)
        {
            // Stops the loop from an earlier update, so two loops never write the fill.
            if (buffDurationFillSource != null)
            {
                buffDurationFillSource.Cancel();
            }

            buffDurationFillSource = new CancellationTokenSource();
            try
            {
                while (remainDuration > 0)
                {
                    remainDuration = Mathf.Max(0, remainDuration - Time.deltaTime);
                    // Example: remain 2 s of an original 4 s starts the fill at 0.5, and it
                    // empties in 2 s of frame time.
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
