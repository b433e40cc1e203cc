/*
 * Contract for an entity's bush vision: entering and leaving bushes, a revealed state including a
 * timed reveal of all, sync, a CanBeSeen check and a list of entity ids.
 */
using System.Collections.Generic;

namespace ArenaMode
{
    public interface IEntityBushVision
    {
        IArenaEntity OwnerEntity { get; }
        bool IsInBush { get; }
        bool IsRevealed { get; }
        /// <summary>
        /// Exposed as a List, so callers can change it directly as well as through AddEntityCanSee
        /// and RemoveEntityCanSee.
        /// </summary>
        List<int> EntityIdsCanSee { get; }
        void SetUpBushVision(float range);
        void EnterBush();
        void ExitBush();
        void TemporaryRevealedAll(float time);
        void AddEntityCanSee(int entityId);
        void RemoveEntityCanSee(int entityId);
        void SyncVision();
        bool CanBeSeen(IArenaEntity arenaEntity);
        void Disable();
    }
}
