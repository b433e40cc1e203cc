/*
 * Factory that returns a BaseBotScript for a controller name string.
 */
using ArenaMode.CoreGameplay;

namespace ArenaMode
{
    public interface IBotScriptCreator
    {
        BaseBotScript CreateBotScript(string controller);
    }
}
