/*
 * Creates characters, map props and projectiles in the same way. The controller name is joined to
 * a Resources folder for its kind, and the typed prefab is loaded and instantiated at the given
 * position and rotation. The instance is then spawned through FishNet's server manager and
 * returned. A null or empty name selects that kind's default prefab, and a missing prefab throws
 * ArgumentNullException.
 */
using System;
using FishNet;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaEntityCreator : IEntityCreator
    {
        private const string CHARACTER_CONTROLLER_LOAD_PATH = "CoreGameplay/Controllers/CharacterControllers";
        private const string MAP_PROP_CONTROLLER_LOAD_PATH = "CoreGameplay/Controllers/MapPropControllers";
        private const string PROJECTILE_CONTROLLER_LOAD_PATH = "CoreGameplay/Controllers/ProjectileControllers";
        
        private ArenaCharacter FindCharacter(string characterController)
        {
            // Joins the folder and the name with a slash, so "Knight" becomes
            // CoreGameplay/Controllers/CharacterControllers/Knight. Resources.Load returns null
            // when no prefab with that component exists at the path.
            string path = CHARACTER_CONTROLLER_LOAD_PATH + "/" + characterController;
            return Resources.Load<ArenaCharacter>(path);
        }

        public IArenaCharacter CreateCharacter(string characterController, Vector3 position, Quaternion rotation)
        {
            // Empty input loads "DefaultCharacter" instead of throwing.
            string newCharacterController =
                string.IsNullOrEmpty(characterController) ? "DefaultCharacter" : characterController;
            var res = FindCharacter(newCharacterController);
            if (res == null)
            {
                throw new ArgumentNullException($"Cannot find character controller for [{newCharacterController}]");
            }
            
            var character = GameObject.Instantiate(res, position, rotation);
            // The instance is spawned through the server manager before it is returned, so callers
            // receive an object that is already networked.
            InstanceFinder.ServerManager.Spawn(character.gameObject);
            return character;
        }

        private BaseDynamicProp FindMapProp(string propController)
        {
            string path = MAP_PROP_CONTROLLER_LOAD_PATH + "/" + propController;
            return Resources.Load<BaseDynamicProp>(path);
        }
        public IDynamicMapProp CreateMapProp(string propController, Vector3 position, Quaternion rotation)
        {
            string newPropController =
                string.IsNullOrEmpty(propController) ? "DefaultProp" : propController;
            var res = FindMapProp(newPropController);
            if (res == null)
            {
                throw new ArgumentNullException($"Cannot find map prop controller for [{newPropController}]");
            }
            
            var prop = GameObject.Instantiate(res, position, rotation);
            InstanceFinder.ServerManager.Spawn(prop.gameObject);
            return prop;
        }
        
        private ArenaProjectile FindProjectile(string projectileController)
        {
            string path = PROJECTILE_CONTROLLER_LOAD_PATH + "/" + projectileController;
            return Resources.Load<ArenaProjectile>(path);
        }

        public IArenaProjectile CreateProjectile(string projectileController, Vector3 position, Quaternion rotation)
        {
            // Same fallback rule, using "DefaultProjectile". The lookup loads an ArenaProjectile,
            // so a prefab without that component counts as missing.
            string newProjectileController =
                string.IsNullOrEmpty(projectileController) ? "DefaultProjectile" : projectileController;
            var res = FindProjectile(newProjectileController);
            if (res == null)
            {
                throw new ArgumentNullException($"Cannot find projectile controller for [{newProjectileController}]");
            }
            
            var projectile = GameObject.Instantiate(res, position, rotation);
            InstanceFinder.ServerManager.Spawn(projectile.gameObject);
            return projectile;
        }
    }
}
