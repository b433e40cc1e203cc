/*
 * Character that carries an equipped weapon; InitializeHero takes the weapon data on top of the
 * character data and skin id. It adds move and attack state setters and facing toward a direction
 * or an entity for a float time.
 */
using UnityEngine;

namespace ArenaMode
{
    public interface IArenaHero : IArenaCharacter
    {
        IEquipment EquippedWeapon { get; }
        IEquipmentData EquippedWeaponData { get; }
        void InitializeHero(IEquipmentData equippedWeaponData, IArenaCharacterData characterData, int skinId);
        void SetMoving(Vector3 direction);
        void SetStopMoving();
        void SetAttacking(Vector3 direction);
        void SetStopAttacking();
        void StopFacingDirection();
        void FaceToDirectionForAWhile(Vector3 direction, float time);
        void FaceToEntityForAWhile(IArenaEntity entity, float time);
    }
}
