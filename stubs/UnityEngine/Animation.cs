// Stand-in for UnityEngine (Unity engine): Animator and its controller (store parameters, animate nothing).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        [SerializeField] internal RuntimeAnimatorController m_Controller;
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        /// <summary>
        /// Parameters are only kept in a dictionary, so setting a trigger, bool, float or integer
        /// starts no animation or transition here, unlike Unity.
        /// </summary>
        public void SetTrigger(string name) => m_Parameters[name] = true;
        public void ResetTrigger(string name) => m_Parameters.Remove(name);
        public void SetBool(string name, bool value) => m_Parameters[name] = value;
        public void SetFloat(string name, float value) => m_Parameters[name] = value;
        public void SetInteger(string name, int value) => m_Parameters[name] = value;
        public object GetParameter(string name) => m_Parameters.TryGetValue(name, out var v) ? v : null;
    }
}
