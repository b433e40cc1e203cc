/*
 * Bot settings: an id, the agent's radius and height, and a behavior path.
 */
namespace ArenaMode
{
    public interface IBotConfig
    {
        string ID { get; }
        float AgentRadius { get; }
        float AgentHeight { get; }
        string BehaviorPath { get; }
    }
}
