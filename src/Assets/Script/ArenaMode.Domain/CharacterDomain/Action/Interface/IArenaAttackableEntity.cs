/*
 * Contract for anything that can be hit, healed and killed. It has death, damage and heal events,
 * checks on whether damage, healing or death are allowed, and calls to apply damage, heal or
 * death. It also has hooks that adjust incoming damage and healing, roll an evade, and report HP
 * and attack damage. EntityDieAction passes the suspect and the victim.
 */
using System.Threading.Tasks;

namespace ArenaMode
{
    public delegate void EntityDieAction(IArenaEntity suspect, IArenaEntity victim);
    public delegate void ArenaEntityTakeDamageAction(IArenaAttackableEntity entity, float amount);

    public interface IArenaAttackableEntity
    {
        event EntityDieAction onUnitDie;
        event ArenaEntityTakeDamageAction onUnitTakeDamage;
        event ArenaEntityTakeDamageAction onUnitTakeHeal;
        bool IsDead();
        Task<bool> IsDeadAsync();
        bool CanTakeDamage();
        bool CanTakeHeal();
        bool CanDie();
        void TakeDamage(IArenaEntity from, float damage, bool shouldReveal = true);
        void TakeHeal(IArenaEntity from, float heal);
        void Die(IArenaEntity suspect);
        float ReduceDamage(float inputDamage);
        float AmplifyHeal(float inputHeal);
        float GetMaxHp();
        float GetCurrentHp();
        bool EvadeHit();
        float GetAttackDamage();
    }
}
