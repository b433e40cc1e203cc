using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class ArenaEndGameWindowData
    {
        public string characterId;
        public int characterSkinId;
        public string weaponId;
        public bool isWin;
        public int position;
    }
}
