/*
 * Map prop data that adds an id, walkability, bullet blocking and a SingleUnityLayer object layer.
 */
namespace ArenaMode
{
    public interface IMapPropData : IArenaEntityData
    {
        string ID { get; }
        bool Walkable { get; }
        bool PreventBulletGoThrough { get; }
        SingleUnityLayer ObjectLayer { get;}
    }
}
