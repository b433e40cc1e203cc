/*
 * Produces an effect instance, which ArenaBuffEffect does by copying itself.
 */
namespace ArenaMode
{
    public interface IArenaBuffEffectCreator
    {
        IArenaBuffEffect CreateEffect();
    }
}
