// Stand-in for UnityEngine (Unity engine): ScriptableObject.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            so.Init();
            return so;
        }

        internal void Init()
        {
            Messages.Send(this, "Awake");
            Messages.Send(this, "OnEnable");
        }
    }
}
