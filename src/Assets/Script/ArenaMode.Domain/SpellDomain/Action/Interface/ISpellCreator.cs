/*
 * Factory that builds an IArenaSpell from a controller name string.
 */
using Object = UnityEngine.Object;

namespace ArenaMode
{
    public interface ISpellCreator
    {
        IArenaSpell CreateSpell(string spellController);
    }
}
