// Stand-in for UnityEngine (Unity engine): Resources loading from JSON assets (prefabs and ScriptableObjects).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// Assets are read from JSON files under this folder, unlike Unity, which loads them from
        /// the built project.
        /// </summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static string Normalize(string path)
        {
            path = (path ?? "").Replace('\\', '/').Trim().Trim('/');
            if (path.StartsWith("Resources/")) path = path.Substring("Resources/".Length);
            if (path.EndsWith(".json")) path = path.Substring(0, path.Length - 5);
            return path;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => As(LoadAsset(path), systemTypeInstance);

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var result = new List<T>();
            var dir = Path.Combine(Root, Normalize(path));
            if (!Directory.Exists(dir)) return result.ToArray();
            var files = Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var f in files)
            {
                if (As(LoadAsset(Path.GetRelativePath(Root, f)), typeof(T)) is T o) result.Add(o);
            }
            return result.ToArray();
        }

        internal static void UnloadAll() => s_Cache.Clear();

        static Object As(Object asset, Type type)
        {
            if (asset == null || type == null) return asset;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
            return null;
        }

        static Object LoadAsset(string path)
        {
            path = Normalize(path);
            if (s_Cache.TryGetValue(path, out var cached) && cached != null) return cached;
            var file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            JObject json;
            try { json = JObject.Parse(File.ReadAllText(file)); }
            catch (Exception e) { Debug.LogError($"Resources: cannot parse {file}: {e.Message}"); return null; }
            var name = Path.GetFileName(path);
            return AssetReader.Read(json, name, o => s_Cache[path] = o);
        }
    }
}
