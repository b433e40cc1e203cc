/*
 * Draws one betting reward row, with the rank as "Top N" and the multiplier as "x amount"; for
 * example SetData(2, 1.5f) shows "Top 2" and, under a culture with a dot decimal, "x 1.5".
 */
using TMPro;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class BettingRewardUIItem : MonoBehaviour
    {
        private string textTopFormat = "Top {0}";
        private string textBettingFormat = "x {0}";

        [SerializeField]
        private TMP_Text textTop;
        [SerializeField]
        private TMP_Text textBettingAmount;

        public void SetData(int top, float bettingAmount)
        {
            textTop.text = string.Format(textTopFormat, top);
            textBettingAmount.text = string.Format(textBettingFormat, bettingAmount);
        }
    }
}
