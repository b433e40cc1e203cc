// Stand-in for deVoid UI Framework (deVoid.UIFramework): a window shown with its properties by activating its GameObject.
using UnityEngine;

namespace deVoid.UIFramework
{
    public abstract class AWindowController<TProps> : MonoBehaviour, IWindowController where TProps : IWindowProperties
    {
        [SerializeField]
        private TProps properties;

        public string ScreenId { get; set; }
        public bool IsVisible { get; private set; }

        protected TProps Properties
        {
            get { return properties; }
            set { properties = value; }
        }

        protected virtual void Awake()
        {
            AddListeners();
        }

        protected virtual void OnDestroy()
        {
            RemoveListeners();
        }

        protected virtual void AddListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }

        protected virtual void OnPropertiesSet()
        {
        }

        protected virtual void WhileHiding()
        {
        }

        public void Show(IWindowProperties props = null)
        {
            if (props != null)
            {
                if (!(props is TProps typedProps))
                {
                    Debug.LogError($"Properties passed to window {ScreenId} have type {props.GetType()} instead of {typeof(TProps)}");
                    return;
                }
                Properties = typedProps;
            }

            OnPropertiesSet();
            IsVisible = true;
            // This stub shows the window at once. In the real framework the window can play an
            // in-transition first, and IsVisible is set only when that transition finishes.
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            WhileHiding();
            IsVisible = false;
            gameObject.SetActive(false);
        }
    }

    public abstract class AWindowController : AWindowController<WindowProperties>
    {
    }
}
