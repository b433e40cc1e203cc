/*
 * Sound effect data: an id, an int lifetime, an asset path and a controller name.
 */
namespace ArenaMode
{
    public interface IArenaSfxData
    {
        string ID { get; }
        int LifeTime { get; }
        string Path { get; }
        string Controller { get; }
    }
}
