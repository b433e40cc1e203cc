/*
 * Static registry mapping a type to one service instance, filled with Register and read with
 * GetService.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode
{
    public static class ArenaServiceLocator
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static void Register<T>(T service)
        {
            // Keyed by the type argument, not the object's runtime type; a later call for the same
            // type replaces the earlier service.
            services[typeof(T)] = service;
        }

        public static T GetService<T>()
        {
            if (services.TryGetValue(typeof(T), out var service))
            {
                return (T)service;
            }

            Debug.LogError($"Service [{typeof(T).Name}] is not registered");
            return default;
        }
    }
}
