/*
 * Identifiers for core gameplay events: damage, heal and buff taken, character death, damage and
 * heal text, vfx and sfx playback, power-up creation, bush vision change and setting the local
 * hero.
 */
namespace ArenaMode.CoreGameplay
{
    public enum CoreGameplayEventID
    {
        /// <summary>
        /// Members have no explicit values, so they are numbered 0 upward, and inserting or
        /// reordering one shifts every later number.
        /// </summary>
        EntityTakeDamage,
        EntityTakeHeal,
        EntityTakeBuff,
        CharacterDie,
        TextServiceShowDamage,
        TextServiceShowHeal,
        ShowGameVfx,
        PlayGameSfx,
        CreatePowerUp,
        EntityBushVisionChange,
        OnSetLocalHero,
    }
}
