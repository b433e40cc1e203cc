/*
 * Serializable pair of a status type and its on/off value; Const holds three presets with value
 * true.
 */
namespace ArenaMode
{
    [System.Serializable]
    public struct CharacterStatusModifier
    {
        public CharacterStatusType statusType;
        public bool value;

        public CharacterStatusModifier(CharacterStatusType statusType, bool value)
        {
            this.statusType = statusType;
            this.value = value;
        }
    }
}
