/*
 * Networked arena character that combines stats, statuses, HP attributes, buffs and spells.
 * InitializeCharacter loads the character data (types, base stats, collider), starts loading the
 * skinned model asynchronously, and creates spells from content data. Attack and CastSpell check
 * control and lock statuses, interrupt any other casting spell and execute. Damage, healing,
 * death, HP and team are broadcast from the server through buffered observer RPCs, which clients
 * apply and the server ignores. Refresh and LateRefresh drive attributes, buffs and every spell
 * each tick.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ArenaMode.CoreGameplay
{
    public class ArenaCharacter : ArenaEntity, IArenaCharacter
    {
        [SerializeField] private ACharacterStatController statController;
        [SerializeField] private ACharacterStatusController statusController;
        [SerializeField] private GameObject headUI;

        public event EntityDieAction onUnitDie;
        public event ArenaEntityTakeDamageAction onUnitTakeDamage;
        public event ArenaEntityTakeDamageAction onUnitTakeHeal;

        protected readonly CharacterAttributes attributes = new CharacterAttributes();
        protected readonly SortedDictionary<int, IArenaSpell> spells = new SortedDictionary<int, IArenaSpell>();
        protected IArenaSpell normalAttackSpell;
        protected Task graphicLoading = Task.CompletedTask;
        private bool isDead;

        public int SelectedSkinId { get; protected set; }
        public AttackType AttackType { get; protected set; }
        public CharacterType CharacterType { get; protected set; }
        public CharacterClass CharacterClass { get; protected set; }
        public ArenaTeam Team { get; protected set; }
        public ICharacterStats Stats => statController;
        public ICharacterStatuses Statuses => statusController;
        public ICharacterAttributes Attributes => attributes;
        public IArenaCharacterData CharacterData { get; protected set; }
        public ICharacterBuffHandler BuffHandler { get; protected set; }
        public IArenaSpell CastingSpell { get; protected set; }

        public override void Awake()
        {
            base.Awake();
            // When the serialized references are empty, child components are used instead,
            // including those on inactive objects.
            if (statController == null) statController = GetComponentInChildren<ACharacterStatController>(true);
            if (statusController == null) statusController = GetComponentInChildren<ACharacterStatusController>(true);
            BuffHandler = new CharacterBuffHandler();
            // Statuses are built in Awake, before any data load, so status checks work from the
            // start, while stats wait for SetBaseStats.
            statusController.Initialize();
            // Changes to HP and to virtual HP go to the same handler, which sends both values
            // together.
            attributes.onCurrentHpChanged += OnCurrentHpChanged;
            attributes.onCurrentVirtualHpChanged += OnCurrentHpChanged;
        }

        #region Loading

        /// <summary>
        /// Order matters: data is loaded first because both the graphic load and spell creation
        /// read CharacterData.
        /// </summary>
        public virtual void InitializeCharacter(IArenaCharacterData characterData, int skinId)
        {
            SelectedSkinId = skinId;
            LoadCharacterData(characterData);
            InitializeGraphic();
            CreateSpells();
        }

        public virtual void LoadCharacterData(IArenaCharacterData characterData)
        {
            CharacterData = characterData;
            SetObjectTag(characterData.Tag);
            SetAttackType(characterData.AttackType);
            SetCharacterType(characterData.CharacterType);
            SetCharacterClass(characterData.CharacterClass);
            SetBaseStats(characterData.BaseStats);
            ApplyColliderData(characterData.ColliderSize);
            LoadAdditionalData(characterData.AdditionalData);
            // Bush vision is set up only on the server, using the bush sight range from the data
            // just loaded.
            if (IsServer && BushVisionHandler != null)
            {
                BushVisionHandler.SetUpBushVision(GetBushSightRange());
            }
        }

        public virtual void LoadAdditionalData(IEnumerable<KeyValuePairData> additionalData)
        {
        }

        public void SetBaseStats(ICharacterBaseStatData baseStatData)
        {
            // Stats are rebuilt from base data first, and attributes are then initialized from
            // those stats.
            Stats.Initialize(baseStatData);
            attributes.Initialize(Stats);
        }

        public void SetAttackType(AttackType attackType)
        {
            AttackType = attackType;
        }

        public void SetCharacterType(CharacterType characterType)
        {
            CharacterType = characterType;
        }

        public void SetCharacterClass(CharacterClass characterClass)
        {
            CharacterClass = characterClass;
        }

        protected void InitializeGraphic()
        {
            // The load task is stored in graphicLoading and not awaited here, so the call returns
            // before the model exists.
            graphicLoading = LoadGraphic(CharacterData.ModelCode, CharacterData.AnimatorCode, SelectedSkinId,
                CharacterData.GraphicPositionOffset, CharacterData.GraphicRotationOffset);
        }

        protected override async Task DoLoadGraphic(string modelPath, string animatorPath, int skinId, Vector3 graphicPositionOffset, Quaternion graphicRotationOffset)
        {
            // The model path gets the skin id padded to two digits, so skin 3 loads the path plus
            // "_03". A missing model returns early and keeps the current model.
            var modelPrefab = await ResourceLoader.LoadCharacterModel(modelPath + "_" + skinId.ToString("00"));
            if (modelPrefab == null)
            {
                return;
            }

            RuntimeAnimatorController animatorController = null;
            if (!string.IsNullOrEmpty(animatorPath))
            {
                animatorController = await ResourceLoader.LoadAnimator(animatorPath);
            }

            var newModel = Instantiate(modelPrefab, graphicHolder);
            newModel.transform.SetLocalPositionAndRotation(graphicPositionOffset, graphicRotationOffset);
            newModel.TryGetComponent(out UnityEngine.Animator modelAnimator);
            // An Animator is added only when a controller was loaded and the model has no
            // Animator.
            if (animatorController != null && modelAnimator == null)
            {
                modelAnimator = newModel.AddComponent<UnityEngine.Animator>();
            }

            Animator?.SetAnimator(modelAnimator, animatorController);
            InitGraphic(newModel);

            // The old model is destroyed only after the new one is placed, so the character is
            // never left without a model.
            if (Model != null)
            {
                Destroy(Model);
            }

            Model = newModel;
        }

        #endregion

        #region Spells

        /// <summary>
        /// Subclasses can override these getters to change which spells CreateSpells builds.
        /// </summary>
        protected virtual string GetNormalAttackSpellID()
        {
            return CharacterData.NormalAttackSpellID;
        }

        protected virtual IEnumerable<string> GetActiveSpellIDs()
        {
            return CharacterData.ActiveSpellIDs;
        }

        protected virtual void CreateSpells()
        {
            var spellCreator = ArenaServiceLocator.GetService<ISpellCreator>();
            var normalAttackId = GetNormalAttackSpellID();
            if (!string.IsNullOrEmpty(normalAttackId))
            {
                SetNormalAttackSpell(CreateSpell(spellCreator, normalAttackId));
            }

            // The slot advances even when a spell fails to load, so each spell keeps the index of
            // its id. For example, ids a, unknown, c fill slots 0 and 2 and leave slot 1 empty.
            var slot = 0;
            foreach (var spellId in GetActiveSpellIDs())
            {
                var spell = CreateSpell(spellCreator, spellId);
                if (spell != null)
                {
                    AddSpell(slot, spell);
                }
                slot++;
            }
        }

        /// <summary>
        /// Unknown spell ids return null. Spell data is loaded before the owner is set.
        /// </summary>
        private IArenaSpell CreateSpell(ISpellCreator spellCreator, string spellId)
        {
            var spellData = AContentProvider.Instance.GetSpellData(spellId);
            if (spellData == null)
            {
                return null;
            }

            var spell = spellCreator.CreateSpell(spellData.SpellControllerName);
            spell.LoadSpellData(spellData);
            spell.SetSpellOwner(this);
            return spell;
        }

        public IArenaSpell GetNormalAttackSpell()
        {
            return normalAttackSpell;
        }

        public IArenaSpell GetSpellByIndex(int index)
        {
            return spells.TryGetValue(index, out var spell) ? spell : null;
        }

        public void SetNormalAttackSpell(IArenaSpell spell)
        {
            normalAttackSpell = spell;
            if (spell != null)
            {
                // A new spell follows the character's current activation state.
                spell.SetActive(IsActivated);
            }
        }

        public void AddSpell(int slot, IArenaSpell spell)
        {
            spells[slot] = spell;
            spell.SetActive(IsActivated);
            // Finishing or interrupting the spell frees the casting slot if this spell held it.
            spell.onSpellFinished += () => OnSpellEnded(spell);
            spell.onSpellInterrupted += () => OnSpellEnded(spell);
        }

        private void OnSpellEnded(IArenaSpell spell)
        {
            if (CastingSpell == spell)
            {
                SetCastingSpell(null);
            }
        }

        public void SetCastingSpell(IArenaSpell spell)
        {
            CastingSpell = spell;
        }

        public override void SetActivated(bool value)
        {
            base.SetActivated(value);
            normalAttackSpell?.SetActive(value);
            foreach (var spell in spells.Values)
            {
                spell.SetActive(value);
            }
        }

        #endregion

        #region Combat

        protected bool IsDisabledBy(CharacterStatusType statusType)
        {
            return Statuses.GetStatusValue(statusType);
        }

        protected bool IsControlled()
        {
            // A character that is dead, stunned or knocked back counts as controlled, and then it
            // can neither move, rotate, attack nor cast.
            return IsDead() || IsDisabledBy(CharacterStatusType.Stun) || IsDisabledBy(CharacterStatusType.Knockback);
        }

        public bool CanAttack()
        {
            // The casting spell, if there is one, must allow cancelling, because Attack interrupts
            // it.
            return normalAttackSpell != null && IsActivated && !IsControlled()
                   && !IsDisabledBy(CharacterStatusType.LockAttack)
                   && normalAttackSpell.CanCast()
                   && (CastingSpell == null || CastingSpell.CanCancel());
        }

        public bool CanCastSpell(IArenaSpell spell)
        {
            // Recasting the spell that is already casting is allowed even if it can't be
            // cancelled.
            return spell != null && IsActivated && !IsControlled()
                   && !IsDisabledBy(CharacterStatusType.LockCastSpell)
                   && spell.CanCast()
                   && (CastingSpell == null || CastingSpell == spell || CastingSpell.CanCancel());
        }

        public virtual void Attack(Vector3 direction, bool useAutoTarget)
        {
            if (!CanAttack())
            {
                return;
            }

            IArenaEntity target = null;
            // The character auto-targets only when no direction was given, and it turns the
            // direction toward the target on the ground plane. If no target is found, the zero
            // direction is passed on for the spell to resolve.
            if (useAutoTarget && direction.sqrMagnitude == 0)
            {
                target = FindAutoTarget(normalAttackSpell);
                if (target != null)
                {
                    direction = target.Transform.Position - Transform.Position;
                    direction.y = 0;
                }
            }

            // Any casting spell is interrupted before the attack executes.
            InterruptCastingSpell(null);
            normalAttackSpell.Execute(direction, target);
            OnAttackExecuted(direction, target);
        }

        protected virtual void OnAttackExecuted(Vector3 direction, IArenaEntity target)
        {
        }

        public virtual void CastSpell(int spellIndex, Vector3 selectDirection, bool useAutoTarget)
        {
            var spell = GetSpellByIndex(spellIndex);
            if (!CanCastSpell(spell))
            {
                return;
            }

            // The spell being cast is excluded, so recasting it does not interrupt itself.
            InterruptCastingSpell(spell);
            spell.Execute(selectDirection, useAutoTarget && selectDirection.sqrMagnitude == 0 ? FindAutoTarget(spell) : null);
        }

        private void InterruptCastingSpell(IArenaSpell except)
        {
            if (CastingSpell == null || CastingSpell == except)
            {
                return;
            }

            // The slot is cleared before Interrupt, so the interrupted spell's own end handlers
            // find it already free.
            var interrupted = CastingSpell;
            SetCastingSpell(null);
            interrupted.Interrupt();
        }

        protected IArenaEntity FindAutoTarget(IArenaSpell spell)
        {
            if (AGameController.Instance == null)
            {
                return null;
            }

            // Distances are compared squared, so a sight range of 8 accepts squared distances up
            // to 64. Targets hidden in bushes from this character, other tags and removed entities
            // are skipped, and the spell validates the rest.
            var sightRange = GetSightRange();
            return AGameController.Instance.FindNearestEntity(Transform.Position, entity =>
                entity != (IArenaEntity)this
                && entity.Tag == EntityTag.Unit
                && !entity.IsRemoved
                && entity.CanBeTargeted()
                && (entity.Transform.Position - Transform.Position).sqrMagnitude <= sightRange * sightRange
                && (entity.BushVisionHandler == null || entity.BushVisionHandler.CanBeSeen(this))
                && spell.ValidateTarget(entity));
        }

        public override void CancelCurrentActions()
        {
            base.CancelCurrentActions();
            InterruptCastingSpell(null);
        }

        public override bool CanMove()
        {
            return base.CanMove() && !IsControlled() && !IsDisabledBy(CharacterStatusType.LockMovement);
        }

        public override bool CanRotate()
        {
            return base.CanRotate() && !IsControlled() && !IsDisabledBy(CharacterStatusType.LockRotation);
        }

        /// <summary>
        /// A character can be targeted only if the base check passes, it is alive, and its
        /// CanBeTargeted status is true.
        /// </summary>
        public override bool CanBeTargeted()
        {
            return base.CanBeTargeted() && !IsDead() && Statuses.GetStatusValue(CharacterStatusType.CanBeTargeted);
        }

        public void MoveDirection(Vector3 direction)
        {
            // Speed comes from the live MoveSpeed total, modifiers included.
            MoveDirection(direction, Stats.GetStatTotal(CharacterStatType.MoveSpeed));
        }

        public void GoToPosition(Vector3 position)
        {
            if (!CanMove())
            {
                return;
            }

            var direction = position - Transform.Position;
            direction.y = 0;
            if (direction.sqrMagnitude > 0)
            {
                Rotate(Quaternion.LookRotation(direction));
            }
            SetMoveAnimation(true, 1f);
        }

        public void Rotate(Quaternion rotation)
        {
            // Turn speed comes from the live TurnSpeed total.
            RotateTo(rotation, Stats.GetStatTotal(CharacterStatType.TurnSpeed));
        }

        #endregion

        #region HP

        /// <summary>
        /// Death is a plain flag, and IsDeadAsync wraps it in a completed task.
        /// </summary>
        public bool IsDead() => isDead;

        public Task<bool> IsDeadAsync() => Task.FromResult(isDead);

        public bool CanTakeDamage() => !isDead && Statuses.GetStatusValue(CharacterStatusType.CanTakeDamage);

        public bool CanTakeHeal() => !isDead && Statuses.GetStatusValue(CharacterStatusType.CanTakeHeal);

        public bool CanDie() => !isDead;

        public virtual void TakeDamage(IArenaEntity from, float damage, bool shouldReveal = true)
        {
            if (!CanTakeDamage())
            {
                return;
            }

            var remainDamage = damage;
            // Virtual HP absorbs damage first. For example, 30 damage against 20 virtual HP and
            // 100 HP leaves 0 virtual HP and 90 HP.
            if (attributes.CurrentVirtualHP > 0)
            {
                var absorbed = Mathf.Min(attributes.CurrentVirtualHP, remainDamage);
                attributes.SetCurrentVirtualHp(attributes.CurrentVirtualHP - absorbed);
                remainDamage -= absorbed;
            }

            attributes.SetCurrentHp(attributes.CurrentHP - remainDamage);
            // The event reports the full damage, including the part that virtual HP absorbed.
            onUnitTakeDamage?.Invoke(this, damage);
            VfxVisualizer?.TriggerHitVfx();

            // Taking damage reveals the character in bushes for a while unless the caller passes
            // false.
            if (shouldReveal && BushVisionHandler != null)
            {
                BushVisionHandler.TemporaryRevealedAll(Const.BUSH_ACTION_REVEAL_TIME);
            }

            // CanDie blocks a second death once the flag is set.
            if (attributes.CurrentHP <= 0 && CanDie())
            {
                Die(from);
            }
        }

        public virtual void TakeHeal(IArenaEntity from, float heal)
        {
            if (!CanTakeHeal())
            {
                return;
            }

            // The amount is added exactly as given, with no AmplifyHeal applied here.
            attributes.SetCurrentHp(attributes.CurrentHP + heal);
            onUnitTakeHeal?.Invoke(this, heal);
        }

        public virtual void Die(IArenaEntity suspect)
        {
            if (isDead)
            {
                return;
            }

            // The flag is set first, so any re-entry through damage or HP changes returns early.
            isDead = true;
            attributes.SetCurrentHp(0);
            CancelCurrentActions();
            BuffHandler.RemoveAllBuffs();
            EntityCollider?.SetColliderActive(false);
            BushVisionHandler?.Disable();
            TriggerAnimator(Const.CharacterAnimationConst.DIE_ANIMATION_NAME);
            DoDie();
            // Clients only set the flag and hide the head UI, while the HP value reaches them
            // through the HP RPC.
            if (IsServer)
            {
                ObserversRpcDie();
            }

            // Listeners receive the killer first and then this character.
            onUnitDie?.Invoke(suspect, this);
        }

        [ObserversRpc(BufferLast = true)]
        private void ObserversRpcDie()
        {
            if (IsServer)
            {
                return;
            }

            isDead = true;
            DoDie();
        }

        private void DoDie()
        {
            ActiveHeadUI(false);
        }

        public float ReduceDamage(float inputDamage)
        {
            // DEF scales damage by 100 / (100 + DEF), so 200 damage at DEF 100 becomes 100 and DEF
            // 0 leaves it unchanged.
            return inputDamage * 100f / (100f + Stats.GetStatTotal(CharacterStatType.DEF));
        }

        public float AmplifyHeal(float inputHeal)
        {
            // HealingModify is a bonus on top of 1, so 0.2 turns a heal of 50 into 60.
            return inputHeal * (1f + Stats.GetStatTotal(CharacterStatType.HealingModify));
        }

        public float GetMaxHp() => Stats.GetStatTotal(CharacterStatType.HP);

        public float GetCurrentHp() => attributes.CurrentHP;

        /// <summary>
        /// EvadeRate is compared with a uniform random value in [0, 1], so 0.25 evades about a
        /// quarter of hits.
        /// </summary>
        public bool EvadeHit() => Random.value < Stats.GetStatTotal(CharacterStatType.EvadeRate);

        public float GetAttackDamage() => Stats.GetStatTotal(CharacterStatType.ATK);

        private void OnCurrentHpChanged(float value)
        {
            // Only the server sends HP, and clients apply HP and virtual HP together.
            if (IsServer)
            {
                ObserversRpcSetHp(attributes.CurrentHP, attributes.CurrentVirtualHP);
            }
        }

        [ObserversRpc(BufferLast = true)]
        private void ObserversRpcSetHp(float currentHp, float currentVirtualHp)
        {
            // The server skips this because its values are the source.
            if (IsServer)
            {
                return;
            }

            attributes.SetCurrentHp(currentHp);
            attributes.SetCurrentVirtualHp(currentVirtualHp);
        }

        #endregion

        #region Team, Ranges, UI

        public void SetTeam(ArenaTeam team)
        {
            Team = team;
            if (IsServer)
            {
                ObserversRpcSetTeam(team);
            }
        }

        [ObserversRpc(BufferLast = true)]
        private void ObserversRpcSetTeam(ArenaTeam team)
        {
            // There is no server check here, so a host sets Team a second time to the same value.
            Team = team;
        }

        /// <summary>
        /// Without character data, both sight ranges read as 0, which leaves auto-targeting only
        /// entities at the character's own position.
        /// </summary>
        public float GetSightRange() => CharacterData != null ? CharacterData.SightRange : 0;

        public float GetBushSightRange() => CharacterData != null ? CharacterData.BushSightRange : 0;

        public void ActiveHeadUI(bool active)
        {
            if (headUI != null)
            {
                headUI.SetActive(active);
            }
        }

        public override void ShowBushGraphic(bool canSeeThrough)
        {
            base.ShowBushGraphic(canSeeThrough);
            // The head UI shows only when the viewer can see through the bush and the character is
            // alive.
            ActiveHeadUI(canSeeThrough && !isDead);
        }

        public override void HideBushGraphic()
        {
            base.HideBushGraphic();
            // The head UI is hidden for a dead character.
            ActiveHeadUI(!isDead);
        }

        #endregion

        #region Modifiers and Buffs

        public void AddStatModifier(CharacterStatModifier modifier) => Stats.AddStatModifier(modifier);

        public void RemoveStatModifier(CharacterStatModifier modifier) => Stats.RemoveStatModifier(modifier);

        public void AddStatModifiers(IEnumerable<CharacterStatModifier> modifiers) => Stats.AddStatModifiers(modifiers);

        public void RemoveStatModifiers(IEnumerable<CharacterStatModifier> modifiers) => Stats.RemoveStatModifiers(modifiers);

        public void AddStatusModifier(CharacterStatusModifier modifier) => Statuses.AddStatusModifier(modifier);

        public void RemoveStatusModifier(CharacterStatusModifier modifier) => Statuses.RemoveStatusModifier(modifier);

        public void AddStatusModifiers(IEnumerable<CharacterStatusModifier> modifiers) => Statuses.AddStatusModifiers(modifiers);

        public void RemoveStatusModifiers(IEnumerable<CharacterStatusModifier> modifiers) => Statuses.RemoveStatusModifiers(modifiers);

        public bool CanTakeBuff() => !isDead && Statuses.GetStatusValue(CharacterStatusType.CanTakeBuff);

        public void TakeBuff(string buffId, IArenaEntity source, IArenaEntity target, object additionalTakeBuffData = null)
        {
            if (!CanTakeBuff())
            {
                return;
            }

            // Buffs are refused while dead or while the CanTakeBuff status is false.
            BuffHandler.AddBuff(buffId, source, target, additionalTakeBuffData);
        }

        #endregion

        #region Refresh

        public override void Refresh(float delta)
        {
            // Each tick runs attributes, then buffs, then the normal attack, then skills in
            // ascending slot order, since SortedDictionary enumerates by key.
            attributes.Refresh(delta);
            BuffHandler.Refresh(delta);
            normalAttackSpell?.Refresh(delta);
            foreach (var spell in spells.Values)
            {
                spell.Refresh(delta);
            }
        }

        public override void LateRefresh(float lateDelta)
        {
            BuffHandler.LateRefresh(lateDelta);
            normalAttackSpell?.LateRefresh(lateDelta);
            foreach (var spell in spells.Values)
            {
                spell.LateRefresh(lateDelta);
            }
        }

        #endregion

        #region Sync

        protected override void ServerSyncData(NetworkConnection connection)
        {
            // Nothing is sent until character data is loaded, since the message carries its id.
            if (CharacterData == null)
            {
                return;
            }

            TargetRpcSyncCharacterData(connection, CreateCharacterSyncData());
        }

        protected CharacterSyncData CreateCharacterSyncData()
        {
            var syncSpells = new Dictionary<int, AArenaSpell>();
            foreach (var spell in spells)
            {
                // A spell that is not an AArenaSpell becomes a null entry in the message.
                syncSpells[spell.Key] = spell.Value as AArenaSpell;
            }

            return new CharacterSyncData
            {
                id = ID,
                tag = Tag,
                isActivated = IsActivated,
                name = Name,
                characterDataId = CharacterData.ID,
                selectedSkinId = SelectedSkinId,
                team = Team,
                castingSpell = CastingSpell as AArenaSpell,
                normalAttackSpell = normalAttackSpell as AArenaSpell,
                spells = syncSpells
            };
        }

        [TargetRpc]
        private void TargetRpcSyncCharacterData(NetworkConnection connection, CharacterSyncData data)
        {
            // Entity data is applied before character data.
            ApplySyncEntityData(data);
            ApplySyncCharacterData(data);
        }

        /// <summary>
        /// Builds the character on the receiving client. Content data is looked up by id, the spell
        /// table is replaced wholesale with the spells from the message instead of being created
        /// through CreateSpells, and the graphics are reloaded.
        /// </summary>
        protected virtual void ApplySyncCharacterData(CharacterSyncData data)
        {
            CharacterData = AContentProvider.Instance.GetCharacterData(data.characterDataId);
            SelectedSkinId = data.selectedSkinId;
            Team = data.team;
            CastingSpell = data.castingSpell;
            normalAttackSpell = data.normalAttackSpell;
            spells.Clear();
            if (data.spells != null)
            {
                foreach (var spell in data.spells)
                {
                    spells[spell.Key] = spell.Value;
                }
            }

            InitializeGraphic();
        }

        #endregion
    }
}
