/*
 * A behaviour tree action that makes the controlled character cast the spell at spellIndex along
 * selectedDirection, with true as the third argument, and returns Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotCastSpell : ArenaBaseBotAction
    {
        public SharedInt spellIndex;
        public SharedVector3 selectedDirection;


        public override TaskStatus OnUpdate()
        {
            BotScript.Supporter.ControllingCharacter.CastSpell(spellIndex.Value, selectedDirection.Value, true);
            return TaskStatus.Success;
        }
    }
}
