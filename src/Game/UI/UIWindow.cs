/*
 * Base class for windows that open when a signal arrives on their configured stream. Before
 * opening, a window hides every other visible window of the same stream category. A static list of
 * live windows, kept from Awake to OnDestroy, is what that search runs over. The OnEnabled and
 * OnDisabled hooks run only while IsVisible is set, regardless of the GameObject's active flag.
 */
using deVoid.UIFramework;
using Doozy.Runtime.Signals;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
    public abstract class UIWindow : MonoBehaviour, IWindowController
    {
        private static readonly List<UIWindow> windows = new List<UIWindow>();

        [SerializeField]
        private string streamCategory = "Window";
        [SerializeField]
        private string streamName;

        private SignalStream stream;
        private SignalReceiver receiver;

        public string ScreenId { get; set; }
        public bool IsVisible { get; private set; }
        protected IWindowProperties Properties { get; private set; }

        protected virtual void Awake()
        {
            windows.Add(this);
            receiver = new SignalReceiver().SetOnSignalCallback(OnSignal);
            stream = SignalsService.GetStream(streamCategory, streamName);
            stream.ConnectReceiver(receiver);

            // A window that was shown before its first Awake stays active, and any other window
            // starts hidden.
            if (!IsVisible)
            {
                gameObject.SetActive(false);
            }
        }

        protected virtual void OnDestroy()
        {
            windows.Remove(this);
            stream?.DisconnectReceiver(receiver);
        }

        protected virtual void OnEnable()
        {
            if (IsVisible)
            {
                OnEnabled();
            }
        }

        protected virtual void OnDisable()
        {
            if (IsVisible)
            {
                OnDisabled();
            }
        }

        protected virtual void OnEnabled()
        {
        }

        protected virtual void OnDisabled()
        {
        }

        private void OnSignal(Signal signal)
        {
            // A copy is iterated so the static list can change while other windows hide.
            foreach (var window in windows.ToArray())
            {
                if (window != this && window.IsVisible && window.streamCategory == streamCategory)
                {
                    window.Hide();
                }
            }
            Show();
        }

        public void Show(IWindowProperties properties = null)
        {
            Properties = properties;
            // Toggling a visible window off first makes a re-show run OnDisabled and then
            // OnEnabled again, so OnEnabled sees the new Properties.
            if (IsVisible)
            {
                gameObject.SetActive(false);
            }
            IsVisible = true;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (!IsVisible)
            {
                return;
            }
            // Deactivating before clearing IsVisible lets OnDisable still call OnDisabled.
            gameObject.SetActive(false);
            IsVisible = false;
        }
    }
}
