/*
 * Moves a bot-controlled character with the A* Pathfinding Project's AIPath. InitializeBot adds
 * AIPath, Seeker and FunnelModifier, sizes the agent from the bot config, and ties the agent's max
 * speed to the character's MoveSpeed stat, updating it on stat changes. MoveToPosition stores a
 * destination, gives it to the agent, and passes it to the character; the destination is applied
 * again on every path search, which runs every 0.5 seconds. Knockback stops and then resumes the
 * agent. agent is null until InitializeBot, so IsFinishPath, IsPathPending and the SetAIAgent
 * methods must be called only after it.
 */
using Pathfinding;
using UnityEngine;

namespace ArenaMode.CoreGameplay {
    [RequireComponent(typeof(IArenaCharacter))]
    public class CharacterAISupporter : MonoBehaviour, IAISupporter {
        private AIPath agent;
        public IArenaCharacter ControllingCharacter { get; protected set; }
        public IBotConfig BotConfig { get; protected set; }

        /// <summary>
        /// The last requested destination, applied again by OnAiSearchPath before each repath.
        /// </summary>
        private Vector3 moveDestination;

        public bool IsFinishPath() {
            return agent.reachedEndOfPath;
        }

        public bool IsPathPending() {
            return agent.pathPending;
        }

        /// <summary>
        /// On the first enable, agent is still null, so InitializeBot subscribes itself; later
        /// re-enables subscribe here.
        /// </summary>
        protected virtual void OnEnable() {
            if (agent != null) {
                agent.onSearchPath += this.OnAiSearchPath;
            }
        }

        protected virtual void OnDisable() {
            if (agent != null) {
                agent.onSearchPath -= this.OnAiSearchPath;
            }
        }

        protected virtual void Awake() {
            this.ControllingCharacter = GetComponent<IArenaCharacter>();

            if (this.ControllingCharacter != null) {
                this.ControllingCharacter.onUnitDie += OnHeroDie;
                // Statuses and Stats are dereferenced without null checks, so the character must
                // provide them by Awake.
                this.ControllingCharacter.Statuses.onStatusesChanged += OnHeroStatusChanged;
                this.ControllingCharacter.Stats.onStatsChanged += OnHeroStatChanged;
            }
        }

        protected virtual void OnDestroy() {
            if (this.ControllingCharacter != null) {
                this.ControllingCharacter.onUnitDie -= OnHeroDie;
                this.ControllingCharacter.Statuses.onStatusesChanged -= OnHeroStatusChanged;
                this.ControllingCharacter.Stats.onStatsChanged -= OnHeroStatChanged;
            }
        }

        /// <summary>
        /// Work like constructor
        /// </summary>
        public void InitializeBot(IBotConfig config) {
            BotConfig = config;

            this.agent = gameObject.AddComponent<AIPath>();
            gameObject.AddComponent<Seeker>();
            gameObject.AddComponent<FunnelModifier>().unwrap = true;

            // section that set agent's property
            if (this.agent != null) {
                // Removing the handler before adding it keeps a single subscription even if
                // OnEnable already attached one.
                this.agent.onSearchPath -= this.OnAiSearchPath;
            }
            agent.autoRepath = new AutoRepathPolicy {
                mode = AutoRepathPolicy.Mode.EveryNSeconds,
                period = 0.5f,
            };
            this.agent.radius = BotConfig.AgentRadius;
            this.agent.height = BotConfig.AgentHeight;
            // The end of the path counts as reached within one agent radius.
            this.agent.endReachedDistance = BotConfig.AgentRadius;
            this.agent.maxAcceleration = 100f;

            this.agent.onSearchPath += OnAiSearchPath;
            // end section

            OnHeroStatChanged();
        }


        private void OnHeroDie(IArenaEntity suspect, IArenaEntity victim) {
            if (victim != ControllingCharacter) {
                return;
            }
            Debug.Log("our hero die");
        }

        private void OnHeroStatusChanged() { }

        private void OnHeroStatChanged() {
            if (agent == null) {
                return;
            }

            var moveSpeed = this.ControllingCharacter.Stats.GetStatTotal(CharacterStatType.MoveSpeed);
            this.agent.maxSpeed = moveSpeed;
            this.agent.rotationSpeed = 360f;
        }

        public void StopMoving() {
            if (agent != null) {
                agent.isStopped = true;
                agent.canMove = false;
                agent.canSearch = false;
            }
        }
        public void StartMoving() {
            if (agent != null) {
                agent.isStopped = false;
                agent.canSearch = true;
                agent.canMove = true;
                // Teleport resyncs the agent to the transform's current position, which may have
                // moved while the agent was stopped, for example by knockback.
                agent.Teleport(transform.position);
            }
        }

        public void MoveToPosition(Vector3 position) {
            moveDestination = position;
            if (agent != null) {
                agent.destination = moveDestination;
            }

            // The destination goes both to the path agent and to the character's own GoToPosition.
            ControllingCharacter.GoToPosition(position);
        }

        private void OnAiSearchPath() {
            if (agent != null) {
                agent.destination = moveDestination;
            }
        }

        public virtual void BeginKnockBackEffect() {
            this.StopMoving();
        }

        public virtual void EndKnockBackEffect() {
            this.StartMoving();
        }

        public virtual void BeginStunEffect() {
        }

        public virtual void EndStunEffect() {
        }

        public void SetAIAgentCanMove(bool value) {
            agent.canMove = value;
        }
        public void SetAIAgentIsStopped(bool value) {
            agent.isStopped = value;
        }
    }
}
