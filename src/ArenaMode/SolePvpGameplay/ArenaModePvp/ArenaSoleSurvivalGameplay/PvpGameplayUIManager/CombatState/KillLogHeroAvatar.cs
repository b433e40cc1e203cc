/*
 * Draws one hero portrait in a kill log row. The frame color and background sprite follow the
 * team, and the character icon loads asynchronously from a resource path.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ArenaMode.SolePvpGameplay
{
    public class KillLogHeroAvatar : MonoBehaviour
    {
        [SerializeField]
        private Image frame;
        [SerializeField]
        private Color redColor;
        [SerializeField]
        private Color blueColor;

        [SerializeField]
        private Image background;
        [SerializeField]
        private Sprite redBackground;
        [SerializeField]
        private Sprite blueBackground;

        [SerializeField]
        private Image imageAvatarCharacter;

        /// <summary>
        /// Team visuals change at once; the icon comes later, so the previous sprite stays until
        /// loading finishes.
        /// </summary>
        public void SetData(string avatarIconPath, bool isRedTeam)
        {
            frame.color = isRedTeam ? redColor : blueColor;
            background.sprite = isRedTeam ? redBackground : blueBackground;
            ApplyAvatarIcon(avatarIconPath);
        }

        /// <summary>
        /// async void, so callers never wait; exceptions are caught and logged here because nothing
        /// awaits this method. A null sprite leaves the old image in place.
        /// </summary>
        private async void ApplyAvatarIcon(string avatarIconPath)
        {
            try
            {
                var sprite = await ResourceLoader.LoadSprite(avatarIconPath);
                if (sprite == null)
                {
                    return;
                }
                imageAvatarCharacter.sprite = sprite;
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
            }
        }
    }
}
