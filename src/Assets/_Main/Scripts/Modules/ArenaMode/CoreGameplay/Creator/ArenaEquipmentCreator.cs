/*
 * Creates equipment by loading an ArenaEquipment prefab from the equipment Resources folder and
 * instantiating it at the given position and rotation. Unlike the entity, buff and spell creators,
 * it does not spawn the instance on the network.
 */
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaEquipmentCreator : IEquipmentCreator
    {
        private const string EQUIPMENT_CONTROLLER_LOAD_PATH = "CoreGameplay/Controllers/EquipmentControllers";
        
        private ArenaEquipment FindEquipment(string equipmentController)
        {
            string path = EQUIPMENT_CONTROLLER_LOAD_PATH + "/" + equipmentController;
            return Resources.Load<ArenaEquipment>(path);
        }
        public IEquipment CreateEquipment(string equipmentController, Vector3 position, Quaternion rotation)
        {
            // A null or empty name loads "DefaultEquipment", and a missing prefab throws
            // ArgumentNullException.
            string newEquipmentController =
                string.IsNullOrEmpty(equipmentController) ? "DefaultEquipment" : equipmentController;
            var res = FindEquipment(newEquipmentController);
            if (res == null)
            {
                throw new ArgumentNullException($"Cannot equipment controller for [{newEquipmentController}]");
            }
            
            return GameObject.Instantiate(res, position, rotation);
        }
    }
}
