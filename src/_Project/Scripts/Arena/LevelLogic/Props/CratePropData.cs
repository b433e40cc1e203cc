/*
 * Extends the base prop config with a maximum HP value and a destroy VFX id string.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "CratePropData", menuName = "Arena/CoreGameplay/Config/MapProp/CratePropData", order = 1)]
    public class CratePropData : BaseMapPropData
    {
        [SerializeField, Space] private float maxHP;
        [SerializeField] private string destroyVfxId;

        public float MaxHP => maxHP;
        public string DestroyVfxId => destroyVfxId;
    }
}
