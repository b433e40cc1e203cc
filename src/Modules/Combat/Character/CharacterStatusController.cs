/*
 * Keeps one CharacterStatus for each status enum value, feeds modifier values into it, and mirrors
 * the table from the server to observers. A status changed event is raised after every change.
 * Initialize must run before any modifier is applied, because modifiers for statuses missing from
 * the table are dropped.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FishNet.Object;

namespace ArenaMode
{
    public class CharacterStatusController : ACharacterStatusController
    {
        private readonly Dictionary<CharacterStatusType, CharacterStatus> statuses = new Dictionary<CharacterStatusType, CharacterStatus>();

        public override void Initialize()
        {
            statuses.Clear();
            foreach (CharacterStatusType type in System.Enum.GetValues(typeof(CharacterStatusType)))
            {
                var status = new CharacterStatus();
                // The default depends on enum order. Values from CanBeStun upward start true with
                // And logic, and earlier values start false with Or logic, so a new enum value
                // placed on the wrong side gets the other default.
                var allowedByDefault = type >= CharacterStatusType.CanBeStun;
                status.SetBaseValue(allowedByDefault, allowedByDefault ? CharacterStatusLogic.And : CharacterStatusLogic.Or);
                statuses[type] = status;
            }
            SyncStatuses();
            RaiseStatusChangedEvent();
        }

        public override bool GetStatusValue(CharacterStatusType status)
        {
            // A status that is missing from the table reads as false.
            return statuses.TryGetValue(status, out var value) && value.GetValue();
        }

        public override Task<bool> GetStatusValueAsync(CharacterStatusType status)
        {
            // Completes at once, because the value is read locally.
            return Task.FromResult(GetStatusValue(status));
        }

        public override void AddStatusModifier(CharacterStatusModifier modifier)
        {
            DoApplyModifier(modifier, true);
            RaiseStatusChangedEvent();
        }

        public override void RemoveStatusModifier(CharacterStatusModifier modifier)
        {
            DoApplyModifier(modifier, false);
            RaiseStatusChangedEvent();
        }

        public override void AddStatusModifiers(IEnumerable<CharacterStatusModifier> modifiers)
        {
            foreach (var modifier in modifiers)
            {
                DoApplyModifier(modifier, true);
            }
            RaiseStatusChangedEvent();
        }

        public override void RemoveStatusModifiers(IEnumerable<CharacterStatusModifier> modifiers)
        {
            foreach (var modifier in modifiers)
            {
                DoApplyModifier(modifier, false);
            }
            RaiseStatusChangedEvent();
        }

        private void DoApplyModifier(CharacterStatusModifier modifier, bool add)
        {
            if (!statuses.TryGetValue(modifier.statusType, out var status))
            {
                return;
            }

            if (add)
            {
                status.AddModifier(modifier.value);
            }
            else
            {
                status.RemoveModifier(modifier.value);
            }
            // On the server, every single modifier change sends the whole table.
            SyncStatuses();
        }

        private void SyncStatuses()
        {
            if (IsServer)
            {
                ObserversRpcSyncStatuses(statuses);
            }
        }

        [ObserversRpc(BufferLast = true)]
        private void ObserversRpcSyncStatuses(Dictionary<CharacterStatusType, CharacterStatus> syncStatuses)
        {
            // The server skips its own broadcast, since its table is the source, and clients
            // overwrite entries by key.
            if (IsServer)
            {
                return;
            }

            foreach (var status in syncStatuses)
            {
                statuses[status.Key] = status.Value;
            }
            RaiseStatusChangedEvent();
        }
    }
}
