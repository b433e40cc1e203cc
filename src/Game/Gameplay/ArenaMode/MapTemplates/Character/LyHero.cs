/*
 * Hero that stores the skill-3 data affecting it. While that data is set, its attack bonus is flat
 * damage plus a percent of total ATK, for example 50 + 300 × 20/100 = 110; when unset, the bonus
 * is 0.
 */
namespace ArenaMode.CoreGameplay
{
    public class LyHero : ArenaHero
    {
        private LySkill3Data affectingSkill3Data;

        public bool IsAffectingSkill3 => affectingSkill3Data != null;

        public void SetAffectingSkill3(LySkill3Data skill3Data)
        {
            affectingSkill3Data = skill3Data;
        }

        public float GetSkill3BonusAttackDamage()
        {
            if (affectingSkill3Data == null)
            {
                return 0;
            }

            return affectingSkill3Data.bonusAttackFlatDamage
                + Stats.GetStatTotal(CharacterStatType.ATK) * (affectingSkill3Data.bonusAttackPercentDamage / 100f);
        }
    }
}
