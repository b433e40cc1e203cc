/*
 * A pooled floating text. Release hides and parks it, SetData places and styles it, and
 * AnimationShow moves it, fades it in and reports completion after a fixed delay.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class WorldEventText : MonoBehaviour
    {
        [SerializeField] protected TMP_Text text;
        public virtual void Release()
        {
            gameObject.SetActive(false);
            transform.position = Vector3.one * 1000f;
        }

        public virtual void SetData(Vector3 position, string content, Color color)
        {
            transform.position = position;
            text.text = content;
            text.color = color;
        }

        public virtual async void AnimationShow(System.Action callback = null)
        {
            // DOMoveY tweens the world Y to 0.3 over 0.6 seconds, rather than moving it by 0.3.
            transform.DOMoveY(0.3f, 0.6f).SetEase(Ease.InSine);

            Color textColor = text.color;
            textColor.a = 0;

            // Alpha rises from 0 to 1 over 0.1 seconds and keeps the RGB values set by SetData.
            DOVirtual.Float(0f, 1f, 0.1f, value =>
            {
                textColor.a = value;
                text.color = textColor;
            }).SetEase(Ease.InSine);

            gameObject.SetActive(true);

            // The 650 ms delay outlasts the 0.6 second move before the callback fires.
            await UniTask.Delay(650);
        
            callback?.Invoke();
        }
    }
}
