/*
 * Contract for a running buff: its source and target, data and effect instances, and duration,
 * tick and stack counters. Its lifecycle calls run from LoadBuffData through Active, AddStack or
 * ResetBuff to End and Remove, the order CharacterBuffHandler drives. Events report activation,
 * stacking and end, with BuffAction as their handler type.
 */
using System.Collections.Generic;

namespace ArenaMode
{
    public delegate void BuffAction(IArenaBuff buff);

    public interface IArenaBuff : IUpdatable
    {
        event BuffAction onBuffEnd;
        event BuffAction onBuffActive;
        event BuffAction onBuffStack;
        IArenaEntity Source { get; }
        IArenaEntity Target { get; }
        IArenaBuffData BuffData { get; }
        IEnumerable<IArenaBuffEffect> BuffEffects { get; }
        int InitDuration { get; }
        int CurrentDuration { get; }
        int CurrentTickTime { get; }
        int StackCount { get; }
        bool IsEnd { get; }
        bool IsActivated { get; }
        object AdditionalTakeBuffData { get; }
        void LoadBuffData(IArenaBuffData buffData);
        void LoadAdditionalData(IEnumerable<KeyValuePairData> additionalDatas);
        void SetSource(IArenaEntity source);
        void SetTarget(IArenaEntity target);
        void Active(object additionalTakeBuffData = null);
        void AddStack(object additionalTakeBuffData = null);
        void ResetBuff(object additionalTakeBuffData = null);
        void ResetDuration();
        void Trigger(BuffMoment buffMoment);
        void End();
        void Remove();
    }
}
