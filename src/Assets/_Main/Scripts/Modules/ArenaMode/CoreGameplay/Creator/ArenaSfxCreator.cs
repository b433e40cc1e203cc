/*
 * Creates a local sound handler by loading a GameObject from the sfx Resources folder and
 * instantiating it at the given position with no rotation. It returns the handler component and
 * does no network spawning.
 */
using System;
using FishNet;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaSfxCreator : ISfxCreator
    {
        private const string SFX_HANDLER_LOAD_PATH = "CoreGameplay/Controllers/SfxHandlers";

        private GameObject FindController(string controllerName)
        {
            string path = SFX_HANDLER_LOAD_PATH + "/" + controllerName;
            return Resources.Load<GameObject>(path);
        }
        
        public IArenaSfxHandler CreateSfxHandler(string sfxController, Vector3 position)
        {
            // A null or empty name loads "DefaultSfxHandler", and a missing prefab throws
            // ArgumentException.
            string newSfxController =
                string.IsNullOrEmpty(sfxController) ? "DefaultSfxHandler" : sfxController;
            var res = FindController(newSfxController);
            if (res == null)
            {
                throw new ArgumentException($"Cannot find handler object for [{newSfxController}]");
            }
            
            // Returns null if the prefab has no component that implements IArenaSfxHandler.
            return GameObject.Instantiate(res, position, Quaternion.identity)
                .GetComponent<IArenaSfxHandler>();
        }
    }
}
