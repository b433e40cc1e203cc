/*
 * Central store of combat constants: timing values, default controller and handler names, layer
 * names, animation names, stat bounds and three shared status modifiers. Everything is static, so
 * callers read these through the class without creating it.
 */
using UnityEngine;

namespace ArenaMode
{
    public class Const
    {
        public const float WAIT_FOR_PLAYER_CONNECT_TIME = 10;
        /// <summary>
        /// Lookups by string fail only at runtime, so these must exactly match the names they are
        /// compared with.
        /// </summary>
        public const string RUN_DIRECTION_X = "move_x";
        public const string RUN_DIRECTION_Y = "move_y";

        public const string DEFAULT_CHARACTER_CONTROLLER_NAME = "DefaultCharacter";
        public const string DEFAULT_EQUIPMENT_CONTROLLER_NAME = "DefaultEquipment";
        public const string DEFAULT_PROJECTILE_CONTROLLER_NAME = "DefaultProjectile";
        public const string DEFAULT_BUFF_CONTROLLER_NAME = "DefaultBuff";
        public const string DEFAULT_PROP_CONTROLLER_NAME = "DefaultProp";
        public const string DEFAULT_VFX_HANDLER_NAME = "DefaultVfxHandler";
        public const string DEFAULT_SFX_HANDLER_NAME = "DefaultSfxHandler";

        public const float ATTACK_SOFT_LOCK_ROTATION_TIME = 3;
        public const float BUSH_ACTION_REVEAL_TIME = 1;

        /// <summary>
        /// Vector2 cannot be const, so this is a static field; both axes are 60.
        /// </summary>
        public static Vector2 ARENA_SOLE_PVP_MAP_SIZE = new Vector2(60, 60);

        /// <summary>
        /// Shared presets that switch a status on with value true; being a struct, each use copies
        /// the preset rather than sharing it.
        /// </summary>
        public static CharacterStatusModifier LOCK_MOVEMENT_STATUS = new CharacterStatusModifier(CharacterStatusType.LockMovement,
                                                                                                 true);

        public static CharacterStatusModifier LOCK_ROTATION_STATUS = new CharacterStatusModifier(CharacterStatusType.LockRotation,
                                                                                                 true);

        public static CharacterStatusModifier STUN_STATUS = new CharacterStatusModifier(CharacterStatusType.Stun, true);

        #region Layers
        /// <summary>
        /// Layer names must match the project's layer settings exactly, including the space in
        /// Collider Detector.
        /// </summary>
        public const string DEFAULT_CHARACTER_LAYER = "Character";
        public const string DEFAULT_LAYER = "Default";
        public const string HARD_BLOCK_LAYER = "HardBlock";
        public const string SOFT_BLOCK_LAYER = "SoftBlock";
        public const string COLLISION_DETECTOR_LAYER = "Collider Detector";
        #endregion

        #region CHARACTER

        /// <summary>
        /// Nested so callers write Const.CharacterAnimationConst to reach these animation names.
        /// </summary>
        public class CharacterAnimationConst
        {
            public const string RUN_ANIMATION_NAME = "running";
            public const string RUN_ANIMATION_SPEED_NAME = "running_speed";
            public const string STUN_ANIMATION_NAME = "stun";
            public const string DIE_ANIMATION_NAME = "die";
        }

        public const float TAKE_DAMAGE_HISTORY_TIME = 3f;

        /// <summary>
        /// Each stat has a MIN and MAX pair, for example evade and crit rate span 0 to 0.8, and
        /// hero cooldown rate spans 1 to 2.
        /// </summary>
        public class CharacterStatConst
        {
            public const float HP_MAX = 99999;
            public const float HP_MIN = 0;

            public const float ATK_MAX = 99999;
            public const float ATK_MIN = 0;

            public const float DEF_MAX = 99999;
            public const float DEF_MIN = 0;

            public const float EVADE_RATE_MAX = 0.8f;
            public const float EVADE_RATE_MIN = 0;

            public const float CRIT_RATE_MAX = 0.8f;
            public const float CRIT_RATE_MIN = 0;

            /// <summary>
            /// Move speed has a floor of 0.5 and attack speed one of 0.1, unlike most stats here
            /// whose minimum is 0.
            /// </summary>
            public const float MOVE_SPEED_MAX = 5;
            public const float MOVE_SPEED_MIN = 0.5f;

            public const float ATTACK_SPEED_MAX = 3;
            public const float ATTACK_SPEED_MIN = 0.1f;

            public const float HP_GEN_MAX = 1000;
            public const float HP_GEN_MIN = 0;

            public const float PERCENT_HP_GEN_MAX = 9999;
            public const float PERCENT_HP_GEN_MIN = 0;

            public const float LIFE_STEAL_MAX = 3;
            public const float LIFE_STEAL_MIN = 0;

            public const float RELOAD_SPEED_MAX = 2;
            public const float RELOAD_SPEED_MIN = 0.1f;

            public const float HERO_CD_RATE_MAX = 2;
            public const float HERO_CD_RATE_MIN = 1;

            /// <summary>
            /// Crit damage and healing modify share the same 1.5 to 4 range, so neither minimum is
            /// zero.
            /// </summary>
            public const float CRIT_DAMAGE_RATE_MAX = 4;
            public const float CRIT_DAMAGE_RATE_MIN = 1.5f;

            public const float HEALING_MODIFY_MAX = 4;
            public const float HEALING_MODIFY_MIN = 1.5f;

            public const float TURN_SPEED_MAX = 30;
            public const float TURN_SPEED_MIN = 0;
        }
        #endregion
    }
}
