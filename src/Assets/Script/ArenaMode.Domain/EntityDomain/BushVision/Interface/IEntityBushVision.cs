using System.Collections.Generic;

namespace ArenaMode
{
    public interface IEntityBushVision
    {
        IArenaEntity OwnerEntity { get; }
        bool IsInBush { get; }
        bool IsRevealed { get; }
        List<int> EntityIdsCanSee { get; }
        void SetUpBushVision(float range);
        void EnterBush();
        void ExitBush();
        void TemporaryRevealedAll(float time);
        void AddEntityCanSee(int userId);
        void RemoveEntityCanSee(int userId);
        void SyncVision();
        bool CanBeSeen(IArenaEntity arenaEntity);
        void Disable();
    }
}
