/*
 * Owns the UIFrame for this gameplay scene and lets network events open and close its windows.
 * Initialize initializes the frame, then walks the direct children of four layer holders. It
 * registers each window or panel controller under its GameObject name and deactivates every child.
 * OpenWindow and CloseWindow can be called directly or through OpenWindow and CloseWindow events
 * on the soleSurvivalGameplay channel, which are listened to from Awake until OnDestroy. Windows
 * can only be opened by name after Initialize has registered them.
 */
using deVoid.UIFramework;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    [RequireComponent(typeof(UIFrame))]
    public class PvpGameplayUIManager : MonoBehaviour
    {
        private UIFrame uiFrame;
        [SerializeField]
        private Transform windowLayerHolder;
        [SerializeField]
        private Transform panelLayerHolder;
        [SerializeField]
        private Transform priorityWindowLayerHolder;
        [SerializeField]
        private Transform priorityPanelLayerHolder;

        /// <summary>
        /// Fetches the required UIFrame on demand, so the property can be polled before Initialize
        /// runs; it reports the frame's own Initialized flag.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                if (uiFrame == null)
                {
                    uiFrame = GetComponent<UIFrame>();
                }
                return uiFrame.Initialized;
            }
        }

        private void Awake()
        {
            // These listeners last for the component's whole lifetime, from Awake to OnDestroy,
            // not just while initialized.
            ArenaNetworkEventManager.soleSurvivalGameplay.RegisterListener(PvpGameplayEventID.OpenWindow, OnOpenWindow);
            ArenaNetworkEventManager.soleSurvivalGameplay.RegisterListener(PvpGameplayEventID.CloseWindow, OnCloseWindow);
        }

        private void OnDestroy()
        {
            ArenaNetworkEventManager.soleSurvivalGameplay.RemoveListener(PvpGameplayEventID.OpenWindow, OnOpenWindow);
            ArenaNetworkEventManager.soleSurvivalGameplay.RemoveListener(PvpGameplayEventID.CloseWindow, OnCloseWindow);
        }

        private void OnOpenWindow(object obj)
        {
            // The payload must be OpenWindowEventData; its properties are passed through and may
            // be null.
            var data = (OpenWindowEventData)obj;
            OpenWindow(data.windowName, data.properties);
        }

        private void OnCloseWindow(object obj)
        {
            // The payload must be CloseWindowEventData.
            var data = (CloseWindowEventData)obj;
            CloseWindow(data.windowName);
        }

        public void Initialize()
        {
            if (uiFrame == null)
            {
                uiFrame = GetComponent<UIFrame>();
            }

            Debug.Log("Initialize UI");
            uiFrame.Initialize();

            var windowCount = windowLayerHolder.childCount;
            var priorityWindowCount = priorityWindowLayerHolder.childCount;
            var panelCount = panelLayerHolder.childCount;
            var priorityPanelCount = priorityPanelLayerHolder.childCount;

            for (int i = 0; i < windowCount; i++)
            {
                var child = windowLayerHolder.GetChild(i);
                // Children without a window controller are not registered but are still
                // deactivated below.
                if (child.TryGetComponent<IWindowController>(out var window))
                {
                    // The child's GameObject name becomes the id that OpenWindow and CloseWindow
                    // take, so renaming a child changes the name callers must pass.
                    uiFrame.RegisterWindow<IWindowController>(child.name, window);
                }

                // Every child starts inactive, whether registered or not.
                child.gameObject.SetActive(false);
            }

            for (int i = 0; i < priorityWindowCount; i++)
            {
                var child = priorityWindowLayerHolder.GetChild(i);
                if (child.TryGetComponent<IWindowController>(out var window))
                {
                    // Priority windows are registered exactly like normal windows; only the holder
                    // they are read from differs.
                    uiFrame.RegisterWindow<IWindowController>(child.name, window);
                }

                child.gameObject.SetActive(false);
            }

            for (int i = 0; i < panelCount; i++)
            {
                var child = panelLayerHolder.GetChild(i);
                if (child.TryGetComponent<IPanelController>(out var panel))
                {
                    // Panels register through IPanelController under the child name, in the same
                    // way as windows.
                    uiFrame.RegisterPanel<IPanelController>(child.name, panel);
                }

                child.gameObject.SetActive(false);
            }

            for (int i = 0; i < priorityPanelCount; i++)
            {
                var child = priorityPanelLayerHolder.GetChild(i);
                if (child.TryGetComponent<IPanelController>(out var panel))
                {
                    uiFrame.RegisterPanel<IPanelController>(child.name, panel);
                }

                child.gameObject.SetActive(false);
            }
        }

        public void OpenWindow(string windowName, WindowProperties properties = null)
        {
            // Properties default to null when a window is opened without data.
            uiFrame.OpenWindow(windowName, properties);
        }

        public void CloseWindow(string windowName)
        {
            uiFrame.CloseWindow(windowName);
        }
    }
}
