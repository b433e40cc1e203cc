/*
 * Payloads for floating world text. The base type holds a position and text, and the damage
 * variant adds crit and miss flags while passing position and text to the base constructor.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class WorldEventTextData
    {
        public Vector3 position;
        public string text;

        public WorldEventTextData(Vector3 position, string text)
        {
            this.position = position;
            this.text = text;
        }
    }

    public class WorldEventDamageTextData : WorldEventTextData
    {
        public bool isCrit;
        public bool isMissed;

        public WorldEventDamageTextData(Vector3 position, string text, bool isCrit, bool isMissed) : base(position, text)
        {
            this.isCrit = isCrit;
            this.isMissed = isMissed;
        }
    }
}
