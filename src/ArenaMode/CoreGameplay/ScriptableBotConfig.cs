/*
 * Asset holding a bot's navigation agent size and a behaviour path. Its ID is the asset's name, so
 * renaming the asset changes the ID.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "ScriptableBotConfig", menuName = "Arena/CoreGameplay/Config/ScriptableBotConfig", order = 0)]
    public class ScriptableBotConfig : ScriptableObject, IBotConfig
    {
        [SerializeField] private float agentRadius = 0.5f;
        [SerializeField] private float agentHeight = 2f;
        [SerializeField] private string behaviorPath;

        public string ID => name;
        public float AgentRadius => agentRadius;
        public float AgentHeight => agentHeight;
        public string BehaviorPath => behaviorPath;
    }
}
