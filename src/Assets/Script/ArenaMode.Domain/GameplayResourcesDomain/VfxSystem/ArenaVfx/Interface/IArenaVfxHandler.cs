/*
 * Updatable visual effect that is initialized from vfx data, shown attached to an entity or
 * hidden, and exposes its model and holder transform.
 */
using Object = UnityEngine.Object;
using UnityEngine;
namespace ArenaMode
{
    public interface IArenaVfxHandler : IUpdatable
    {
        float CurrentLifeTime { get; }
        IArenaVfxData VfxData { get; }
        Transform GraphicHolder { get; }
        GameObject Model { get; }
        void InitializeVfx(IArenaVfxData vfxData);
        void Show(IArenaEntity attachEntity);
        void Hide();
    }
}
