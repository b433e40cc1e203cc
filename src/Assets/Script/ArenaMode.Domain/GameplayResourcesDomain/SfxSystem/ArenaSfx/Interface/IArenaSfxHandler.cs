/*
 * Updatable sound player that plays the given data attached to an entity, tracks an int lifetime
 * and stops on request.
 */
using Object = UnityEngine.Object;

namespace ArenaMode
{
    public interface IArenaSfxHandler : IUpdatable
    {
        int CurrentLifeTime { get; }
        IArenaSfxData SfxData { get; }
        void Play(IArenaSfxData sfxData, IArenaEntity attachEntity);
        void Stop();
    }
}
