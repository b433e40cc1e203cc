/*
 * Inspector-assigned references to a character's head UI: name text, HP text, HP bar and power-up
 * count text.
 */
using TMPro;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class CharacterHeadUI : MonoBehaviour
    {
        public TMP_Text textUserName;
        public TMP_Text textHp;
        public FillerBar hpBar;
        public TMP_Text textPowerUpCollected;
    }
}
