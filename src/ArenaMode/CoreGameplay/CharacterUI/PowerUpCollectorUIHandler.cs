/*
 * Shows how many power-ups the character has collected, on a head text that hides when the count
 * is zero. Awake hides the text and subscribes to the PowerUpCollector's count event. Each event
 * updates visibility and text. OnDestroy unsubscribes again.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [RequireComponent(typeof(PowerUpCollector))]
    public class PowerUpCollectorUIHandler : MonoBehaviour
    {
        private CharacterHeadUI headUI;
        private PowerUpCollector powerUpCollector;

        private CharacterHeadUI HeadUI
        {
            get
            {
                if (headUI == null)
                {
                    headUI = GetComponentInChildren<CharacterHeadUI>();
                }
                return headUI;
            }
        }

        private void Awake()
        {
            // The text starts hidden until the first count event arrives.
            HeadUI.textPowerUpCollected.gameObject.SetActive(false);
            powerUpCollector = GetComponent<PowerUpCollector>();
            powerUpCollector.onPowerUpCountChanged += OnPowerUpCountChanged;
        }

        private void OnDestroy()
        {
            powerUpCollector.onPowerUpCountChanged -= OnPowerUpCountChanged;
        }

        private void OnPowerUpCountChanged(int count)
        {
            // A count of 0 hides the label, and any other value, negative included, shows it.
            HeadUI.textPowerUpCollected.gameObject.SetActive(count != 0);
            HeadUI.textPowerUpCollected.text = $"{count}";
        }


    }
}
