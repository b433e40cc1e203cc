/*
 * Shows floating damage and heal text from gameplay events. It pulls WorldEventText objects from a
 * pool, fills in position, text and color, and plays the show animation, whose callback returns
 * each object to the pool. Listeners are registered in Awake and removed in OnDestroy, while the
 * pool is built in Start, so the handlers depend on Start having run.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Pool;

namespace ArenaMode.CoreGameplay
{
    public class CoreGameplayEventTextService : MonoBehaviour
    {
        [SerializeField] private WorldEventText textObject;
        [SerializeField] private Transform textHolder;

        [Space]
        [SerializeField] private int defaultTextCount = 100;
        [SerializeField] private int maxTextCount = 250;

        [Space]
        [SerializeField] private Color damageColor;
        [SerializeField] private Color missedColor;
        [SerializeField] private Color healColor;

        private ObjectPool<WorldEventText> textPool;

        protected virtual void Awake()
        {
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.TextServiceShowDamage, OnShowDamageText);
            ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.TextServiceShowHeal, OnShowHealText);
        }

        protected virtual void OnDestroy()
        {
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.TextServiceShowDamage, OnShowDamageText);
            ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.TextServiceShowHeal, OnShowHealText);
        }

        protected void Start()
        {
            // With collectionCheck true, releasing a text that is already pooled throws. Capacity
            // starts at defaultTextCount, and a released text is destroyed once maxTextCount
            // inactive texts are held.
            textPool = new ObjectPool<WorldEventText>(CreateText, OnGetText, OnReleaseText, OnDestroyText,
                        true, defaultTextCount, maxTextCount);
        }

        protected virtual void OnShowDamageText(object obj)
        {
            WorldEventDamageTextData data = (WorldEventDamageTextData)obj;
            
            WorldEventText textObj = textPool.Get();
            string content = data.text;

            // A miss takes priority over a crit: text "25" with isCrit becomes "25 CRIT", but with
            // isMissed it becomes "Missed" in missedColor whatever isCrit is.
            if (data.isMissed)
            {
                content = "Missed";
            }
            else if (data.isCrit)
            {
                content += " CRIT";
            }

            Color color = data.isMissed ? missedColor : damageColor;
            textObj.SetData(data.position, content, color);

            // The text goes back to the pool only when the animation callback runs, so it stays
            // out of the pool for the whole animation.
            textObj.AnimationShow(
                callback: () =>
                {
                    textPool.Release(textObj);
                }
            );
        }

        protected virtual void OnShowHealText(object obj)
        {
            WorldEventTextData data = (WorldEventTextData)obj;
            
            WorldEventText textObj = textPool.Get();
            textObj.SetData(data.position, data.text, healColor);

            textObj.AnimationShow(
                callback: () =>
                {
                    textPool.Release(textObj);
                }
            );
        }

        #region Pool Function
        private WorldEventText CreateText()
        {
            // New texts start parked and inactive through Release, the same state that the release
            // action restores.
            WorldEventText text = Instantiate(textObject, Vector3.one * 1000, Quaternion.identity);
            text.transform.SetParent(textHolder);
            text.Release();
            return text;
        }

        /// <summary>
        /// Nothing is needed here, because AnimationShow activates the object.
        /// </summary>
        private void OnGetText(WorldEventText text)
        {
        }

        private void OnReleaseText(WorldEventText text)
        {
            text.Release();
        }

        private void OnDestroyText(WorldEventText text)
        {
            Destroy(text.gameObject);
        }
        #endregion
    }
}
