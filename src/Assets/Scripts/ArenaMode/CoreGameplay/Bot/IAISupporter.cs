/*
 * Contract a bot uses to steer the character it controls: a path-finished check, starting and
 * stopping, moving to a position, and setting the agent's can-move and stopped flags.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public interface IAISupporter
    {
        IArenaCharacter ControllingCharacter { get; }
        bool IsFinishPath();
        void StopMoving();
        void StartMoving();
        void MoveToPosition(Vector3 position);
        void SetAIAgentCanMove(bool value);
        void SetAIAgentIsStopped(bool value);
    }
}
