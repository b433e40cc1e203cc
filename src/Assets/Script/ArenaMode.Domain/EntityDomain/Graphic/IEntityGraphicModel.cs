/*
 * Contract for looking up a model's graphic parts and bones by name, both returned as GameObjects.
 */
using Object = UnityEngine.Object;

namespace ArenaMode
{
    public interface IEntityGraphicModel
    {
        UnityEngine.GameObject GetGraphicPart(string partName);
        UnityEngine.GameObject GetBone(string boneName);
    }
}
