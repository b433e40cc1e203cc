/*
 * Factory that builds a spell indicator from a controller name.
 */
namespace ArenaMode
{
    public interface ISpellIndicatorCreator
    {
        ISpellIndicator CreateSpellIndicator(string controller);
    }
}
