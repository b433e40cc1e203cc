// Stand-in for UnityEngine (Unity engine): builds prefabs and ScriptableObjects from the JSON asset format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Builds prefabs and ScriptableObjects from a JSON format of this stub's own, whereas Unity
    /// loads them from its serialized asset data; in setting values it also goes past Unity's
    /// serializer, which writes only serialized fields by their exact names.
    /// </summary>
    internal static class AssetReader
    {
        sealed class Context
        {
            public GameObject root;
            public string asset;
        }

        internal static Object Read(JObject json, string name, Action<Object> register)
        {
            bool isPrefab = json["components"] != null || json["children"] != null || json["type"] == null;
            var ctx = new Context { asset = name };
            if (!isPrefab)
            {
                var type = TypeFinder.Find((string)json["type"]);
                if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                {
                    Debug.LogError($"Resources: unknown asset type '{json["type"]}' in {name}");
                    return null;
                }
                var asset = (Object)SerializedFields.NewInstance(type);
                asset.name = name;
                register(asset);
                if (json["fields"] is JObject f) ApplyFields(asset, f, ctx);
                if (asset is ScriptableObject so) so.Init();
                return asset;
            }
            var pending = new List<(Component, JObject)>();
            bool prev = GameObject.s_CreatingAsset;
            GameObject.s_CreatingAsset = true;
            try
            {
                ctx.root = BuildNode(json, name, pending);
                register(ctx.root);
                foreach (var (c, f) in pending) ApplyFields(c, f, ctx);
            }
            finally
            {
                GameObject.s_CreatingAsset = prev;
            }
            return ctx.root;
        }

        static GameObject BuildNode(JObject node, string fallbackName, List<(Component, JObject)> pending)
        {
            var go = new GameObject(fallbackName ?? (string)node["name"] ?? "GameObject");
            var layer = node["layer"];
            if (layer != null) go.layer = layer.Type == JTokenType.String ? LayerMask.NameToLayer((string)layer) : (int)layer;
            if (go.layer < 0)
            {
                Debug.LogError($"Resources: unknown layer '{layer}' on {go.name}");
                go.layer = 0;
            }
            if (node["tag"] != null) go.tag = (string)node["tag"];
            if (node["active"] != null) go.SetActive((bool)node["active"]);
            var t = go.transform;
            if (node["position"] != null) t.m_LocalPosition = (Vector3)ConvertValue(node["position"], typeof(Vector3), false, null);
            if (node["rotation"] != null) t.m_LocalRotation = (Quaternion)ConvertValue(node["rotation"], typeof(Quaternion), false, null);
            if (node["scale"] != null) t.m_LocalScale = (Vector3)ConvertValue(node["scale"], typeof(Vector3), false, null);
            if (node["components"] is JArray comps)
            {
                foreach (JObject c in comps)
                {
                    var type = TypeFinder.Find((string)c["type"]);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError($"Resources: unknown component type '{c["type"]}' on {go.name}");
                        continue;
                    }
                    var comp = typeof(Transform).IsAssignableFrom(type) ? go.AddComponent(type) : go.AddComponentRaw(type);
                    var fields = c["fields"] as JObject ?? new JObject();
                    if (c["enabled"] != null) fields["enabled"] = c["enabled"];
                    pending.Add((comp, fields));
                }
            }
            foreach (var comp in go.m_Components.ToArray())
            {
                // Only the first type named by each RequireComponent is added here, while Unity
                // adds each of the up to three types the attribute can name.
                foreach (RequireComponent req in comp.GetType().GetCustomAttributes(typeof(RequireComponent), true))
                {
                    var rt = req.m_Type0;
                    if (rt != null && !rt.IsAbstract && go.GetComponent(rt) == null) go.AddComponent(rt);
                }
            }
            if (node["children"] is JArray children)
            {
                foreach (JObject child in children)
                {
                    var c = BuildNode(child, null, pending);
                    c.transform.m_Parent = t;
                    go.transform.m_Children.Add(c.transform);
                }
            }
            return go;
        }

        static void ApplyFields(object target, JObject fields, Context ctx)
        {
            var type = target.GetType();
            var all = SerializedFields.Get(type);
            foreach (var prop in fields.Properties())
            {
                if (prop.Name == "$type") continue;
                var f = FindField(all, prop.Name);
                try
                {
                    if (f != null)
                    {
                        var v = ConvertValue(prop.Value, f.FieldType, SerializedFields.IsReference(f), ctx);
                        if (v != null || !f.FieldType.IsValueType) f.SetValue(target, v);
                        continue;
                    }
                    // When no field matches, a public writable property is set instead, which
                    // Unity's serializer never does, since it stores fields only.
                    var p = type.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (p != null && p.CanWrite)
                    {
                        var v = ConvertValue(prop.Value, p.PropertyType, false, ctx);
                        if (v != null || !p.PropertyType.IsValueType) p.SetValue(target, v);
                        continue;
                    }
                    Debug.LogWarning($"Resources: {ctx.asset}: no serialized field '{prop.Name}' on {type.Name}");
                }
                catch (Exception e)
                {
                    Debug.LogError($"Resources: {ctx.asset}: cannot set {type.Name}.{prop.Name}: {e.Message}");
                }
            }
        }

        static FieldInfo FindField(FieldInfo[] all, string name)
        {
            foreach (var f in all) if (f.Name == name) return f;
            // After an exact match fails, a case-insensitive match is taken, unlike Unity's
            // serializer, which matches field names exactly.
            foreach (var f in all) if (string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) return f;
            return null;
        }

        static float F(JToken t) => t.Value<float>();

        static object ConvertValue(JToken tok, Type type, bool byRef, Context ctx)
        {
            if (tok == null || tok.Type == JTokenType.Null) return null;
            var under = Nullable.GetUnderlyingType(type);
            if (under != null) type = under;
            if (type == typeof(string)) return tok.Type == JTokenType.String ? (string)tok : tok.ToString();
            if (type.IsEnum)
            {
                if (tok.Type == JTokenType.String) return Enum.Parse(type, (string)tok, true);
                return Enum.ToObject(type, tok.Value<long>());
            }
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(((JValue)tok).Value, type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector3)) return tok is JArray a3 ? new Vector3(F(a3[0]), F(a3[1]), a3.Count > 2 ? F(a3[2]) : 0f) : new Vector3(F(tok["x"]), F(tok["y"]), tok["z"] != null ? F(tok["z"]) : 0f);
            if (type == typeof(Vector2)) return tok is JArray a2 ? new Vector2(F(a2[0]), F(a2[1])) : new Vector2(F(tok["x"]), F(tok["y"]));
            if (type == typeof(Vector2Int)) return tok is JArray i2 ? new Vector2Int((int)i2[0], (int)i2[1]) : new Vector2Int((int)tok["x"], (int)tok["y"]);
            if (type == typeof(Quaternion))
            {
                if (tok is JArray q) return q.Count == 4 ? new Quaternion(F(q[0]), F(q[1]), F(q[2]), F(q[3])) : Quaternion.Euler(F(q[0]), F(q[1]), F(q[2]));
                return new Quaternion(F(tok["x"]), F(tok["y"]), F(tok["z"]), F(tok["w"]));
            }
            if (type == typeof(Color))
            {
                if (tok is JArray ca) return new Color(F(ca[0]), F(ca[1]), F(ca[2]), ca.Count > 3 ? F(ca[3]) : 1f);
                return new Color(F(tok["r"]), F(tok["g"]), F(tok["b"]), tok["a"] != null ? F(tok["a"]) : 1f);
            }
            if (type == typeof(Rect) && tok is JArray r) return new Rect(F(r[0]), F(r[1]), F(r[2]), F(r[3]));
            if (type == typeof(Bounds)) return new Bounds((Vector3)ConvertValue(tok["center"], typeof(Vector3), false, ctx), (Vector3)ConvertValue(tok["size"], typeof(Vector3), false, ctx));
            if (type == typeof(LayerMask))
            {
                if (tok.Type == JTokenType.Integer) return (LayerMask)(int)tok;
                if (tok.Type == JTokenType.String) return (LayerMask)LayerMask.GetMask(((string)tok).Split(','));
                var names = new List<string>();
                foreach (var n in tok) names.Add(((string)n).Trim());
                return (LayerMask)LayerMask.GetMask(names.ToArray());
            }
            if (type.IsArray)
            {
                var et = type.GetElementType();
                var items = tok as JArray ?? new JArray(tok);
                var arr = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(ConvertValue(items[i], et, byRef, ctx), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in tok as JArray ?? new JArray(tok)) list.Add(ConvertValue(item, et, byRef, ctx));
                return list;
            }
            if (tok is JObject o && (o["ref"] != null || o["asset"] != null) || (tok.Type == JTokenType.String && (typeof(Object).IsAssignableFrom(type) || type.IsInterface)))
                return Reference(tok, type, ctx);
            if (tok is JObject obj)
            {
                var t = type;
                if (obj["$type"] != null)
                {
                    t = TypeFinder.Find((string)obj["$type"]);
                    if (t == null || !type.IsAssignableFrom(t)) throw new InvalidOperationException($"unknown or unassignable $type '{obj["$type"]}'");
                }
                if (t.IsAbstract || t.IsInterface) throw new InvalidOperationException($"{t.Name} is abstract: give \"$type\"");
                var instance = SerializedFields.NewInstance(t);
                ApplyFields(instance, obj, ctx);
                return instance;
            }
            return tok.ToObject(type);
        }

        static object Reference(JToken tok, Type type, Context ctx)
        {
            Object found;
            if (tok.Type == JTokenType.String || tok["asset"] != null)
            {
                var path = tok.Type == JTokenType.String ? (string)tok : (string)tok["asset"];
                found = Resources.Load(path, typeof(Object));
                // A missing asset is logged here, whereas Unity's Resources.Load on its own just
                // returns null without an error.
                if (found == null) Debug.LogError($"Resources: {ctx.asset}: missing asset '{path}'");
            }
            else
            {
                if (ctx.root == null) throw new InvalidOperationException("\"ref\" is only valid inside a prefab");
                var path = (string)tok["ref"];
                var t = string.IsNullOrEmpty(path) ? ctx.root.transform : ctx.root.transform.Find(path);
                if (t == null) throw new InvalidOperationException($"no child '{path}'");
                found = t.gameObject;
            }
            if (found == null) return null;
            if (type.IsInstanceOfType(found)) return found;
            var go = found as GameObject ?? (found as Component)?.gameObject;
            if (go == null) return null;
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            var c = go.GetComponent(type);
            if (c == null) Debug.LogError($"Resources: {ctx.asset}: {go.name} has no {type.Name}");
            return c;
        }
    }
}
