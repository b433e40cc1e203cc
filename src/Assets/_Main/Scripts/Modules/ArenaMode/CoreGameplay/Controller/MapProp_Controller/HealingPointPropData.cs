/*
 * Editor-created config asset for a healing map prop. It holds the cooldown, the percent of HP
 * restored and the VFX ID shown on trigger, and exposes them read-only to code.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "HealingPointPropData", menuName = "Arena/CoreGameplay/Config/MapProp/HealingPointPropData", order = 2)]
    public class HealingPointPropData : BaseMapPropData
    {
        [SerializeField, Space] private float cooldownTime;
        [SerializeField] private float hpHealingPercent;
        [SerializeField] private string healingTriggerVfxId;

        public float CooldownTime => cooldownTime;
        public float HpHealingPercent => hpHealingPercent;
        public string HealingTriggerVfxId => healingTriggerVfxId;
    }
}
