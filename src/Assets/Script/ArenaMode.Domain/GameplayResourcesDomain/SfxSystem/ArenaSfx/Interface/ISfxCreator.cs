/*
 * Factory that builds a sound handler from a controller name at a position.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace ArenaMode
{
    public interface ISfxCreator
    {
        IArenaSfxHandler CreateSfxHandler(string controller, Vector3 position);
    }
}
