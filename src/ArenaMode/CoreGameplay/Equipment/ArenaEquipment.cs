/*
 * Base equipment component. LoadData stores the data and then passes its key-value entries to
 * LoadAdditionalData, which subclasses override. AttachToActor and LoadAdditionalData do nothing
 * here, and GetContainer returns this component's own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaEquipment : MonoBehaviour, IEquipment
    {
        public IEquipmentData EquipmentData { get; protected set; }

        protected GameObject graphicModel;

        [SerializeField] protected Transform graphicHolder;

        public Transform GraphicHolder { get => graphicHolder;}

        public virtual void AttachToActor(IEntityGraphic graphic) {}
        public virtual void LoadData(IEquipmentData equipmentData) 
        {
            EquipmentData = equipmentData;
            // EquipmentData is already set at this point, so overrides can read it.
            LoadAdditionalData(equipmentData.AdditionalDatas);
        }
        public virtual void LoadAdditionalData(IEnumerable<KeyValuePairData> additionalDatas) {}
        public virtual GameObject GetContainer()
        {
            return gameObject;
        }
    }
}
