/*
 * Condition that looks up the character's spell at skillSlot and succeeds only when CanCastSpell
 * allows casting it.
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaCharacterActiveSpellReadyCheck : ArenaBaseBotConditional
    {
        public SharedInt skillSlot;
        
        public override TaskStatus OnUpdate()
        {
            var spell = BotScript.Supporter.ControllingCharacter.GetSpellByIndex(skillSlot.Value);
            // An empty slot throws ArgumentException rather than returning Failure, so trees must
            // only name slots the character has.
            if (spell == null)
            {
                throw new ArgumentException($"Character don't have spell at slot <{skillSlot.Value}>");
            }
            
            if (!BotScript.Supporter.ControllingCharacter.CanCastSpell(spell))
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
