/*
 * Creates visual effect handlers from the vfx Resources folder. The prefab name selects a
 * networked or a local variant, and only the networked one is spawned through FishNet.
 */
using System;
using FishNet;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaVfxCreator : IVfxCreator
    {
        private const string VFX_HANDLER_LOAD_PATH = "CoreGameplay/Controllers/VfxHandlers";

        private GameObject FindController(string controllerName)
        {
            string path = VFX_HANDLER_LOAD_PATH + "/" + controllerName;
            return Resources.Load<GameObject>(path);
        }
        
        public IArenaVfxHandler CreateVfxHandle(string vfxController, bool useNetwork, Vector3 position, Quaternion rotation)
        {
            string newVfxController =
                string.IsNullOrEmpty(vfxController) ? "DefaultVfxHandler" : vfxController;
            
            // A local request loads a separate prefab: ("Hit", false) loads Hit_Local, while ("",
            // true) loads DefaultVfxHandler. An effect used both ways therefore needs both
            // prefabs.
            newVfxController += useNetwork ? "" : "_Local";
            
            var res = FindController(newVfxController);
            if (res == null)
            {
                throw new ArgumentException($"Cannot find handler object for [{newVfxController}]");
            }
            
            GameObject vfxGameObject = GameObject.Instantiate(res, position, rotation);
            if (useNetwork)
            {
                // Local instances are never spawned on the network.
                InstanceFinder.ServerManager.Spawn(vfxGameObject);   
            }
            
            return vfxGameObject.GetComponent<IArenaVfxHandler>();
        }
    }
}
