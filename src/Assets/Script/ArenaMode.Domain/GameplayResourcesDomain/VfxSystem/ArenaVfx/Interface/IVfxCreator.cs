/*
 * Factory that builds a vfx handler from a controller name, a network flag, a position and a
 * rotation.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace ArenaMode
{
    public interface IVfxCreator
    {
        IArenaVfxHandler CreateVfxHandle(string vfxController, bool useNetwork, Vector3 position, Quaternion rotation);
    }
}
