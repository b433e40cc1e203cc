/*
 * Keeps a character's head HP bar and HP text in sync with the `IArenaAttackableEntity` on the
 * same object. Once per frame, in `LateUpdate`, it reads current and max HP and updates the UI
 * only when either value has changed. `SetColor` tints the bar by team.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class CharacterHpBarHandler : MonoBehaviour
    {
        private IArenaAttackableEntity attackableEntity;
        private CharacterHeadUI headUI;
        [SerializeField] private Color redTeamColor;
        [SerializeField] private Color blueTeamColor;

        /// <summary>
        /// The -1 starting values never equal real HP, so the first valid frame always draws.
        /// </summary>
        private float shownHp = -1;
        private float shownMaxHp = -1;

        private CharacterHeadUI HeadUI
        {
            get
            {
                // The lookup runs once and is then cached; it is retried while the result is still
                // null.
                if (headUI == null)
                {
                    headUI = GetComponentInChildren<CharacterHeadUI>();
                }
                return headUI;
            }
        }

        private void Awake()
        {
            attackableEntity = GetComponent<IArenaAttackableEntity>();
        }

        public void SetColor(bool isRedTeam)
        {
            HeadUI.hpBar.SetFillerColor(isRedTeam ? redTeamColor : blueTeamColor);
        }

        private void LateUpdate()
        {
            if (attackableEntity == null)
            {
                return;
            }

            var currentHp = attackableEntity.GetCurrentHp();
            var maxHp = attackableEntity.GetMaxHp();
            // Frames with non-positive max HP are skipped, so the bar is never given a zero or
            // negative maximum.
            if (maxHp <= 0 || (currentHp == shownHp && maxHp == shownMaxHp))
            {
                return;
            }

            shownHp = currentHp;
            shownMaxHp = maxHp;
            HeadUI.hpBar.SetPercent(currentHp, maxHp);
            // Rounded up, so 0.2 HP shows as 1 and the text reads 0 only at zero or below.
            HeadUI.textHp.text = Mathf.CeilToInt(currentHp).ToString();
        }
    }
}
