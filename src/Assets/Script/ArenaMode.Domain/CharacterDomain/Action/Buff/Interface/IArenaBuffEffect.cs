/*
 * Moments in a buff's life, and the effect interface that reacts to each of them.
 */
namespace ArenaMode
{
    public enum BuffMoment
    {
        OnAdd = 0,
        OnRefresh = 1,
        OnTick = 2,
        OnStack = 3,
        Reset = 4,
        OnEnd = 5,
    }

    public interface IArenaBuffEffect
    {
        void OnTrigger(BuffMoment buffMoment, IArenaBuff buff);
    }
}
