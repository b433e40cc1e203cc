/*
 * Abstract networked holder of on/off character statuses: subclasses are set up through
 * Initialize, apply or remove status modifiers, and answer whether a status is on, either directly
 * or as an awaitable Task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FishNet.Object;

namespace ArenaMode
{
    public abstract class ACharacterStatusController : NetworkBehaviour, ICharacterStatuses
    {
        public event Action onStatusesChanged;

        /// <summary>
        /// Subclasses call this after statuses change; it does nothing when nobody has subscribed.
        /// </summary>
        protected void RaiseStatusChangedEvent()
        {
            onStatusesChanged?.Invoke();
        }

        public abstract void AddStatusModifier(CharacterStatusModifier modifier);

        public abstract void AddStatusModifiers(IEnumerable<CharacterStatusModifier> modifiers);

        public abstract bool GetStatusValue(CharacterStatusType status);

        public abstract Task<bool> GetStatusValueAsync(CharacterStatusType status);

        public abstract void Initialize();

        public abstract void RemoveStatusModifier(CharacterStatusModifier modifier);

        public abstract void RemoveStatusModifiers(IEnumerable<CharacterStatusModifier> modifiers);
    }
}
