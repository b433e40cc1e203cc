/*
 * Stores a cast direction toward the target whose length is the target's distance as a fraction of
 * the spell's cast range, capped at 1.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace ArenaMode.CoreGameplay
{
    [TaskCategory("Arena")]
    public class ArenaBotCalculateSpellCastDirection : ArenaBaseBotAction
    {
        public SharedGameObject target;
        public SharedInt spellIndex;
        public SharedVector3 storeValue;


        public override TaskStatus OnUpdate()
        {
            var supporter = this.BotScript.Supporter;
            var character = supporter.ControllingCharacter;
            var spell = character.GetSpellByIndex(spellIndex.Value);

            var distance = target.Value.transform.position - character.Transform.Position;

            if (distance.magnitude > spell.SpellData.CastRange)
            {
                storeValue.Value = distance.normalized;
            }
            else
            {
                // For example, with a cast range of 10 and a target 4 units away, rate is 0.4, so
                // the stored vector has length 0.4. A target 15 units away falls in the branch
                // above and gets a unit vector.
                float rate = distance.magnitude / spell.SpellData.CastRange;
                storeValue.Value = distance.normalized * rate;
            }

            return TaskStatus.Success;
        }
    }
}
