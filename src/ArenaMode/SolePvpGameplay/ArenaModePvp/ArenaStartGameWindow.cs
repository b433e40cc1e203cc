/*
 * Start-of-game window. When enabled, it reads the start data stored under
 * `ArenaActionPhase.StartGameData` and passes the countdown and data to the user-info panel. The
 * betting reward panel is shown and filled only when the game data is `ArenaSoleGameData` with a
 * non-empty rewards list; otherwise it is hidden. Without start data, nothing is updated.
 */
using Game.UI;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class ArenaStartGameWindowData
    {
        public float remainCountdown;
        public int ownerPlayerId;
        public IGameData gameData;
    }

    public class ArenaStartGameWindow : UIWindow
    {
        [SerializeField]
        private StartGameUserInfos startGameUserInfos;
        [SerializeField]
        private StartGameBettingRewardInfo bettingRewardInfo;

        protected override void OnEnabled()
        {
            base.OnEnabled();
            var data = EventManager.GetData<ArenaStartGameWindowData>(ArenaActionPhase.StartGameData);
            if (data == null)
            {
                return;
            }

            startGameUserInfos.SetData(data.remainCountdown, data);

            // Any other game data type leaves `rewards` null, which hides the panel.
            var rewards = (data.gameData as ArenaSoleGameData)?.betting_rewards;
            var hasRewards = rewards != null && rewards.Count > 0;
            bettingRewardInfo.gameObject.SetActive(hasRewards);
            if (hasRewards)
            {
                bettingRewardInfo.ShowData(rewards);
            }
        }
    }
}
