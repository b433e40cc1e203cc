/*
 * Base for a spell's on-screen control. Subclasses raise the press and drag callbacks and say
 * whether they act as a button. The base tracks one spell at a time: `SetData` moves the
 * `onChangeState` subscription from the old spell to the new one, and `OnDestroy` drops it. This
 * keeps a replaced or destroyed control from receiving state changes.
 */
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public abstract class BaseSpellUIVirtualController : MonoBehaviour
    {
        public Action<int> onPressDown;
        public Action<int, bool> onPressUp;
        public Action<int, Vector2> onDragging;
        public Action<int, Vector2> onEndDragging;

        private IArenaSpell listeningSpell;

        public abstract bool IsButtonSpell();

        protected abstract void OnSpellStateChange(int spellState);

        /// <summary>
        /// The base class ignores the index. A null spell simply leaves the control subscribed to
        /// nothing.
        /// </summary>
        public virtual void SetData(int index, IArenaSpell spell)
        {
            if (listeningSpell != null)
            {
                listeningSpell.onChangeState -= OnSpellStateChange;
            }
            listeningSpell = spell;
            if (listeningSpell != null)
            {
                listeningSpell.onChangeState += OnSpellStateChange;
            }
        }

        protected virtual void OnDestroy()
        {
            if (listeningSpell != null)
            {
                listeningSpell.onChangeState -= OnSpellStateChange;
            }
        }
    }
}
