/*
 * Shows the player lineup and a countdown before the match starts. SetData writes the countdown
 * text at once, builds one card entry per player from the ArenaSoleGameData in the given
 * properties, and starts an async loop that updates the countdown every frame until it reaches
 * zero. Every player other than the owner, and any bot, is treated as red. Red entries are moved
 * behind the others, and cards beyond the player count are hidden.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class StartGameUserInfos : MonoBehaviour
    {
        private string countdownTextFormat = "Match starts in: {0}";

        [SerializeField]
        private TMP_Text textStartCountDown;
        [SerializeField]
        private MatchUserInfo[] matchUserInfos;

        public void SetData(float remainCountdown, ArenaStartGameWindowData properties)
        {
            // Whole seconds are shown, truncated, so 4.7 shows "Match starts in: 4".
            textStartCountDown.text = string.Format(countdownTextFormat, (int)remainCountdown);
            var gameData = properties.gameData as ArenaSoleGameData;

            ApplyMatchUserInfo(properties.ownerPlayerId, gameData.players);
            DoCountdown(remainCountdown);
        }

        /// <summary>
        /// Subtracts Time.deltaTime once per frame through UniTask.Yield; Mathf.Max stops it at 0,
        /// so the last text shown is 0 and the loop then ends.
        /// </summary>
        private async void DoCountdown(float remainCountdown)
        {
            while (remainCountdown > 0)
            {
                remainCountdown = Mathf.Max(0, remainCountdown - Time.deltaTime);
                textStartCountDown.text = string.Format(countdownTextFormat, (int)remainCountdown);

                if (remainCountdown == 0)
                {
                    break;
                }

                await UniTask.Yield();
            }
        }

        private void ApplyMatchUserInfo(int ownerPlayerId, List<MatchPlayerData> players)
        {
            // An entry is red when it is not the owner or is a bot, so only the owner's own
            // non-bot entry counts as blue.
            var matchData = players.Select(info =>
            {
                var characterData = AContentProvider.Instance.GetCharacterData(info.hero);
                return new MatchUserData
                {
                    isRedTeam = info.user_id != ownerPlayerId || info.bot,
                    userName = info.GetName(),
                    characterName = characterData.Name,
                    characterIconPath = characterData.IconPath,
                    hasBetting = info.betting_amount.HasValue
                };
            }).ToList();

            //Arrange data. Red team data must be placed at the end
            for (int i = 0; i < matchData.Count - 1; i++)
            {
                // Each red entry at i swaps with the first blue entry after it. For example,
                // [R1,B1,R2,B2] becomes [B1,R1,R2,B2] at i=0, then [B1,B2,R2,R1] at i=1, so blues
                // keep their order but reds may not.
                var data1 = matchData[i];
                if (!data1.isRedTeam)
                {
                    continue;
                }

                for (int j = i + 1; j < matchData.Count; j++)
                {
                    var data2 = matchData[j];
                    if (data2.isRedTeam)
                    {
                        continue;
                    }

                    matchData[i] = data2;
                    matchData[j] = data1;
                    break;
                }
            }

            for (int i = 0; i < matchUserInfos.Length; i++)
            {
                // Cards past the number of players are hidden; players past the number of cards
                // get no card.
                if (i >= matchData.Count)
                {
                    matchUserInfos[i].gameObject.SetActive(false);
                    continue;
                }

                matchUserInfos[i].SetData(matchData[i].isRedTeam, matchData[i].characterIconPath, matchData[i].userName, matchData[i].characterName, matchData[i].hasBetting);
                matchUserInfos[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Per-player values computed once in ApplyMatchUserInfo and passed field by field to a
        /// MatchUserInfo card.
        /// </summary>
        private struct MatchUserData
        {
            public bool isRedTeam;
            public string characterIconPath;
            public string userName;
            public string characterName;
            public bool hasBetting;
        }
    }
}
