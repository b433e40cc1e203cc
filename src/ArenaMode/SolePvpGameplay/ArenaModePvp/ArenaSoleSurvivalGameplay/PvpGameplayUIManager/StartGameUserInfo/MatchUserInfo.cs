/*
 * Fills one player card at match start: team background, user and character names, a betting
 * marker and the character icon, which loads asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ArenaMode.SolePvpGameplay
{
    public class MatchUserInfo : MonoBehaviour
    {
        [SerializeField]
        private Image imageBackground;
        [SerializeField]
        private Sprite redTeamBackground;
        [SerializeField]
        private Sprite blueTeamBackground;
        [SerializeField]
        private Image imageCharacterIcon;
        [SerializeField]
        private TMP_Text textUsername;
        [SerializeField]
        private TMP_Text textCharacterName;
        [SerializeField]
        private GameObject bettingSign;

        public void SetData(bool isRedTeam, string characterIconPath, string userName, string characterName, bool hasBetting)
        {
            // The team only picks between the two background sprites.
            imageBackground.sprite = isRedTeam ? redTeamBackground : blueTeamBackground;

            textUsername.text = userName;
            textCharacterName.text = characterName;

            ApplyCharacterAvatar(characterIconPath);
            // The marker shows whenever the player has any betting amount.
            bettingSign.SetActive(hasBetting);
        }

        /// <summary>
        /// async void, so errors are caught and logged here because SetData never awaits it.
        /// </summary>
        private async void ApplyCharacterAvatar(string characterIconPath)
        {
            try
            {
                // Hidden while loading, so an old icon is not shown; it stays hidden if the sprite
                // comes back null or loading throws.
                imageCharacterIcon.gameObject.SetActive(false);
                var sprite = await ResourceLoader.LoadSprite(characterIconPath);
                if (sprite == null)
                {
                    return;
                }
                imageCharacterIcon.sprite = sprite;
                imageCharacterIcon.gameObject.SetActive(true);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
            }
        }
    }
}
