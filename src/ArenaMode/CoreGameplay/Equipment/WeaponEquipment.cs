/*
 * Weapon equipment that takes its attach bone name from the additional data. When attached, it
 * loads its model by graphic code and instantiates it under the graphic holder. At the last
 * late-update timing of the frame, it reparents the model onto that bone of the actor's model with
 * zero local offset.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class WeaponEquipment : ArenaEquipment
    {
        private const string ATTACH_BONE_KEY = "attach_bone";
        private string boneToAttach;

        private GameObject equipmentGraphic;
        private Transform targetAttachBone;
        public override async void AttachToActor(IEntityGraphic graphic)
        {
            GameObject loadedPrefab = await ResourceLoader.LoadEquipmentModel(EquipmentData.GraphicCode);
            // If no prefab loads, the attach ends with nothing spawned and no bone looked up.
            if(loadedPrefab == null) return;
            
            equipmentGraphic = Instantiate(loadedPrefab, graphicHolder);
            targetAttachBone = graphic.FindModelBone(boneToAttach);

            // The reparenting waits until the final player-loop timing of the frame.
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
            equipmentGraphic.transform.SetParent(targetAttachBone);
            equipmentGraphic.transform.SetLocalPositionAndRotation(Vector3.zero,Quaternion.identity);
        }
        public override void LoadAdditionalData(IEnumerable<KeyValuePairData> additionalDatas)
        {
            // The first entry with the key wins; if there is none, boneToAttach keeps its earlier
            // value, which starts as null.
            foreach(KeyValuePairData data in additionalDatas)
            {
                if(data.key.Equals(ATTACH_BONE_KEY)) 
                {
                    boneToAttach = data.value;
                    break;
                }
            }
        }
    }
}
