/*
 * Creates networked power-ups. It loads a controller prefab from Resources by name, instantiates
 * it at the given position and rotation, spawns it through the FishNet server manager, and returns
 * its PowerUpEntity component.
 */
using System;
using ArenaMode.CoreGameplay;
using FishNet;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay {
    public class PowerUpCreator {

        private const string POWER_UP_LOAD_PATH = "ArenaPvpGameplay/Controllers";

        private GameObject FindController(string controllerName) {
            return Resources.Load<GameObject>($"{POWER_UP_LOAD_PATH}/{controllerName}");
        }

        public PowerUpEntity CreatePowerUpEntity(string controllerName, Vector3 position, Quaternion rotation) {
            // A null or empty name falls back to the "DefaultPowerUp" prefab.
            var name = string.IsNullOrEmpty(controllerName) ? "DefaultPowerUp" : controllerName;
            var ctrlGO = FindController(name);
            if (ctrlGO == null) {
                // A missing prefab is an error for the caller, not a silent null.
                throw new ArgumentException($"Cannot find handler object for [{name}]");
            }
            var ctrlInst = GameObject.Instantiate(ctrlGO, position, rotation);
            InstanceFinder.ServerManager.Spawn(ctrlInst);

            // Returns null if the prefab has no PowerUpEntity component, after the object has
            // already been spawned.
            return ctrlInst.GetComponent<PowerUpEntity>();
        }
    }
}
