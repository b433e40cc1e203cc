/*
 * Inspector-edited config asset for a map prop, exposing its name, tag, walkability, bullet
 * blocking and layer as read-only properties.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "BaseMapPropData", menuName = "Arena/CoreGameplay/Config/MapProp/BaseMapPropData", order = 0)]
    public class BaseMapPropData : ScriptableEntityData, IMapPropData
    {
        [SerializeField] private string propName;
        [SerializeField] private EntityTag tag;
        [SerializeField] private bool walkable;
        [SerializeField] private bool preventBulletGoThrough;
        [SerializeField] private SingleUnityLayer objectLayer;

        public string Name => propName;
        public EntityTag Tag => tag;
        public bool Walkable => walkable;
        public bool PreventBulletGoThrough => preventBulletGoThrough;
        public SingleUnityLayer ObjectLayer => objectLayer;
    }
}
