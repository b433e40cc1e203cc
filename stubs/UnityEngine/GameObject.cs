// Stand-in for UnityEngine (Unity engine): GameObject (components, activation, tag, layer).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_Live = new List<GameObject>();
        [ThreadStatic] internal static bool s_CreatingAsset;
        [ThreadStatic] internal static bool s_Suspended;

        internal readonly List<Component> m_Components = new List<Component>();
        internal readonly bool m_IsAsset;
        internal Transform m_Transform;
        bool m_ActiveSelf = true;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_IsAsset = s_CreatingAsset;
            if (!m_IsAsset) s_Live.Add(this);
            m_Transform = new Transform();
            Attach(m_Transform);
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
        /// <summary>
        /// Any string is accepted as a tag and any int as a layer. Unity rejects tags that are not
        /// defined in the project and layers outside 0 to 31 with an error.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }
        public int layer { get => m_Layer; set => m_Layer = value; }

        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            RefreshTree();
        }

        internal void RefreshTree()
        {
            if (m_IsAsset || m_Destroyed || s_Suspended) return;
            foreach (var c in m_Components.ToArray()) if (c is Behaviour b) b.RefreshState();
            foreach (var child in m_Transform.m_Children.ToArray()) child.m_GameObject.RefreshTree();
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType == typeof(RectTransform) || componentType.IsSubclassOf(typeof(RectTransform)))
            {
                if (m_Transform is RectTransform existing) return existing;
                var rt = (RectTransform)Activator.CreateInstance(componentType, true);
                rt.m_GameObject = this;
                m_Transform.ReplaceWith(rt);
                m_Components[m_Components.IndexOf(m_Transform)] = rt;
                m_Transform = rt;
                return rt;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var t = req.m_Type0;
                if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            }
            return AddComponentRaw(componentType);
        }

        internal Component AddComponentRaw(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (!m_IsAsset && c is Collider col) Physics.Register(col);
            if (!m_IsAsset && c is Behaviour b)
            {
                PlayerLoop.Register(b);
                if (!s_Suspended) b.RefreshState();
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (var child in m_Transform.m_Children)
            {
                c = child.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var list = new List<T>(); Collect(typeof(T), list, includeInactive); return list.ToArray(); }

        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                var c = t.m_GameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        void Collect<T>(Type type, List<T> results, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) results.Add((T)(object)c);
            foreach (var child in m_Transform.m_Children) child.m_GameObject.Collect(type, results, includeInactive);
        }

        internal void DestroyTree(bool detach)
        {
            if (m_Destroyed) return;
            bool wasActive = activeInHierarchy;
            foreach (var child in m_Transform.m_Children.ToArray()) child.m_GameObject.DestroyTree(false);
            foreach (var c in m_Components.ToArray())
            {
                if (c is Behaviour b) b.Teardown(wasActive);
                c.m_Destroyed = true;
            }
            if (detach && m_Transform.m_Parent != null) m_Transform.m_Parent.m_Children.Remove(m_Transform);
            m_Destroyed = true;
            s_Live.Remove(this);
        }
    }
}
