/*
 * Contract for a full arena character built from the unit, entity, graphic, update, attackable,
 * combat and buff contracts. It adds skin, attack type, character type and class, the stats,
 * statuses and attributes objects, and the character data it was built from. Setup runs through
 * InitializeCharacter, LoadCharacterData, LoadAdditionalData and SetBaseStats. The remaining
 * members are movement helpers, stat and status modifiers and sight ranges.
 */
using UnityEngine;

namespace ArenaMode
{
    /// <summary>
    /// IArenaGameUnit already extends IArenaEntity, which extends IEntityGraphic and IUpdatable, so
    /// listing those bases again adds no members.
    /// </summary>
    public interface IArenaCharacter : IArenaGameUnit, IArenaEntity, IEntityGraphic, IUpdatable, IArenaAttackableEntity, IArenaCombatEntity, IBuffableEntity
    {
        int SelectedSkinId { get; }
        AttackType AttackType { get; }
        CharacterType CharacterType { get; }
        CharacterClass CharacterClass { get; }
        ICharacterStats Stats { get; }
        ICharacterStatuses Statuses { get; }
        ICharacterAttributes Attributes { get; }
        IArenaCharacterData CharacterData { get; }
        void SetAttackType(AttackType attackType);
        void SetCharacterType(CharacterType characterType);
        void SetCharacterClass(CharacterClass characterClass);
        /// <summary>
        /// The skinId is an int like SelectedSkinId and like the skinId parameter of
        /// IEntityGraphic.LoadGraphic.
        /// </summary>
        void InitializeCharacter(IArenaCharacterData characterData, int skinId);
        void LoadCharacterData(IArenaCharacterData characterData);
        void LoadAdditionalData(System.Collections.Generic.IEnumerable<KeyValuePairData> additionalData);
        /// <summary>
        /// Takes the same ICharacterBaseStatData type that IArenaCharacterData.BaseStats exposes
        /// and ICharacterStats.Initialize accepts.
        /// </summary>
        void SetBaseStats(ICharacterBaseStatData baseStatData);
        /// <summary>
        /// This one-argument MoveDirection sits beside the inherited IArenaEntity overload that
        /// also takes speed, animation and force arguments, so callers must pick the overload they
        /// mean.
        /// </summary>
        void MoveDirection(Vector3 direction);
        void GoToPosition(Vector3 position);
        void Rotate(Quaternion rotation);
        /// <summary>
        /// These modifier methods share names and parameters with ICharacterStats and
        /// ICharacterStatuses, which the Stats and Statuses properties expose.
        /// </summary>
        void AddStatModifier(CharacterStatModifier modifier);
        void RemoveStatModifier(CharacterStatModifier modifier);
        void AddStatModifiers(System.Collections.Generic.IEnumerable<CharacterStatModifier> modifiers);
        void RemoveStatModifiers(System.Collections.Generic.IEnumerable<CharacterStatModifier> modifiers);
        void AddStatusModifier(CharacterStatusModifier modifier);
        void RemoveStatusModifier(CharacterStatusModifier modifier);
        void AddStatusModifiers(System.Collections.Generic.IEnumerable<CharacterStatusModifier> modifiers);
        void RemoveStatusModifiers(System.Collections.Generic.IEnumerable<CharacterStatusModifier> modifiers);
        /// <summary>
        /// Both ranges are floats, matching SightRange and BushSightRange on IArenaCharacterData
        /// and the float range of IEntityBushVision.SetUpBushVision.
        /// </summary>
        float GetSightRange();
        float GetBushSightRange();
    }
}
