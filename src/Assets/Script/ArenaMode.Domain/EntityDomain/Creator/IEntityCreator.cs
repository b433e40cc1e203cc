/*
 * Factory that builds characters, projectiles and dynamic map props, each from a controller name
 * at a position and rotation.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface IEntityCreator
    {
        IArenaCharacter CreateCharacter(string characterController, Vector3 position, Quaternion rotation);
        IArenaProjectile CreateProjectile(string projectileController, Vector3 position, Quaternion rotation);
        IDynamicMapProp CreateMapProp(string propController, Vector3 position, Quaternion rotation);
    }
}
