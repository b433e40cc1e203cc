/*
 * Owns one character's buff list and runs each buff's lifecycle. AddBuff looks up buff data by ID.
 * It then either folds the call into a running buff with that ID, whatever that buff's source, or
 * creates, sets up and activates a new buff. Refresh advances the buffs and removes those that
 * have ended, and RemoveBuff ends a buff if needed before calling Remove. Loops that may remove
 * buffs iterate over a copy of the list.
 */
using System.Collections.Generic;
using System.Linq;

namespace ArenaMode.CoreGameplay
{
    public class CharacterBuffHandler : ICharacterBuffHandler
    {
        private readonly List<IArenaBuff> buffs = new List<IArenaBuff>();

        public IEnumerable<IArenaBuff> Buffs => buffs;

        public IEnumerable<IArenaBuff> GetEffectingBuffWithID(string id)
        {
            // Ended buffs still in the list are excluded, so adding that ID again creates a fresh
            // buff.
            return buffs.Where(buff => !buff.IsEnd && buff.BuffData != null && buff.BuffData.ID == id);
        }

        public IArenaBuff GetBuff(string id, IArenaEntity source)
        {
            // Unlike the query above, this lookup includes ended buffs and also requires the same
            // source.
            return buffs.FirstOrDefault(buff => buff.BuffData != null && buff.BuffData.ID == id && buff.Source == source);
        }

        public void AddBuff(string buffId, IArenaEntity source, IArenaEntity target, object additionalTakeBuffData = null)
        {
            var buffData = AContentProvider.Instance.GetBuffData(buffId);
            if (buffData == null)
            {
                return;
            }

            var existingBuff = GetEffectingBuffWithID(buffId).FirstOrDefault();
            if (existingBuff != null)
            {
                // The latest caller becomes the source of the existing buff.
                existingBuff.SetSource(source);
                // Stacking buffs have unlimited stacks or a maximum above 1. With max 3, a buff at
                // 3 stacks only gets its duration reset, while one at 2 stacks gains a third.
                // Non-stacking buffs are reset fully.
                if (buffData.UnlimitedStackCount || buffData.MaxStackCount > 1)
                {
                    if (existingBuff.StackCount >= buffData.MaxStackCount && !buffData.UnlimitedStackCount)
                    {
                        existingBuff.ResetDuration();
                    }
                    else
                    {
                        existingBuff.AddStack(additionalTakeBuffData);
                    }
                }
                else
                {
                    existingBuff.ResetBuff(additionalTakeBuffData);
                }

                return;
            }

            // Data, source and target are set, and the buff is added to the list, before Active
            // runs.
            var buff = ArenaServiceLocator.GetService<IBuffCreator>().CreateBuff(buffData.BuffController);
            buff.LoadBuffData(buffData);
            buff.SetSource(source);
            buff.SetTarget(target);
            buffs.Add(buff);
            buff.Active(additionalTakeBuffData);
        }

        public void RemoveAllBuffs()
        {
            foreach (var buff in buffs.ToList())
            {
                RemoveBuff(buff);
            }
        }

        public void RemoveBuff(string id, IArenaEntity source)
        {
            var buff = GetBuff(id, source);
            if (buff != null)
            {
                RemoveBuff(buff);
            }
        }

        public void RemoveBuff(IArenaBuff buff)
        {
            // A buff that is not in the list is ignored, so a second removal does nothing.
            if (!buffs.Remove(buff))
            {
                return;
            }

            // End is called only if the buff has not ended yet, while Remove is always called.
            if (!buff.IsEnd)
            {
                buff.End();
            }

            buff.Remove();
        }

        public void Refresh(float delta)
        {
            // Iterates over a copy because RemoveBuff changes the list during the loop.
            foreach (var buff in buffs.ToList())
            {
                if (!buff.IsEnd)
                {
                    buff.Refresh(delta);
                }

                // Checked again after Refresh, so a buff that ends during this refresh is removed
                // in the same pass.
                if (buff.IsEnd)
                {
                    RemoveBuff(buff);
                }
            }
        }

        public void LateRefresh(float lateDelta)
        {
            foreach (var buff in buffs)
            {
                buff.LateRefresh(lateDelta);
            }
        }

        public void FixedRefresh(float fixedDelta)
        {
            foreach (var buff in buffs)
            {
                buff.FixedRefresh(fixedDelta);
            }
        }
    }
}
