/*
 * Static scenery prop that fills the entity, graphic and attackable interfaces with fixed answers,
 * so it can be handled like any entity. Walkability, bullet blocking, the model, the graphic
 * holder and the controllers are set in the inspector. It cannot move, rotate, take damage, heal
 * or die. Its movement, animation and model setters do nothing, bone and part lookups return null,
 * and HP queries report zero. ID can be assigned, and Remove flags the prop while ShouldRemoved
 * stays false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;
using ArenaMode.CoreGameplay;

namespace ArenaMode
{
    public class HardProp : MonoBehaviour, IStaticMapProp, IArenaEntity, IEntityGraphic, IArenaAttackableEntity
    {
        /// <summary>
        /// field: puts SerializeField on the auto-property's backing field so the inspector can set
        /// these values.
        /// </summary>
        [field: SerializeField] public bool Walkable { get; protected set; }
        [field: SerializeField] public bool PreventBulletGoThrough { get; protected set; }
        /// <summary>
        /// The tag is fixed, and SetObjectTag below does not change it.
        /// </summary>
        public EntityTag Tag => EntityTag.HardProp;
        
        
        public bool IsActivated => true;
        public bool IsInBush => false;

        /// <summary>
        /// Both come from serialized controllers, so they are null if not assigned in the
        /// inspector.
        /// </summary>
        public IEntityTransform Transform => transformController;
        public IEntityCollider EntityCollider => colliderController;
        public IEntityAnimator Animator { get; protected set; }
        public IEntityVfxVisualizer VfxVisualizer { get; protected set; }
        
        public string Name => name;
        /// <summary>
        /// Fixed at false; IsRemoved is the only removal state that changes, through Remove.
        /// </summary>
        public bool ShouldRemoved => false;
        public bool IsRemoved { get; protected set; }
        public int ID { get; set; }
        
        /// <summary>
        /// Model is the inspector-assigned object and nothing here replaces it.
        /// </summary>
        public GameObject Model => model;
        [SerializeField] private Transform graphicHolder;
        [SerializeField] private GameObject model;

        public Transform GraphicHolder => graphicHolder;
        
        /// <summary>
        /// Returns the serialized handler even though IsInBush is always false and SetIsInBush
        /// ignores its argument.
        /// </summary>
        public IEntityBushVision BushVisionHandler => bushVisionHandler;
        public bool IsShowBushGraphic { get; set; }

        [SerializeField] private HardPropColliderController colliderController;
        [SerializeField] private HardPropTransformController transformController;
        [SerializeField] private BushVisionHandler bushVisionHandler;
        
        public event EntityDieAction onUnitDie;
        public event ArenaEntityTakeDamageAction onUnitTakeDamage;
        public event ArenaEntityTakeDamageAction onUnitTakeHeal;
        
        public void ApplyColliderData(IColliderSize colliderSize)
        {
        }

        public void CancelCurrentActions()
        {
        }

        /// <summary>
        /// Movement requests are refused here, and the movement methods below ignore their
        /// arguments.
        /// </summary>
        public bool CanMove() => false;
        
        public bool CanRotate() => false;

        public Transform FindModelBone(string boneName)
        {
            // Bone and part lookups here return null rather than empty results, so callers must
            // check for null.
            return null;
        }

        public void FixedRefresh(float fixedDelta)
        {
        }

        public IEnumerable<Transform> GetAllModelBone()
        {
            return null;
        }

        public IEnumerable<Renderer> GetAllModelGraphicPart()
        {
            return null;
        }

        public IEnumerable<GameObject> GetAllModelPart()
        {
            return null;
        }

        /// <summary>
        /// The prop's own GameObject acts as its container.
        /// </summary>
        public GameObject GetContainer()
        {
            return gameObject;
        }

        public Renderer GetGraphicPart(string partName)
        {
            return null;
        }

        public GameObject GetModelPart(string partName)
        {
            return null;
        }

        public void Initialize(Vector3 position, Quaternion rotation)
        {
        }

        public void LateRefresh(float lateDelta)
        {
        }

        /// <summary>
        /// Completes at once without loading, so the inspector-assigned model stays in place.
        /// </summary>
        public async Task LoadGraphic(string modelPath, string animatorPath, int skinId,
            Vector3 graphicPositionOffset, Quaternion graphicRotationOffset)
        {
        }

        public void MoveDirection(Vector3 direction, float speed, bool playMoveAnimation = true,
            float moveAnimationSpeed = 1, bool force = false)
        {
        }

        public void Refresh(float delta)
        {
        }

        public void Remove()
        {
            // Only marks the prop; the GameObject is not destroyed here.
            IsRemoved = true;
        }

        public void ResetModelPosition()
        {
        }

        public void ResetModelRotation()
        {
        }

        public void ResetTriggerAnimator(string triggerName)
        {
        }

        public void RotateTo(Quaternion rotation, float speed, bool force = false)
        {
        }

        public void SetActivated(bool value)
        {
        }

        public void SetBoolAnimator(string boolName, bool value)
        {
        }

        public void SetFloatAnimator(string floaName, float value)
        {
        }

        public void SetIntAnimator(string intName, int value)
        {
        }

        public void SetIsInBush(bool value)
        {
        }

        public void SetModelLocalPosition(Vector3 localPosition)
        {
        }

        public void SetModelLocalRotation(Quaternion rotation)
        {
        }

        public void SetModelScale(float value = 1)
        {
        }

        public void SetModelScale(Vector3 scale)
        {
        }

        public void SetName(string name)
        {
        }

        public void SetObjectLayer(int layer)
        {
        }

        public void SetObjectTag(EntityTag tag)
        {
        }

        public void SetPosition(Vector3 position)
        {
        }

        public void SetRemoved()
        {
        }

        public void SetRotation(Quaternion quaternion)
        {
        }

        public void StartMovement()
        {
            
        }

        public void StopMovement()
        {
        }

        public void TriggerAnimator(string triggerName)
        {
        }

        /// <summary>
        /// Reports never dead and not damageable; TakeDamage and Die below do nothing either way.
        /// </summary>
        public bool IsDead() => false;

        public async Task<bool> IsDeadAsync() => false;

        public bool CanTakeDamage() => false;

        public bool CanTakeHeal() => false;
        
        public void TakeDamage(IArenaEntity from, float damage, bool shouldReveal = true)
        {
            
        }

        public void TakeHeal(IArenaEntity from, float heal)
        {
            
        }
        
        public bool CanDie() => false;

        public void Die(IArenaEntity suspect)
        {
            
        }
        
        /// <summary>
        /// Damage passes through unchanged, though TakeDamage ignores it anyway.
        /// </summary>
        public virtual float ReduceDamage(float inputDamage)
        {
            return inputDamage;
        }

        public virtual float AmplifyHeal(float inputHeal)
        {
            return inputHeal;
        }

        /// <summary>
        /// Both HP values are 0 even though IsDead is false, so HP cannot tell whether this prop is
        /// alive.
        /// </summary>
        public virtual float GetMaxHp()
        {
            return 0;
        }

        public virtual float GetCurrentHp()
        {
            return 0;
        }

        public virtual bool EvadeHit()
        {
            return false;
        }

        public virtual float GetAttackDamage()
        {
            return 0;
        }
        /// <summary>
        /// Same effect as setting the public ID property.
        /// </summary>
        public void SetID(int ID)
        {
            this.ID = ID;
        }
        
        public void ShowBushGraphic(bool canSeeThrough)
        {
            
        }

        public void HideBushGraphic()
        {
            
        }
        
        public virtual void MoveToPosition(Vector3 position, float speed,
            bool playMoveAnimation = true, float moveAnimationSpeed = 1, bool force = false)
        {
            
        }
        
        /// <summary>
        /// Not a valid target, unlike LevelCrateProp, which returns true.
        /// </summary>
        public virtual bool CanBeTargeted() => false;
    }
}
