/*
 * Contract for entities that accept buffs, with a handler, a CanTakeBuff gate and TakeBuff.
 */
namespace ArenaMode
{
    public interface IBuffableEntity
    {
        ICharacterBuffHandler BuffHandler { get; }
        bool CanTakeBuff();
        void TakeBuff(string buffId, IArenaEntity source, IArenaEntity target, object additionalTakeBuffData = null);
    }
}
