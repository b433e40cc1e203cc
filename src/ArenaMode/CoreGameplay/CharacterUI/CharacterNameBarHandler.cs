/*
 * Shows a player's name above the character and tints it by team, using the name text on the
 * CharacterHeadUI found under this object.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class CharacterNameBarHandler : MonoBehaviour
    {
        private CharacterHeadUI headUI;
        [SerializeField] private Color colorRed;
        [SerializeField] private Color colorBlue;

        /// <summary>
        /// Looks up the CharacterHeadUI among this object's children on first use and caches it; if
        /// none is found, the lookup runs again on the next access.
        /// </summary>
        private CharacterHeadUI HeadUI
        {
            get
            {
                if (headUI == null)
                {
                    headUI = GetComponentInChildren<CharacterHeadUI>();
                }
                return headUI;
            }
        }

        public void SetName(string name)
        {
            HeadUI.textUserName.text = name;
        }

        public void SetColor(bool isRedTeam)
        {
            // Red team gets colorRed; every other value, including the blue team, gets colorBlue.
            HeadUI.textUserName.color = isRedTeam ? colorRed : colorBlue;
        }
    }
}
