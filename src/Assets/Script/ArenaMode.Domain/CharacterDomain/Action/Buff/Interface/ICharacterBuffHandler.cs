/*
 * Contract for a character's buff collection, refreshed through the IUpdatable hooks. Buffs are
 * found by id alone or by id plus source, and are removed by id and source, by instance, or all at
 * once.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace ArenaMode
{
    public interface ICharacterBuffHandler : IUpdatable
    {
        IEnumerable<IArenaBuff> Buffs { get; }
        /// <summary>
        /// Returns a sequence for an id, while GetBuff narrows the same id to a single source.
        /// </summary>
        IEnumerable<IArenaBuff> GetEffectingBuffWithID(string id);
        IArenaBuff GetBuff(string id, IArenaEntity source);
        void AddBuff(string buffId, IArenaEntity source, IArenaEntity target, object additionalTakeBuffData = null);
        void RemoveAllBuffs();
        void RemoveBuff(string id, IArenaEntity source);
        void RemoveBuff(IArenaBuff buff);
    }

}
