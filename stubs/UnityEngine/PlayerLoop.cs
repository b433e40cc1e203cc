// Stand-in for UnityEngine (Unity engine): the frame loop that the host and tests drive.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<(Object obj, float due)> s_PendingDestroy = new List<(Object, float)>();

        public static event Action onUpdate;
        public static event Action onLateUpdate;
        public static event Action onEndOfFrame;
        public static event Action onReset;

        internal static void Register(Behaviour b)
        {
            if (b is MonoBehaviour) s_Behaviours.Add(b);
        }

        internal static void ScheduleDestroy(Object obj, float delay) => s_PendingDestroy.Add((obj, Time.time + Math.Max(0f, delay)));

        /// <summary>
        /// A frame here sends only Start, Update and LateUpdate. Unity also calls FixedUpdate on
        /// its fixed time step, which nothing in this loop does.
        /// </summary>
        public static void Tick(float dt)
        {
            Time.Advance(dt);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            var frame = s_Behaviours.ToArray();
            foreach (var b in frame)
            {
                if (b.m_Destroyed || b.m_Started || !b.m_Awoken || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                Messages.Send(b, "Start");
            }
            Run(frame, "Update");
            Raise(onUpdate);
            Run(frame, "LateUpdate");
            Raise(onLateUpdate);
            Physics.UpdateTriggers();
            ProcessDestroys();
            Raise(onEndOfFrame);
        }

        static void Run(Behaviour[] frame, string message)
        {
            foreach (var b in frame)
            {
                if (b.m_Destroyed || !b.m_Started || !b.isActiveAndEnabled || !Messages.Has(b.GetType(), message)) continue;
                Messages.Send(b, message);
            }
        }

        static void Raise(Action action)
        {
            if (action == null) return;
            foreach (Action a in action.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void ProcessDestroys()
        {
            if (s_PendingDestroy.Count == 0) return;
            var due = s_PendingDestroy.FindAll(p => p.due <= Time.time);
            s_PendingDestroy.RemoveAll(p => p.due <= Time.time);
            foreach (var p in due) Object.DestroyNow(p.obj);
        }

        public static void Reset()
        {
            foreach (var go in GameObject.s_Live.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent == null) Object.DestroyNow(go);
            }
            foreach (var go in GameObject.s_Live.ToArray()) Object.DestroyNow(go);
            GameObject.s_Live.Clear();
            s_Behaviours.Clear();
            s_PendingDestroy.Clear();
            Physics.ResetState();
            Resources.UnloadAll();
            Time.Reset();
            Raise(onReset);
        }
    }
}
