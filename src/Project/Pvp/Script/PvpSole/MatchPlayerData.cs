/*
 * Serializable per-player match entry (user, bot flag, hero, skin, weapon, team, optional bet).
 * GetName labels bots with a "(Bot)" prefix and humans with "User:".
 */
namespace ArenaMode
{
    [System.Serializable]
    public class MatchPlayerData
    {
        public int user_id;
        public bool bot;
        public string hero;
        public int hero_skin;
        public string weapon;
        public int team;
        public float? betting_amount;

        public string GetName()
        {
            return !bot ? $"User: {user_id} hero" : $"(Bot) {user_id}";
        }
    }
}
