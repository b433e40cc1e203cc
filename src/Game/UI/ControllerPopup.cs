/*
 * Holds the most recently awakened popup in a static field so static code can hide its loading
 * bar. Destroying a popup clears the field only if that popup is still the current one.
 */
using UnityEngine;

namespace Game.UI
{
    public class ControllerPopup : MonoBehaviour
    {
        private static ControllerPopup instance;

        [SerializeField]
        private GameObject loadingProcessBar;

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public static void HideLoadingProcessBar()
        {
            if (instance != null && instance.loadingProcessBar != null)
            {
                instance.loadingProcessBar.SetActive(false);
            }
        }
    }
}
