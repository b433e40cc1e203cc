/*
 * Defines the settings that every spell asset shares and exposes them read-only through
 * IArenaSpellData; the skill and attack asset types alongside it derive from it and add their own
 * fields. The fields are grouped by use: display text and icon path, cast range and target filter,
 * and controller, virtual-controller and indicator references. Further groups cover cooldown and
 * cast or channel timing, damage, movement and rotation permissions, animation names, and free
 * key-value data. All are private serialized fields set in the inspector, and the getters only
 * pass them through.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    /// <summary>
    /// Order 10 is lower than the attack entries (11 and 12) and the skill entries (101 and up), so
    /// this entry sorts ahead of them in the Create menu.
    /// </summary>
    [CreateAssetMenu(fileName = "ScriptableBaseSpellData", menuName = "Arena/CoreGameplay/Config/Spell/_ScriptableBaseSpellData", order = 10)]
    public class ScriptableBaseSpellData : ScriptableObject, IArenaSpellData
    {
        [SerializeField] private string spellName;
        [SerializeField] private string description;
        [SerializeField] private string iconPath;

        [SerializeField]
        private float castRange;

        [SerializeField]
        private ArenaTargetFilter targetFilter;
        
        [Space]
        [SerializeField]
        private bool ableToCancelWhileExecuting;

        [Space]
        [SerializeField]
        private string spellControllerName;

        [SerializeField]
        private string virtualControllerPath;
        
        [SerializeField]
        private string indicatorId;
        
        [Space]
        [SerializeField]
        private int cooldown;

        [Space]
        [SerializeField]
        private int castDuration;

        [SerializeField]
        private int castTriggerFrame;
        
        [SerializeField]
        private int channelDuration;

        [SerializeField]
        private int requireChannelDuration;

        [Space]
        [SerializeField]
        private float flatDamage;

        [SerializeField]
        private float damageScale;

        [Space]
        [SerializeField]
        private bool canMoveOnCasting;

        [SerializeField]
        private bool canRotateOnCasting;

        [SerializeField]
        private bool canMoveOnChannelling;

        [SerializeField]
        private bool canRotateOnChanneling;

        [Space]
        [SerializeField]
        private string castAnimation;

        [SerializeField]
        private string finishCastAnimation;
        [SerializeField]
        private string channelAnimation;

        [SerializeField]
        private string finishChannelAnimation;
        
        [Space]
        [SerializeField]
        private KeyValuePairData[] additionalData;

        /// <summary>
        /// ID is the asset's name, not spellName, so renaming the asset in the project changes the
        /// ID, while Name can be edited freely without affecting it.
        /// </summary>
        public string ID => name;

        public string Name => spellName;

        public string Description => description;

        public string IconPath => iconPath;

        public float CastRange => castRange;

        public ArenaTargetFilter TargetFilter => targetFilter;

        public int Cooldown => cooldown;

        public int CastDuration => castDuration;

        public int CastTriggerFrame => castTriggerFrame;

        public int ChannelDuration => channelDuration;

        public int RequireChannelDuration => requireChannelDuration;

        public bool CanMoveOnCasting => canMoveOnCasting;

        public bool CanRotateOnCasting => canRotateOnCasting;

        public bool CanMoveOnChannelling => canMoveOnChannelling;

        public bool CanRotateOnChanneling => canRotateOnChanneling;

        /// <summary>
        /// Handed out as IEnumerable, so callers can iterate it without indexing or replacing
        /// elements unless they cast it back; the underlying array is not copied.
        /// </summary>
        public IEnumerable<KeyValuePairData> AdditionalData => additionalData;

        public string SpellControllerName => spellControllerName;

        public string IndicatorId => indicatorId;

        public string VirtualControllerPath => virtualControllerPath;

        public string CastAnimation => castAnimation;

        public string FinishCastAnimation => finishCastAnimation;

        public string ChannelAnimation => channelAnimation;

        public string FinishChannelAnimation => finishChannelAnimation;

        public float FlatDamage => flatDamage;

        public float DamageScale => damageScale;

        public bool AbleToCancelWhileExecuting => ableToCancelWhileExecuting;
    }
}
