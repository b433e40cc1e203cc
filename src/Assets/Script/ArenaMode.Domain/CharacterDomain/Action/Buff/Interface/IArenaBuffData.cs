/*
 * Static description of a buff: its identity, the controller name used to create it, duration and
 * tick, stacking limits, extra key-value data and effect creators.
 */
using System.Collections.Generic;

namespace ArenaMode
{
    public interface IArenaBuffData
    {
        string ID { get; }
        string Name { get; }
        string BuffController { get; }
        int Duration { get; }
        int Tick { get; }
        int MaxStackCount { get; }
        bool UnlimitedStackCount { get; }
        IEnumerable<KeyValuePairData> AdditionalData { get; }
        IEnumerable<IArenaBuffEffectCreator> EffectCreator { get; }
    }
}
