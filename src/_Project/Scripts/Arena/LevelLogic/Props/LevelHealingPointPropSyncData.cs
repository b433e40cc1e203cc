/*
 * Prop sync snapshot extended with a flag saying whether healing is ready.
 */
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class LevelHealingPointPropSyncData : BaseDynamicPropSyncData
    {
        public bool isHealingReady;
    }
}
