// Stand-in for UnityEngine (Unity engine): Component, Behaviour, MonoBehaviour.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);

        internal void DestroyComponent()
        {
            if (m_Destroyed) return;
            if (this is Behaviour b) b.Teardown(m_GameObject != null && m_GameObject.activeInHierarchy);
            m_GameObject?.m_Components.Remove(this);
            m_Destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        internal bool m_Awoken, m_Started, m_EnabledCalled;

        public bool enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; RefreshState(); } }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

        internal void RefreshState()
        {
            var go = m_GameObject;
            if (m_Destroyed || go == null || go.m_IsAsset || GameObject.s_Suspended) return;
            if (!go.activeInHierarchy)
            {
                if (m_EnabledCalled) { m_EnabledCalled = false; Messages.Send(this, "OnDisable"); }
                return;
            }
            if (!m_Awoken)
            {
                m_Awoken = true;
                Messages.Send(this, "Awake");
                if (m_Destroyed) return;
            }
            bool want = m_Enabled && go.activeInHierarchy;
            if (want != m_EnabledCalled)
            {
                m_EnabledCalled = want;
                Messages.Send(this, want ? "OnEnable" : "OnDisable");
            }
        }

        internal void Teardown(bool wasActive)
        {
            if (m_EnabledCalled) { m_EnabledCalled = false; Messages.Send(this, "OnDisable"); }
            if (m_Awoken) Messages.Send(this, "OnDestroy");
        }
    }

    /// <summary>
    /// MonoBehaviour adds nothing to Behaviour in this stub, unlike Unity, where it also provides
    /// coroutines, Invoke and print.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
    }
}
