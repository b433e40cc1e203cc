// Stand-in for deVoid UI Framework (deVoid.UIFramework): the frame that opens and closes registered windows by id.
using System.Collections.Generic;
using UnityEngine;

namespace deVoid.UIFramework
{
    public class UIFrame : MonoBehaviour
    {
        private readonly Dictionary<string, IWindowController> windows = new Dictionary<string, IWindowController>();
        private readonly Dictionary<string, IPanelController> panels = new Dictionary<string, IPanelController>();

        public bool Initialized { get; private set; }
        public IWindowController CurrentWindow { get; private set; }

        public void Initialize()
        {
            // This stub only sets the flag. The real UIFrame also finds its panel and window
            // layers here.
            Initialized = true;
        }

        public void RegisterWindow<TWindow>(string screenId, TWindow controller) where TWindow : IWindowController
        {
            controller.ScreenId = screenId;
            windows[screenId] = controller;
        }

        public void RegisterPanel<TPanel>(string screenId, TPanel controller) where TPanel : IPanelController
        {
            controller.ScreenId = screenId;
            panels[screenId] = controller;
        }

        public void OpenWindow(string screenId, IWindowProperties properties = null)
        {
            if (!windows.TryGetValue(screenId, out var window))
            {
                Debug.LogError($"[UIFrame] Window {screenId} is not registered");
                return;
            }

            // This stub hides the current window directly. The real frame goes through its window
            // layer, which also keeps a history, a queue and popups.
            if (CurrentWindow != null && CurrentWindow != window && CurrentWindow.IsVisible)
            {
                CurrentWindow.Hide();
            }
            CurrentWindow = window;
            window.Show(properties);
        }

        public void CloseWindow(string screenId)
        {
            if (!windows.TryGetValue(screenId, out var window))
            {
                Debug.LogError($"[UIFrame] Window {screenId} is not registered");
                return;
            }

            window.Hide();
            if (CurrentWindow == window)
            {
                CurrentWindow = null;
            }
        }
    }
}
