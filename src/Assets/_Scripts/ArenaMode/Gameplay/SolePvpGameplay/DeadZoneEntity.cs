/*
 * A shrinking safe zone that acts as an arena entity. On the server, Refresh alternates a waiting
 * phase and a shrinking phase, each shrink taking 10 percentage points off the zone size, and
 * every damageInterval seconds it hurts living characters outside the zone. Size changes reach
 * clients through buffered observer RPCs; clients animate a shrink locally in Update and snap to
 * the final size when the server reports it. The IArenaEntity members for models, animation and
 * movement do nothing, because the zone has none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArenaMode.CoreGameplay;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class DeadZoneEntity : NetworkBehaviour, IArenaEntity
    {
        /// <summary>
        /// Size is a percentage of safeZoneRadius, with 100 meaning full radius, so each shrink
        /// removes a tenth of the starting radius.
        /// </summary>
        private const float SAFE_ZONE_STEP = 10f;

        [SerializeField] private DeadZoneVfxHandler vfxHandler;
        [SerializeField] private float safeZoneRadius = 30f;
        [SerializeField] private float safeZoneWaitTime = 30f;
        [SerializeField] private float safeZoneChangeDuration = 10f;
        [SerializeField] private float damageInterval = 1f;
        [SerializeField] private float damagePerTick = 50f;

        private AEntityTransform transformController;
        /// <summary>
        /// Current and target zone size in percent; they differ only while isChanging is true.
        /// </summary>
        private float currentSafeZoneSize = 100f;
        private float nextSafeZoneSize = 100f;
        private float currentZoneTime;
        private float currentDamageTime;
        private bool isChanging;

        /// <summary>
        /// Client-side copy of the last announced shrink, used only to animate the VFX.
        /// </summary>
        private float shownSafeZoneSize;
        private float shownNextSafeZoneSize;
        private float shownChangeTime;
        private bool isShowingChange;

        public int ID { get; private set; }
        public bool IsActivated { get; private set; }
        public EntityTag Tag => EntityTag.None;
        public IEntityTransform Transform => transformController;
        public IEntityCollider EntityCollider => null;
        public IEntityBushVision BushVisionHandler => null;
        public string Name => name;
        public bool ShouldRemoved => false;
        public bool IsRemoved { get; private set; }
        public float CurrentSafeZoneSize => currentSafeZoneSize;

        public GameObject Model => null;
        public Transform GraphicHolder => transform;
        public IEntityAnimator Animator => null;
        public IEntityVfxVisualizer VfxVisualizer => null;
        public bool IsShowBushGraphic => false;

        public override void Awake()
        {
            base.Awake();
            transformController = GetComponent<AEntityTransform>();
            // When no transform component exists, a hard-prop controller is added so that
            // Transform is never null.
            if (transformController == null)
            {
                transformController = gameObject.AddComponent<HardPropTransformController>();
            }
        }

        public void Refresh(float delta)
        {
            // One timer serves both phases and resets at each switch. Example with the defaults:
            // 30 s waiting at 100, then 10 s shrinking to 90, then another 30 s wait, and so on;
            // once the size reaches 0, no new shrink starts.
            currentZoneTime += delta;
            if (isChanging && currentZoneTime >= safeZoneChangeDuration)
            {
                isChanging = false;
                currentZoneTime = 0;
                currentSafeZoneSize = nextSafeZoneSize;
                ObserversRpcSetDeadZone(currentSafeZoneSize);
            }
            else if (!isChanging && currentSafeZoneSize > 0 && currentZoneTime >= safeZoneWaitTime)
            {
                isChanging = true;
                currentZoneTime = 0;
                nextSafeZoneSize = currentSafeZoneSize - SAFE_ZONE_STEP;
                ObserversRpcChangeDeadZone(currentSafeZoneSize, nextSafeZoneSize);
            }

            currentDamageTime += delta;
            if (currentDamageTime >= damageInterval)
            {
                // Subtracting the interval instead of zeroing the timer keeps the leftover time,
                // so a long frame does not drift the tick rate.
                currentDamageTime -= damageInterval;
                DamageCharactersOutside();
            }
        }

        public float GetSafeZoneRadius()
        {
            // During a shrink the size is interpolated by the elapsed fraction. Example: radius
            // 30, shrinking from 100 to 90, 5 s into a 10 s change gives size 95 and radius 28.5.
            var size = isChanging
                ? Mathf.Lerp(currentSafeZoneSize, nextSafeZoneSize, currentZoneTime / safeZoneChangeDuration)
                : currentSafeZoneSize;
            return safeZoneRadius * size / 100f;
        }

        public bool IsOutsideSafeZone(Vector3 position)
        {
            // Height is ignored, and squared lengths are compared to avoid a square root.
            var offset = position - transform.position;
            offset.y = 0;
            return offset.sqrMagnitude > Mathf.Pow(GetSafeZoneRadius(), 2);
        }

        private void DamageCharactersOutside()
        {
            // Candidates are collected before any damage is posted, so the check uses positions
            // and alive states from one moment.
            var characters = AGameController.Instance.FilterEntity(entity =>
                entity is IArenaCharacter character && !character.IsDead() && IsOutsideSafeZone(character.Transform.Position)).ToList();

            foreach (var character in characters)
            {
                // Rechecked for each character, so damage stops within the tick as soon as the
                // state leaves Playing.
                if (AGameController.Instance.GetCurrentState() != (int)GameState.Playing)
                {
                    break;
                }
                ArenaNetworkEventManager.coreGameplay.PostEvent(CoreGameplayEventID.EntityTakeDamage,
                    new TakeDamageData(this, character, damagePerTick));
            }
        }

        /// <summary>
        /// BufferLast makes FishNet replay the latest call to observers that join later, so late
        /// clients see the current size.
        /// </summary>
        [ObserversRpc(BufferLast = true)]
        private void ObserversRpcSetDeadZone(float size)
        {
            // Ends any running shrink animation and snaps the VFX to the settled size.
            isShowingChange = false;
            vfxHandler.SetDeadZone(size);
        }

        [ObserversRpc(BufferLast = true)]
        private void ObserversRpcChangeDeadZone(float currentSize, float nextSize)
        {
            shownSafeZoneSize = currentSize;
            shownNextSafeZoneSize = nextSize;
            shownChangeTime = 0;
            isShowingChange = true;
        }

        private void Update()
        {
            if (!isShowingChange)
            {
                return;
            }
            // Clamped to the duration, so the animation rests at the target size until the
            // server's final update arrives.
            shownChangeTime = Mathf.Min(shownChangeTime + Time.deltaTime, safeZoneChangeDuration);
            vfxHandler.ShowDeadZone(shownSafeZoneSize, shownNextSafeZoneSize, shownChangeTime, safeZoneChangeDuration);
        }

        public void SetActivated(bool value)
        {
            IsActivated = value;
            // Only the server can send observer RPCs, so activation on a client just sets the
            // flag.
            if (value && IsServer)
            {
                ObserversRpcSetDeadZone(currentSafeZoneSize);
            }
        }

        public void SetID(int ID) => this.ID = ID;

        public void Initialize(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);
        }

        /// <summary>
        /// Remove only sets a flag and ShouldRemoved stays false; the members from here on are
        /// inert stubs or empty results, because the zone has no model, animator, collider or
        /// movement.
        /// </summary>
        public void Remove() => IsRemoved = true;
        public void SetRemoved() { }
        public void SetName(string name) => this.name = name;
        public void SetObjectTag(EntityTag tag) { }
        public bool CanBeTargeted() => false;
        public bool CanMove() => false;
        public bool CanRotate() => false;
        public void CancelCurrentActions() { }
        public void StopMovement() { }
        public void StartMovement() { }
        public void MoveDirection(Vector3 direction, float speed, bool playMoveAnimation = true, float moveAnimationSpeed = 1f, bool force = false) { }
        public void MoveToPosition(Vector3 position, float speed, bool playMoveAnimation = true, float moveAnimationSpeed = 1f, bool force = false) { }
        public void RotateTo(Quaternion rotation, float speed, bool force = false) { }
        public void SetPosition(Vector3 position) => transform.position = position;
        public void SetRotation(Quaternion quaternion) => transform.rotation = quaternion;
        public void ApplyColliderData(IColliderSize colliderSize) { }
        public void LateRefresh(float lateDelta) { }
        public void FixedRefresh(float fixedDelta) { }

        public Task LoadGraphic(string modelPath, string animatorPath, int skinId, Vector3 graphicPositionOffset, Quaternion graphicRotationOffset) => Task.CompletedTask;
        public void SetObjectLayer(int layer) => gameObject.layer = layer;
        public void TriggerAnimator(string triggerName) { }
        public void ResetTriggerAnimator(string triggerName) { }
        public void SetBoolAnimator(string boolName, bool value) { }
        public void SetFloatAnimator(string floatName, float value) { }
        public void SetIntAnimator(string intName, int value) { }
        public void ShowBushGraphic(bool canSeeThrough) { }
        public void HideBushGraphic() { }
        public void SetModelScale(float value = 1f) { }
        public void SetModelScale(Vector3 scale) { }
        public void SetModelLocalPosition(Vector3 localPosition) { }
        public void SetModelLocalRotation(Quaternion rotation) { }
        public void ResetModelPosition() { }
        public void ResetModelRotation() { }
        public GameObject GetContainer() => gameObject;
        public Transform FindModelBone(string boneName) => null;
        public GameObject GetModelPart(string partName) => null;
        public Renderer GetGraphicPart(string partName) => null;
        public IEnumerable<Renderer> GetAllModelGraphicPart() => Enumerable.Empty<Renderer>();
        public IEnumerable<Transform> GetAllModelBone() => Enumerable.Empty<Transform>();
        public IEnumerable<GameObject> GetAllModelPart() => Enumerable.Empty<GameObject>();
    }
}
