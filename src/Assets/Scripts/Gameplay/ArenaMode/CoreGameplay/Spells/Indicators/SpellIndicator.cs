/*
 * Base indicator behaviour: holds the data and spell, copies an assigned transform's position each
 * LateUpdate, and toggles visibility. Show aims the indicator along the owner's facing only on the
 * first Show after a Hide. Remove sets isDestroyed before the deferred Destroy, so Show, Hide,
 * AssignTransform and LateUpdate do nothing from then on.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class SpellIndicator : MonoBehaviour, ISpellIndicator
    {
        public ISpellIndicatorData Data { get; protected set; }
        public Transform FollowTransform { get; protected set; }

        protected bool isDestroyed;

        protected IArenaSpell spell;

        private bool isStartedShow;

        public virtual void SetData(ISpellIndicatorData data, IArenaSpell spell)
        {
            Data = data;
            this.spell = spell;
        }

        protected virtual void LateUpdate()
        {
            if (isDestroyed) return;
            // A destroyed Transform tests false here, so following stops once the followed object
            // is gone.
            if (FollowTransform)
            {
                transform.position = FollowTransform.position;
            }
        }

        public virtual void Hide()
        {
            if (isDestroyed) return;
            gameObject.SetActive(false);
            isStartedShow = false;
        }

        protected virtual void StartShow()
        {
            if (isStartedShow)
            {
                return;
            }

            isStartedShow = true;
            if (spell != null && spell.SpellOwner != null)
            {
                // FaceDirection's x and z are packed into a Vector2 that widens to (x, z, 0), so
                // overrides read the planar direction from x and y.
                SetDirection(new Vector2(spell.SpellOwner.Transform.FaceDirection.x,
                    spell.SpellOwner.Transform.FaceDirection.z));
            }
        }

        public virtual void Show()
        {
            if (isDestroyed) return;
            StartShow();
            gameObject.SetActive(true);
        }

        public virtual void SetDirection(Vector3 direction)
        {
            //Override
        }

        public virtual void AssignTransform(Transform transform)
        {
            if (isDestroyed) return;
            FollowTransform = transform;
        }

        public void Remove()
        {
            isDestroyed = true;
            Destroy(gameObject);
        }
    }
}
