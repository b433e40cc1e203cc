/*
 * Skill button for BuckSkill1 that also drains a buff-duration fill image. SetData moves the
 * buff-duration subscription from the previous spell to the new one. Each buff update restarts a
 * per-frame countdown that empties imageBuffFill over the remaining time.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class BuckSkill1Button : SpellUIButton
    {
        private BuckSkill1 skill1;
        private CancellationTokenSource buffDurationFillSource;

        public override void SetData(int index, IArenaSpell spell)
        {
            // Unsubscribes from the previously bound skill before rebinding, so an old skill can
            // no longer drive this button.
            if (skill1 != null)
            {
                skill1.onSelfBuffDurationUpdate -= OnBuffDurationUpdate;
            }

            base.SetData(index, spell);
            // The `as` cast yields null for any other spell type, so no buff subscription is made.
            skill1 = spell as BuckSkill1;
            if (skill1 != null)
            {
                skill1.onSelfBuffDurationUpdate += OnBuffDurationUpdate;
            }
        }

        private async void OnBuffDurationUpdate(float remainDuration, float originDuration)
        {
            // Cancelling the previous countdown makes sure only one loop writes the fill at a
            // time.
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
                    // The fill is the remaining share of the original duration. For example, 3 s
                    // left of 6 s starts at 0.5 and reaches 0 after 3 s.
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
