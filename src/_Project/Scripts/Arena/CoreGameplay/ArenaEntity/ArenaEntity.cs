/*
 * Base networked arena entity: it finds its transform, collider, animator and VFX parts, keeps
 * identity and removal flags, and forwards movement, animation and model queries to those parts,
 * skipping any that are missing. A pure client asks the server for identity through a ServerRpc on
 * start and gets it back through a TargetRpc to its connection only. Removal is two-step:
 * SetRemoved marks the entity, Remove despawns or destroys it. Subclasses fill in graphic loading,
 * refresh ticks and trigger handling.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ArenaEntity : NetworkBehaviour, IArenaEntity
    {
        /// <summary>
        /// Falls back to this object's own transform in Awake when left unassigned.
        /// </summary>
        [SerializeField] protected Transform graphicHolder;
        /// <summary>
        /// Each controller may be left empty in the Inspector; Awake then takes the first matching
        /// component on this object or its children, inactive ones included, and the field stays
        /// null when there is none.
        /// </summary>
        [SerializeField] private AEntityTransform transformController;
        [SerializeField] private AEntityCollider colliderController;
        [SerializeField] private AEntityAnimator animatorController;
        [SerializeField] private AEntityVfxVisualizer vfxVisualizer;

        /// <summary>
        /// Looked up on this GameObject only, not on children, and stays null when no component
        /// implements the interface.
        /// </summary>
        private IEntityBushVision bushVisionHandler;
        private IEntityGraphicModel graphicModel;
        /// <summary>
        /// Stored by LoadGraphic and reapplied by ResetModelPosition and ResetModelRotation;
        /// rotation starts as identity, so a reset before any load leaves no turn.
        /// </summary>
        private Vector3 graphicPositionOffset;
        private Quaternion graphicRotationOffset = Quaternion.identity;
        /// <summary>
        /// Last run state sent to the animator, letting SetMoveAnimation write the bool only when
        /// it changes.
        /// </summary>
        private bool isPlayingMoveAnimation;

        public int ID { get; protected set; }
        public bool IsActivated { get; protected set; }
        public EntityTag Tag { get; protected set; }
        public string Name { get; protected set; }
        /// <summary>
        /// ShouldRemoved only marks the entity as due for removal, while IsRemoved is set once
        /// Remove has run; either one makes CanBeTargeted false.
        /// </summary>
        public bool ShouldRemoved { get; protected set; }
        public bool IsRemoved { get; protected set; }

        public IEntityTransform Transform => transformController;
        public IEntityCollider EntityCollider => colliderController;
        public IEntityBushVision BushVisionHandler => bushVisionHandler;
        public IEntityAnimator Animator => animatorController;
        public IEntityVfxVisualizer VfxVisualizer => vfxVisualizer;
        /// <summary>
        /// Only subclasses set this; while it is null the model helpers below do nothing or return
        /// null or empty results.
        /// </summary>
        public GameObject Model { get; protected set; }
        public Transform GraphicHolder => graphicHolder;
        public bool IsShowBushGraphic { get; protected set; }

        public override void Awake()
        {
            base.Awake();
            if (transformController == null) transformController = GetComponentInChildren<AEntityTransform>(true);
            if (colliderController == null) colliderController = GetComponentInChildren<AEntityCollider>(true);
            if (animatorController == null) animatorController = GetComponentInChildren<AEntityAnimator>(true);
            if (vfxVisualizer == null) vfxVisualizer = GetComponentInChildren<AEntityVfxVisualizer>(true);
            if (graphicHolder == null) graphicHolder = transform;
            bushVisionHandler = GetComponent<IEntityBushVision>();
            Name = name;

            // The handler is attached only when both the collider controller and its detector
            // exist; OnDestroy detaches it under the same check.
            if (EntityCollider != null && EntityCollider.ColliderDetector != null)
            {
                EntityCollider.ColliderDetector.onTriggerStay += OnDetectTriggerStay;
            }
        }

        protected virtual void OnDestroy()
        {
            if (EntityCollider != null && EntityCollider.ColliderDetector != null)
            {
                EntityCollider.ColliderDetector.onTriggerStay -= OnDetectTriggerStay;
            }
        }

        /// <summary>
        /// Empty hook called for each trigger-stay report from the collider detector; subclasses
        /// override it to react.
        /// </summary>
        protected virtual void OnDetectTriggerStay(Collider collider, IEntityColliderDetector collisionDetector)
        {
        }

        #region Sync

        public override void OnStartClient()
        {
            base.OnStartClient();
            CheckAndRequestSyncData();
        }

        protected virtual void CheckAndRequestSyncData()
        {
            // A host is both server and client and already holds the server's values, so only pure
            // clients send the request.
            if (IsServer)
            {
                return;
            }

            // The client's own connection travels as the argument so the server can answer that
            // client alone.
            ServerRpcRequestSyncData(LocalConnection);
        }

        /// <summary>
        /// RequireOwnership = false lets every client ask, not only the object's owner.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        private void ServerRpcRequestSyncData(NetworkConnection connection)
        {
            ServerSyncData(connection);
        }

        /// <summary>
        /// Subclasses can override this to send more sync payloads; the base sends only the
        /// identity snapshot.
        /// </summary>
        protected virtual void ServerSyncData(NetworkConnection connection)
        {
            TargetRpcSyncEntityData(connection, CreateEntitySyncData());
        }

        /// <summary>
        /// TargetRpc runs only on the given connection's client, so other clients receive nothing.
        /// </summary>
        [TargetRpc]
        private void TargetRpcSyncEntityData(NetworkConnection connection, BaseArenaEntitySyncData data)
        {
            ApplySyncEntityData(data);
        }

        protected BaseArenaEntitySyncData CreateEntitySyncData()
        {
            return new BaseArenaEntitySyncData
            {
                id = ID,
                tag = Tag,
                isActivated = IsActivated,
                name = Name
            };
        }

        protected void ApplySyncEntityData(BaseArenaEntitySyncData data)
        {
            ID = data.id;
            Tag = data.tag;
            IsActivated = data.isActivated;
            Name = data.name;
        }

        #endregion

        #region Identity

        public void SetID(int id)
        {
            ID = id;
        }

        public virtual void Initialize(Vector3 position, Quaternion rotation)
        {
            SetPosition(position);
            SetRotation(rotation);
        }

        public virtual void SetActivated(bool value)
        {
            IsActivated = value;
        }

        public void SetName(string name)
        {
            Name = name;
        }

        public void SetObjectTag(EntityTag tag)
        {
            Tag = tag;
        }

        public virtual void SetObjectLayer(int layer)
        {
            gameObject.layer = layer;
            if (EntityCollider != null && EntityCollider.ColliderDetector != null && EntityCollider.ColliderDetector.GetCollider() != null)
            {
                EntityCollider.ColliderDetector.GetCollider().gameObject.layer = layer;
            }
        }

        public GameObject GetContainer()
        {
            return gameObject;
        }

        public virtual bool CanBeTargeted() => !IsRemoved && !ShouldRemoved;

        public virtual void SetRemoved()
        {
            ShouldRemoved = true;
        }

        public virtual void Remove()
        {
            // Later calls return at once, so Despawn or Destroy runs at most once per entity.
            if (IsRemoved)
            {
                return;
            }

            IsRemoved = true;
            IsActivated = false;
            // A spawned object on the server goes through FishNet's Despawn so observers are
            // updated; otherwise, on a client or before spawning, the GameObject is destroyed
            // locally.
            if (IsServer && IsSpawned)
            {
                Despawn();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        #endregion

        #region Movement

        /// <summary>
        /// Both checks need IsActivated, so an entity cannot move or turn until SetActivated(true)
        /// is called.
        /// </summary>
        public virtual bool CanMove() => IsActivated && !IsRemoved;

        public virtual bool CanRotate() => IsActivated && !IsRemoved;

        public virtual void CancelCurrentActions()
        {
            StopMovement();
        }

        public virtual void StopMovement()
        {
            // With isPlaying false, SetMoveAnimation skips the speed float, so the 1 here is never
            // written.
            SetMoveAnimation(false, 1f);
        }

        public virtual void StartMovement()
        {
        }

        public virtual void MoveDirection(Vector3 direction, float speed, bool playMoveAnimation = true, float moveAnimationSpeed = 1f, bool force = false)
        {
            // force skips CanMove, letting an inactive or removed entity move, but a missing
            // transform controller still stops the call.
            if (Transform == null || (!force && !CanMove()))
            {
                return;
            }

            Transform.MoveDirection(direction, speed);
            SetMoveAnimation(playMoveAnimation, moveAnimationSpeed);
        }

        public virtual void MoveToPosition(Vector3 position, float speed, bool playMoveAnimation = true, float moveAnimationSpeed = 1f, bool force = false)
        {
            if (Transform == null || (!force && !CanMove()))
            {
                return;
            }

            Transform.MoveToPosition(position, speed);
            SetMoveAnimation(playMoveAnimation, moveAnimationSpeed);
        }

        protected void SetMoveAnimation(bool isPlaying, float animationSpeed)
        {
            // The speed float is written on every playing call, the bool only when it flips: from
            // rest, three MoveDirection calls at speed 1.2 set the float three times and the bool
            // once.
            if (isPlaying)
            {
                SetFloatAnimator(Const.CharacterAnimationConst.RUN_ANIMATION_SPEED_NAME, animationSpeed);
            }

            if (isPlayingMoveAnimation == isPlaying)
            {
                return;
            }

            isPlayingMoveAnimation = isPlaying;
            SetBoolAnimator(Const.CharacterAnimationConst.RUN_ANIMATION_NAME, isPlaying);
        }

        public virtual void RotateTo(Quaternion rotation, float speed, bool force = false)
        {
            if (Transform == null || (!force && !CanRotate()))
            {
                return;
            }

            Transform.RotateTo(rotation, speed);
        }

        public void SetPosition(Vector3 position)
        {
            Transform?.SetPosition(position);
        }

        public void SetRotation(Quaternion quaternion)
        {
            Transform?.SetRotation(quaternion);
        }

        public virtual void ApplyColliderData(IColliderSize colliderSize)
        {
            EntityCollider?.SetColliderSize(colliderSize);
        }

        #endregion

        #region Refresh

        public virtual void Refresh(float delta)
        {
        }

        public virtual void LateRefresh(float lateDelta)
        {
        }

        public virtual void FixedRefresh(float fixedDelta)
        {
        }

        #endregion

        #region Graphic

        public async Task LoadGraphic(string modelPath, string animatorPath, int skinId, Vector3 graphicPositionOffset, Quaternion graphicRotationOffset)
        {
            // The offsets are stored before the subclass load starts, so the reset methods use
            // them even if that load throws.
            this.graphicPositionOffset = graphicPositionOffset;
            this.graphicRotationOffset = graphicRotationOffset;
            await DoLoadGraphic(modelPath, animatorPath, skinId, graphicPositionOffset, graphicRotationOffset);
        }

        protected virtual Task DoLoadGraphic(string modelPath, string animatorPath, int skinId, Vector3 graphicPositionOffset, Quaternion graphicRotationOffset)
        {
            // The base version loads nothing and returns a completed task.
            return Task.CompletedTask;
        }

        protected virtual void InitGraphic(GameObject model)
        {
            // A model without an IEntityGraphicModel component leaves graphicModel null, so bone
            // and part lookups fall back to a name search through the hierarchy.
            graphicModel = model != null ? model.GetComponent<IEntityGraphicModel>() : null;
        }

        public void SetBoolAnimator(string boolName, bool value)
        {
            Animator?.SetBoolAnimator(boolName, value);
        }

        public void SetFloatAnimator(string floatName, float value)
        {
            Animator?.SetFloatAnimator(floatName, value);
        }

        public void SetIntAnimator(string intName, int value)
        {
            Animator?.SetIntAnimator(intName, value);
        }

        public void TriggerAnimator(string triggerName)
        {
            Animator?.TriggerAnimator(triggerName);
        }

        public void ResetTriggerAnimator(string triggerName)
        {
            Animator?.ResetTriggerAnimator(triggerName);
        }

        public virtual void ShowBushGraphic(bool canSeeThrough)
        {
            // The flag is set even without a model; the model's active state then follows
            // canSeeThrough, and HideBushGraphic turns it back on.
            IsShowBushGraphic = true;
            if (Model != null)
            {
                Model.SetActive(canSeeThrough);
            }
        }

        public virtual void HideBushGraphic()
        {
            IsShowBushGraphic = false;
            if (Model != null)
            {
                Model.SetActive(true);
            }
        }

        public void SetModelScale(float value = 1f)
        {
            // A scalar gives a uniform scale: 2 becomes (2, 2, 2), and the default 1 restores unit
            // scale.
            SetModelScale(Vector3.one * value);
        }

        public void SetModelScale(Vector3 scale)
        {
            if (Model != null) Model.transform.localScale = scale;
        }

        public void SetModelLocalPosition(Vector3 localPosition)
        {
            if (Model != null) Model.transform.localPosition = localPosition;
        }

        public void SetModelLocalRotation(Quaternion rotation)
        {
            if (Model != null) Model.transform.localRotation = rotation;
        }

        public void ResetModelPosition()
        {
            SetModelLocalPosition(graphicPositionOffset);
        }

        public void ResetModelRotation()
        {
            SetModelLocalRotation(graphicRotationOffset);
        }

        public Transform FindModelBone(string boneName)
        {
            // When graphicModel exists its answer is final, here and in GetModelPart: a name it
            // cannot resolve is not searched for in the hierarchy.
            if (graphicModel != null)
            {
                var bone = graphicModel.GetBone(boneName);
                return bone != null ? bone.transform : null;
            }

            return Model != null ? FindDeep(Model.transform, boneName) : null;
        }

        public GameObject GetModelPart(string partName)
        {
            if (graphicModel != null)
            {
                return graphicModel.GetGraphicPart(partName);
            }

            var part = Model != null ? FindDeep(Model.transform, partName) : null;
            return part != null ? part.gameObject : null;
        }

        public Renderer GetGraphicPart(string partName)
        {
            var part = GetModelPart(partName);
            return part != null ? part.GetComponent<Renderer>() : null;
        }

        public IEnumerable<Renderer> GetAllModelGraphicPart()
        {
            // Inactive children are included; with no model an empty array comes back instead of
            // null.
            return Model != null ? Model.GetComponentsInChildren<Renderer>(true) : new Renderer[0];
        }

        public IEnumerable<Transform> GetAllModelBone()
        {
            // GetComponentsInChildren also returns the model's own root transform, so the root is
            // included.
            return Model != null ? Model.GetComponentsInChildren<Transform>(true) : new Transform[0];
        }

        public IEnumerable<GameObject> GetAllModelPart()
        {
            foreach (var bone in GetAllModelBone())
            {
                yield return bone.gameObject;
            }
        }

        /// <summary>
        /// Depth-first, parent before children: with repeated names the first match in child order
        /// wins, and the model root itself can match.
        /// </summary>
        private static Transform FindDeep(Transform parent, string childName)
        {
            if (parent.name == childName)
            {
                return parent;
            }

            for (var i = 0; i < parent.childCount; i++)
            {
                var found = FindDeep(parent.GetChild(i), childName);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        #endregion
    }
}
