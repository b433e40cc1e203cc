/*
 * Contract for entities that attack and cast spells. It tracks the spell now being cast and a
 * normal attack spell, and addresses other spells by slot index.
 */
using System;
using FishNet.Connection;
using Object = UnityEngine.Object;
namespace ArenaMode
{
    public interface IArenaCombatEntity
    {
        IArenaSpell CastingSpell { get; }
        IArenaSpell GetNormalAttackSpell();
        IArenaSpell GetSpellByIndex(int index);
        bool CanAttack();
        bool CanCastSpell(IArenaSpell spell);
        void SetNormalAttackSpell(IArenaSpell spell);
        void SetCastingSpell(IArenaSpell spell);
        void Attack(UnityEngine.Vector3 direction, bool useAutoTarget);
        /// <summary>
        /// The spellIndex is the same int slot used by AddSpell and GetSpellByIndex; the direction
        /// and auto-target flag are passed alongside it.
        /// </summary>
        void CastSpell(int spellIndex, UnityEngine.Vector3 selectDirection, bool useAutoTarget);
        void AddSpell(int slot, IArenaSpell spell);
    }
}
