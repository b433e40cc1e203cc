/*
 * Base for buff effects. CreateEffect returns a shallow copy, so each buff gets its own effect
 * instance with separate value fields, while reference fields such as arrays stay shared.
 * OnTrigger routes a BuffMoment to one of six virtual hooks, which do nothing unless overridden.
 */
using System;

namespace ArenaMode.CoreGameplay
{
    [Serializable]
    public abstract class ArenaBuffEffect : IArenaBuffEffect, IArenaBuffEffectCreator
    {
        public IArenaBuffEffect CreateEffect()
        {
            // The copy starts with whatever field values the template holds at the moment of the
            // call.
            return (IArenaBuffEffect)MemberwiseClone();
        }

        public void OnTrigger(BuffMoment buffMoment, IArenaBuff buff)
        {
            // A moment with no matching case, such as an out-of-range value, is ignored.
            switch (buffMoment)
            {
                case BuffMoment.OnAdd:
                    OnAdd(buff);
                    break;
                case BuffMoment.OnRefresh:
                    OnRefresh(buff);
                    break;
                case BuffMoment.OnTick:
                    OnTick(buff);
                    break;
                case BuffMoment.OnStack:
                    OnStack(buff);
                    break;
                case BuffMoment.Reset:
                    OnReset(buff);
                    break;
                case BuffMoment.OnEnd:
                    OnEnd(buff);
                    break;
            }
        }

        protected virtual void OnAdd(IArenaBuff buff)
        {
        }

        protected virtual void OnRefresh(IArenaBuff buff)
        {
        }

        protected virtual void OnTick(IArenaBuff buff)
        {
        }

        protected virtual void OnStack(IArenaBuff buff)
        {
        }

        protected virtual void OnReset(IArenaBuff buff)
        {
        }

        protected virtual void OnEnd(IArenaBuff buff)
        {
        }
    }
}
