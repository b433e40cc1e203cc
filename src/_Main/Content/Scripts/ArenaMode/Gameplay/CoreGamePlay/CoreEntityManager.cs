/*
 * Networked base whose subclasses add and remove entities; GenerateID returns 1, 2, 3 and so on
 * from a per-instance counter.
 */
using FishNet.Object;

namespace ArenaMode.CoreGameplay
{
    public abstract class CoreEntityManager : NetworkBehaviour
    {
        private int idCounter = 0;

        public abstract void AddEntity(IArenaEntity entity);
        public abstract void RemoveEntity(IArenaEntity entity);
        
        protected virtual int GenerateID()
        {
            return ++idCounter;
        }
    }
}
