/*
 * Serializable join record for one match participant: user id, bot flag, and the chosen character,
 * skin and weapon. The id and bot flag can be set only through the inspector or the constructor.
 */
using ArenaMode;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay {
    [System.Serializable]
    public class ArenaPvpUserJoinData {
        [SerializeField] private int userId;
        [Space]
        [SerializeField] private bool isBot;

        [Space]
        public string selectedCharacterId;
        public int selectedSkinId;
        public string selectedWeaponId;

        public int UserId => userId;
        public bool IsBot => isBot;

        public ArenaPvpUserJoinData(int userId, bool isBot, string selectedCharacterId, int selectedSkinId, string selectedWeaponId) {
            this.userId = userId;
            this.isBot = isBot;
            this.selectedCharacterId = selectedCharacterId;
            this.selectedSkinId = selectedSkinId;
            this.selectedWeaponId = selectedWeaponId;
        }

        /// <summary>
        /// For example, user 7 gives "User: 7 hero", and a bot with id 7 gives "(Bot) 7".
        /// </summary>
        public string GetName() {
            return !isBot ? $"User: {userId} hero" : $"(Bot) {userId}";
        }
    }
}
