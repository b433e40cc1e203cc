// Stand-in for UnityEngine (Unity engine): serialized fields and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Get(Type type)
        {
            if (s_Cache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    // Auto-property backing fields are copied only for types in this stub
                    // assembly, so stub components such as Rigidbody keep their property values.
                    // Fields of game types still need to be public or marked [SerializeField], as
                    // in Unity.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference)) || (stub && f.IsDefined(typeof(CompilerGeneratedAttribute)))) list.Add(f);
                }
            }
            found = list.ToArray();
            s_Cache[type] = found;
            return found;
        }

        internal static bool IsReference(FieldInfo f) => f.IsDefined(typeof(SerializeReference));

        internal static bool IsSerializableClass(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);

        internal static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }

    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = original.CloneObject();
                if (copy == null)
                {
                    copy = (Object)SerializedFields.NewInstance(original.GetType());
                    CopyFields(original, copy, map, 0);
                }
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) so.Init();
                return copy;
            }
            var root = original as GameObject ?? ((Component)original).gameObject;
            bool prevAsset = GameObject.s_CreatingAsset, prevSuspended = GameObject.s_Suspended;
            GameObject.s_CreatingAsset = false;
            GameObject.s_Suspended = true;
            GameObject clone;
            try
            {
                clone = CloneTree(root, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
                }
                clone.name = root.name + "(Clone)";
                var t = clone.transform;
                if (position.HasValue)
                {
                    if (parent != null) t.SetParent(parent, false);
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent != null)
                {
                    t.SetParent(parent, worldStays);
                }
            }
            finally
            {
                GameObject.s_CreatingAsset = prevAsset;
                GameObject.s_Suspended = prevSuspended;
            }
            clone.RefreshTree();
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.SetActive(src.activeSelf);
            map[src] = dst;
            foreach (var comp in src.m_Components)
            {
                if (comp.m_Destroyed) continue;
                if (comp is Transform st)
                {
                    if (st is RectTransform) dst.AddComponent(st.GetType());
                    var dt = dst.transform;
                    dt.m_LocalPosition = st.m_LocalPosition;
                    dt.m_LocalRotation = st.m_LocalRotation;
                    dt.m_LocalScale = st.m_LocalScale;
                    map[st] = dt;
                }
                else
                {
                    map[comp] = dst.AddComponentRaw(comp.GetType());
                }
            }
            foreach (var child in src.transform.m_Children)
            {
                var c = CloneTree(child.gameObject, map);
                c.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(c.transform);
            }
            return dst;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields.Get(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), f.FieldType, SerializedFields.IsReference(f), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object value, Type declared, bool byReference, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal) return value;
            if (depth > 10) return Skip;
            // Arrays and lists nested inside other arrays or lists are copied here too, while
            // Unity's serializer does not handle a collection of collections.
            if (value is Array arr)
            {
                var et = type.GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    var v = CopyValue(arr.GetValue(i), et, byReference, map, depth + 1);
                    if (v == Skip) return Skip;
                    copy.SetValue(v, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    var v = CopyValue(item, et, byReference, map, depth + 1);
                    if (v == Skip) return Skip;
                    copy.Add(v);
                }
                return copy;
            }
            if (type.IsValueType)
            {
                if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine")) return value;
                if (!SerializedFields.IsSerializableClass(type)) return Skip;
                CopyFields(value, value, map, depth + 1);
                return value;
            }
            if (!byReference && !SerializedFields.IsSerializableClass(type)) return Skip;
            // Each [SerializeReference] field gets its own new instance, so two fields that share
            // one object end up with separate copies. Unity keeps such shared references shared
            // within the host object.
            var obj = SerializedFields.NewInstance(type);
            CopyFields(value, obj, map, depth + 1);
            return obj;
        }
    }
}
