/*
 * Shows the end-of-match result: Victory or Defeat, the finishing place as "Top N" and a 3D render
 * of the player's character with its weapon. Data comes from one of two sources, checked in order.
 * The first is EndGameWindowProperties set through the window framework; the second is
 * ArenaEndGameWindowData stored under ArenaActionPhase.EndGameData in the event manager.
 */
using deVoid.UIFramework;
using Game.UI;
using TMPro;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    /// <summary>
    /// Data holder for the event-manager path; its fields match EndGameWindowProperties so both
    /// paths feed the same ShowResult call.
    /// </summary>
    public class ArenaEndGameWindowData
    {
        public string characterId;
        public int characterSkinId;
        public string weaponId;
        public bool isWin;
        public int position;
    }

    [System.Serializable]
    public class EndGameWindowProperties : WindowProperties
    {
        public string characterId;
        public int characterSkinId;
        public string weaponId;
        public bool isWin;
        public int position;
    }

    public class ArenaEndGameWindow : UIWindow
    {
        [SerializeField]
        private TMP_Text textResult;
        [SerializeField]
        private TMP_Text textPosition;
        [SerializeField]
        private Character3DRenderer characterRenderer;
        private string winText = "Victory";
        private string loseText = "Defeat";
        private string positionFormat = "Top {0}";

        protected override void OnEnabled()
        {
            base.OnEnabled();
            // Properties take priority over stored event data, and the early return keeps both
            // sources from rendering.
            if (Properties is EndGameWindowProperties properties)
            {
                ShowResult(properties.isWin, properties.position, properties.characterId, properties.characterSkinId, properties.weaponId);
                return;
            }

            var data = EventManager.GetData<ArenaEndGameWindowData>(ArenaActionPhase.EndGameData);
            // When neither source is available, the texts and render keep whatever they showed
            // before.
            if (data != null)
            {
                ShowResult(data.isWin, data.position, data.characterId, data.characterSkinId, data.weaponId);
            }
        }

        private void ShowResult(bool isWin, int position, string characterId, int skinId, string weaponId)
        {
            Debug.Log($"End game: {(isWin ? winText : loseText)}, position {position}");
            textResult.text = isWin ? winText : loseText;
            // For example, position 3 shows "Top 3".
            textPosition.text = string.Format(positionFormat, position);
            if (characterRenderer != null)
            {
                // The weapon rarity argument is always 0 here.
                characterRenderer.ShowCharacter(characterId, skinId, weaponId, 0);
            }
        }
    }
}
