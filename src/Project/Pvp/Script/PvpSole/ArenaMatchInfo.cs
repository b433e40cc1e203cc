/*
 * Serializable match record with its id, mode, game instance host and port, end flag, player list
 * and betting rewards.
 */
using System.Collections.Generic;

namespace ArenaMode
{
    [System.Serializable]
    public class ArenaMatchInfo
    {
        public int id;
        public string mode;
        public string instance_host;
        public int instance_port;
        public bool is_over;
        public List<MatchPlayerData> players;
        public List<float> betting_rewards;
    }
}
