/*
 * Contract for an equipment instance that loads its data and extra key-value data and attaches
 * itself to an entity's graphic through AttachToActor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode
{
    public interface IEquipment
    {
        IEquipmentData EquipmentData { get; }
        Transform GraphicHolder { get; }
        GameObject GetContainer();
        void LoadData(IEquipmentData equipmentData);
        void LoadAdditionalData(IEnumerable<KeyValuePairData> additionalDatas);
        void AttachToActor(IEntityGraphic graphic);
    }
}
