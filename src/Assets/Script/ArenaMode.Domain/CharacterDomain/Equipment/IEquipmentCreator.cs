/*
 * Factory that builds equipment from a controller name at a position and rotation.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace ArenaMode
{
    public interface IEquipmentCreator
    {
        IEquipment CreateEquipment(string equipmentController, Vector3 position, Quaternion rotation);
    }
}
