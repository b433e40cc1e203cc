// Stand-in for FishNet (networking library): the generated serializer table, built at run time from the game's Write*/Read* extension methods.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FishNet.Serializing.Generated
{
    /// <summary>
    /// Writers and readers are found by reflection over the loaded assemblies the first time a type
    /// is missing. FishNet generates its serializers at compile time, so a missing Write or Read
    /// extension method fails at run time here rather than at build time.
    /// </summary>
    public static class GeneratedSerializers
    {
        private static readonly Dictionary<Type, Delegate> writers = new Dictionary<Type, Delegate>();
        private static readonly Dictionary<Type, Delegate> readers = new Dictionary<Type, Delegate>();
        private static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        public static Action<Writer, T> GetWriter<T>()
        {
            if (!writers.ContainsKey(typeof(T)))
            {
                Scan();
            }
            if (writers.TryGetValue(typeof(T), out var d))
            {
                return (Action<Writer, T>)d;
            }
            throw new InvalidOperationException($"No writer for type {typeof(T).FullName}: declare a Write{typeof(T).Name}(this Writer, {typeof(T).Name}) extension method.");
        }

        public static Func<Reader, T> GetReader<T>()
        {
            if (!readers.ContainsKey(typeof(T)))
            {
                Scan();
            }
            if (readers.TryGetValue(typeof(T), out var d))
            {
                return (Func<Reader, T>)d;
            }
            throw new InvalidOperationException($"No reader for type {typeof(T).FullName}: declare a Read{typeof(T).Name}(this Reader) extension method.");
        }

        private static void Scan()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var name = assembly.GetName().Name;
                if (!scanned.Add(assembly) || name.StartsWith("System") || name.StartsWith("Microsoft") || name.StartsWith("Newtonsoft") || name == "netstandard" || name == "mscorlib")
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, t => t != null);
                }
                foreach (var type in types)
                {
                    if (!type.IsAbstract || !type.IsSealed || !type.IsDefined(typeof(ExtensionAttribute), false))
                    {
                        continue;
                    }
                    foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (method.IsGenericMethodDefinition || !method.IsDefined(typeof(ExtensionAttribute), false))
                        {
                            continue;
                        }
                        var parameters = method.GetParameters();
                        if (method.Name.StartsWith("Write") && parameters.Length == 2 && parameters[0].ParameterType == typeof(Writer) && method.ReturnType == typeof(void))
                        {
                            var t = parameters[1].ParameterType;
                            writers.TryAdd(t, method.CreateDelegate(typeof(Action<,>).MakeGenericType(typeof(Writer), t)));
                        }
                        else if (method.Name.StartsWith("Read") && parameters.Length == 1 && parameters[0].ParameterType == typeof(Reader) && method.ReturnType != typeof(void))
                        {
                            var t = method.ReturnType;
                            readers.TryAdd(t, method.CreateDelegate(typeof(Func<,>).MakeGenericType(typeof(Reader), t)));
                        }
                    }
                }
            }
        }
    }
}
