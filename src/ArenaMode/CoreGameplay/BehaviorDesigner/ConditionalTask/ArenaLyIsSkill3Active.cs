/*
 * Condition that reports whether the controlled character, cast to LyHero, currently has
 * IsAffectingSkill3 set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena/LyHero")]
    public class ArenaLyIsSkill3Active : ArenaBaseBotConditional
    {
        private LyHero lyHero;
        
        public override void OnAwake()
        {
            base.OnAwake();
            // The cast runs once here, and OnUpdate reads only this cached reference.
            lyHero = BotScript.Supporter.ControllingCharacter as LyHero;
        }

        public override TaskStatus OnUpdate()
        {
            if (!lyHero.IsAffectingSkill3)
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
