// Stand-in for UnityEngine (Unity engine): resolves asset type names across the loaded assemblies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class TypeFinder
    {
        static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();
        static bool s_LoadedReferences;

        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (s_Cache.TryGetValue(name, out var found)) return found;
            found = Search(name);
            if (found == null && !s_LoadedReferences)
            {
                s_LoadedReferences = true;
                LoadReferences();
                found = Search(name);
            }
            if (found != null) s_Cache[name] = found;
            return found;
        }

        static Type Search(string name)
        {
            Type shortMatch = null;
            bool ambiguous = false;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (var t in types)
                {
                    if (t.FullName == name) return t;
                    if (t.Name == name && !t.IsNested)
                    {
                        if (shortMatch != null && shortMatch != t) ambiguous = true;
                        shortMatch = t;
                    }
                }
            }
            if (ambiguous) Debug.LogError("Resources: ambiguous type name " + name + ", use the full name");
            return ambiguous ? null : shortMatch;
        }

        static void LoadReferences()
        {
            var seen = new HashSet<string>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) seen.Add(asm.GetName().Name);
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
            {
                foreach (var reference in queue.Dequeue().GetReferencedAssemblies())
                {
                    if (!seen.Add(reference.Name)) continue;
                    try { queue.Enqueue(Assembly.Load(reference)); }
                    catch (Exception) { }
                }
            }
        }
    }
}
