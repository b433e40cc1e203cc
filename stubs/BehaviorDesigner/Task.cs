// Stand-in for BehaviorDesigner (Opsive Behavior Designer): tasks and their run cycle.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Inactive,
        Failure,
        Success,
        Running
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute
    {
        public string Category { get; }

        public TaskCategoryAttribute(string category)
        {
            Category = category;
        }
    }

    public abstract class Task
    {
        private bool started;

        public BehaviorTree Owner { get; internal set; }
        public GameObject gameObject => Owner.gameObject;
        public Transform transform => Owner.transform;

        public T GetComponent<T>()
        {
            return Owner.GetComponent<T>();
        }

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnEnd() { }
        public virtual void OnReset() { }
        public virtual void OnPause(bool paused) { }

        internal virtual void Init(BehaviorTree owner)
        {
            Owner = owner;
            OnAwake();
        }

        /// <summary>
        /// Unlike Behavior Designer, where its behavior manager calls these hooks, the task drives
        /// itself here: OnStart on the first call after it finishes, OnEnd once OnUpdate returns
        /// anything but Running.
        /// </summary>
        internal TaskStatus Run()
        {
            if (!started)
            {
                started = true;
                OnStart();
            }
            var status = OnUpdate();
            if (status != TaskStatus.Running)
            {
                started = false;
                OnEnd();
            }
            return status;
        }

        internal virtual void Abort()
        {
            if (started)
            {
                started = false;
                OnEnd();
            }
        }
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }
}
