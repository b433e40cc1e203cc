/*
 * Contract for a castable spell that has an owning character and is refreshed through IUpdatable.
 * State is a plain int, so it can hold BaseSpellState, NormalAttackSpellState or
 * RangeAttackSpellState values after a cast, and onChangeState reports it. Execute takes a
 * direction and an optional target, and Interrupt with its two events covers how a cast ends.
 */
using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode
{
    public delegate void SpellStateEvent(int spellState);

    public interface IArenaSpell : IUpdatable
    {
        event SpellStateEvent onChangeState;
        event Action onSpellInterrupted;
        event Action onSpellFinished;
        bool IsActive { get; }
        IArenaCharacter SpellOwner { get; }
        IArenaSpellData SpellData { get; }
        int CurrentState { get; }
        int CurrentCoolDown { get; }
        int CurrentChannelTime { get; }
        void SetActive(bool value);
        /// <summary>
        /// SetState and ChangeState are separate calls that take the same int state.
        /// </summary>
        void SetState(int state);
        void SetCooldown(int cooldown);
        bool CanCast();
        bool CanCancel();
        int GetCooldown();
        void LoadSpellData(IArenaSpellData spellData);
        void LoadAdditionalData(IEnumerable<KeyValuePairData> additionalData);
        /// <summary>
        /// The target defaults to null, so a call can pass only a direction.
        /// </summary>
        void Execute(Vector3 selectedDirection, IArenaEntity selectedTarget = null);
        void ChangeState(int nextState);
        void SetSpellOwner(IArenaCharacter character);
        void Interrupt();
        bool ValidateTarget(IArenaEntity entity);
        ISpellIndicator GetIndicator();
    }
}
