/*
 * A networked timed status effect on an arena entity. The server activates it, advances its
 * duration and tick timers during Refresh, and runs every effect instance at each BuffMoment (add,
 * refresh, tick, stack, reset, end). Lifecycle changes are mirrored to observing clients through
 * RPCs, and onBuffActive, onBuffStack and onBuffEnd fire on both sides. LoadBuffData must run
 * before Active, AddStack, ResetDuration or Refresh, since they all read BuffData. A client that
 * starts without BuffData asks the server for a snapshot, and the server replies once its data,
 * source and target are set.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using FishNet.Serializing;
using FishNet.Serializing.Generated;
using UnityEngine;

namespace ArenaMode.CoreGameplay {
    public class ArenaBuff : NetworkBehaviour, IArenaBuff, IUpdatable {
        #region Events

        public event BuffAction onBuffEnd;
        public event BuffAction onBuffActive;
        public event BuffAction onBuffStack;

        #endregion

        [SerializeField]
        protected ArenaEntity source;
        [SerializeField]
        protected ArenaEntity target;
        public IArenaEntity Source => source;
        public IArenaEntity Target => target;

        public IArenaBuffData BuffData { get; protected set; }

        protected readonly List<IArenaBuffEffect> buffEffects = new List<IArenaBuffEffect>();
        public IEnumerable<IArenaBuffEffect> BuffEffects => buffEffects;

        /// <summary>
        /// Time elapsed since activation, stack or reset, counted in delta*1000 units (milliseconds
        /// when delta is seconds) and capped at InitDuration. As a FishNet SyncVar, it is
        /// replicated from the server, so clients see progress without an RPC.
        /// </summary>
        [SyncVar]
        public int currentDuration;
        /// <summary>
        /// Total length copied from BuffData.Duration on Active or ResetBuff; -1 means the buff
        /// never expires on its own.
        /// </summary>
        public int InitDuration { get; protected set; }
        public int CurrentDuration {
            get => currentDuration;
            protected set => currentDuration = value;
        }

        /// <summary>
        /// Time accumulated toward the next OnTick; it goes back to 0 each time it reaches
        /// BuffData.Tick.
        /// </summary>
        public int CurrentTickTime { get; protected set; }
        [field: SerializeField]
        public int StackCount { get; protected set; }

        public bool IsEnd { get; protected set; }
        public bool IsActivated { get; protected set; }
        public object AdditionalTakeBuffData { get; protected set; }

        public override void OnStartClient() {
            base.OnStartClient();
            if (BuffData != null) {
                return;
            }

            // The requesting connection is passed along so the server can answer this client alone
            // with TargetRpcSyncData.
            ServerRpcRequestSync(base.LocalConnection);
        }

        [ServerRpc(RequireOwnership = false)]
        private void ServerRpcRequestSync(NetworkConnection connection) {
            ServerSyncData(connection);
        }

        /// <summary>
        /// async void that polls every frame until the server has BuffData, Source and Target,
        /// because CreateSyncData dereferences BuffData; if they are never set, no reply is sent.
        /// </summary>
        protected virtual async void ServerSyncData(NetworkConnection connection) {
            if (BuffData == null) {
                await UniTask.WaitUntil(predicate: () => BuffData != null);
            }

            if (Source == null || Target == null) {
                await UniTask.WaitUntil(predicate: () => Source != null && Target != null);
            }

            TargetRpcSyncData(connection, CreateSyncData());
        }

        [TargetRpc]
        private void TargetRpcSyncData(NetworkConnection connection, DefaultBuffSyncData data) {
            BuffData = AContentProvider.Instance.GetBuffData(data.buffID);
            source = data.source;
            target = data.target;
            InitDuration = data.initDuration;
            StackCount = data.stackCount;
            IsEnd = data.isEnd;
            IsActivated = data.isActivated;
            this.name = BuffData.Name;
        }

        protected DefaultBuffSyncData CreateSyncData() {
            return new DefaultBuffSyncData {
                buffID = BuffData.ID,
                source = source,
                target = target,
                initDuration = InitDuration,
                stackCount = StackCount,
                isEnd = IsEnd,
                isActivated = IsActivated,
            };
        }

        /// <summary>
        /// Each call appends newly created effects to buffEffects without clearing it.
        /// </summary>
        public virtual void LoadBuffData(IArenaBuffData buffData) {
            this.BuffData = buffData;
            this.name = buffData.Name;
            InitializeBuffEffects(buffData);
            LoadAdditionalData(buffData.AdditionalData);
        }

        private void InitializeBuffEffects(IArenaBuffData buffData) {
            if (buffData.EffectCreator == null) {
                return;
            }

            // Effects are created one per non-null creator, in order, and DoTrigger later runs
            // them in that same order.
            foreach (var effectCreator in buffData.EffectCreator) {
                if (effectCreator == null) {
                    continue;
                }

                this.buffEffects.Add(effectCreator.CreateEffect());
            }
        }

        public virtual void LoadAdditionalData(IEnumerable<KeyValuePairData> additionalDatas) { }

        public virtual void Refresh(float delta) {
            ServerRefresh(delta);
        }
        /// <summary>
        /// Only the server advances timers; clients get currentDuration through the SyncVar and
        /// learn of the end through ClientRpcEnd.
        /// </summary>
        protected virtual void ServerRefresh(float delta) {
            if (!IsServer) {
                return;
            }

            if (IsEnd || !IsActivated) {
                return;
            }

            // Duration is handled before the tick. If the buff ends this frame, RefreshTick and
            // the OnRefresh trigger still run once, because IsEnd is not checked again.
            RefreshDuration(delta);
            RefreshTick(delta);

            Trigger(BuffMoment.OnRefresh);
        }

        private void RefreshDuration(float delta) {
            if (InitDuration == -1) {
                return;
            }

            // Example: CurrentDuration 4900, delta 0.15, InitDuration 5000 gives 5050, which the
            // Min clamps to 5000; that equals InitDuration, so End runs. The clamp is what lets
            // the equality check hit.
            CurrentDuration = (int)Mathf.Min(CurrentDuration + delta * 1000f, InitDuration);
            if (CurrentDuration == InitDuration) {
                this.End();
            }
        }

        private void RefreshTick(float delta) {
            if (BuffData.Tick == 0) {
                return;
            }

            // Example: Tick 1000, CurrentTickTime 950, delta 0.1 gives 1050, clamped to 1000, so
            // the timer resets to 0 and OnTick fires. The extra 50 is dropped, so there is at most
            // one tick per Refresh.
            CurrentTickTime = (int)Mathf.Min(CurrentTickTime + delta * 1000f, BuffData.Tick);
            if (CurrentTickTime == BuffData.Tick) {
                this.CurrentTickTime = 0;
                Trigger(BuffMoment.OnTick);
            }
        }

        public virtual void FixedRefresh(float fixedDelta) {
        }

        public virtual void LateRefresh(float lateDelta) {
        }

        public virtual void AddStack(object additionalTakeBuffData = null) {
            // At the cap with limited stacks, nothing happens at all: the duration is not
            // refreshed and no event fires.
            if (StackCount == BuffData.MaxStackCount && !BuffData.UnlimitedStackCount) {
                return;
            }

            // Every accepted stack restarts the duration, unless BuffData.Duration is -1.
            ResetDuration();
            this.AdditionalTakeBuffData = additionalTakeBuffData;
            StackCount = BuffData.UnlimitedStackCount ? StackCount + 1 : Mathf.Min(StackCount + 1, BuffData.MaxStackCount);
            Trigger(BuffMoment.OnStack);
            onBuffStack?.Invoke(this);

            // Clients only copy the new count and raise onBuffStack; effect triggers run only
            // where AddStack itself was called.
            if (IsServer) {
                ClientRpcAddStack(StackCount);
            }
        }

        [ObserversRpc]
        private void ClientRpcAddStack(int stackCount) {
            this.StackCount = stackCount;
            onBuffStack?.Invoke(this);
        }

        /// <summary>
        /// Ending sets IsEnd, which stops ServerRefresh, but it does not despawn the object; Remove
        /// does that.
        /// </summary>
        public virtual void End() {
            this.IsEnd = true;
            onBuffEnd?.Invoke(this);
            Trigger(BuffMoment.OnEnd);

            if (IsServer) {
                ClientRpcEnd();
            }
        }

        [ObserversRpc]
        private void ClientRpcEnd() {
            this.IsEnd = true;
            onBuffEnd?.Invoke(this);
        }

        public virtual void ResetDuration() {
            // This checks BuffData.Duration, not InitDuration, so it follows the data even if
            // InitDuration differs.
            if (BuffData.Duration == -1) {
                return;
            }

            this.CurrentDuration = 0;
        }

        public virtual void SetSource(IArenaEntity source) {
            // The `as` cast stores null when the given entity is not an ArenaEntity, and that null
            // is also sent to clients.
            this.source = source as ArenaEntity;
            if (IsServer) {
                ClientRpcSetSource(this.source);
            }
        }

        [ObserversRpc]
        private void ClientRpcSetSource(ArenaEntity source) {
            this.source = source;
        }

        public virtual void SetTarget(IArenaEntity target) {
            this.target = target as ArenaEntity;
            if (IsServer) {
                ClientRpcSetTarget(this.target);
            }
        }
        [ObserversRpc]
        private void ClientRpcSetTarget(ArenaEntity target) {
            this.target = target;
        }

        public virtual void Trigger(BuffMoment buffMoment) {
            DoTrigger(buffMoment);
        }

        protected virtual void DoTrigger(BuffMoment buffMoment) {
            if (BuffEffects == null) {
                return;
            }

            foreach (var effect in BuffEffects) {
                if (effect == null) {
                    continue;
                }

                effect.OnTrigger(buffMoment, this);
            }
        }

        /// <summary>
        /// Unlike Active, this leaves CurrentTickTime as it is, raises no onBuffActive, sends no
        /// RPC, and triggers BuffMoment.Reset instead of OnAdd.
        /// </summary>
        public virtual void ResetBuff(object additionalTakeBuffData = null) {
            this.AdditionalTakeBuffData = additionalTakeBuffData;
            this.IsActivated = true;
            this.IsEnd = false;
            this.InitDuration = this.BuffData.Duration;
            this.CurrentDuration = 0;
            this.StackCount = 1;
            Trigger(BuffMoment.Reset);
        }

        public virtual void Active(object additionalTakeBuffData = null) {
            this.AdditionalTakeBuffData = additionalTakeBuffData;
            this.IsActivated = true;
            this.IsEnd = false;
            this.InitDuration = BuffData.Duration;
            this.CurrentDuration = 0;
            this.CurrentTickTime = 0;
            this.StackCount = 1;
            Trigger(BuffMoment.OnAdd);
            onBuffActive?.Invoke(this);

            if (IsServer) {
                // Only InitDuration is sent; clients take the elapsed time from the
                // currentDuration SyncVar.
                ClientRpcActive(InitDuration);
            }
        }

        [ObserversRpc]
        private void ClientRpcActive(int initDuration) {
            this.IsActivated = true;
            this.IsEnd = false;
            this.InitDuration = initDuration;
            onBuffActive?.Invoke(this);
        }

        public virtual void Remove() {
            RunProfiler.StartSample(14);
            // Despawn removes the networked object on the server and on all clients.
            Despawn();
            RunProfiler.EndSample();
        }
    }
}
