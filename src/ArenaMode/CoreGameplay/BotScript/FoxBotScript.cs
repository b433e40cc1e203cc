/*
 * Bot script type that adds nothing to BaseBotScript and keeps all of its behavior.
 */
namespace ArenaMode.CoreGameplay
{
    public class FoxBotScript : BaseBotScript
    {
    }
}
