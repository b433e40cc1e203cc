// Stand-in for Cysharp UniTask (Cysharp.Threading.Tasks) with Unity's main-thread synchronization context: installed on the thread that runs PlayerLoop.Tick; posted continuations run inside Tick.
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    internal sealed class EngineSynchronizationContext : SynchronizationContext
    {
        private static readonly EngineSynchronizationContext instance = new EngineSynchronizationContext();
        private static readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

        [ModuleInitializer]
        internal static void Initialize()
        {
            PlayerLoop.onUpdate += Pump;
            PlayerLoop.onReset += () => queue.Clear();
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

        /// <summary>
        /// Runs the callback at once on the calling thread; Unity's context, called from another
        /// thread, queues it for the main thread and waits.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state) => d(state);

        public override SynchronizationContext CreateCopy() => this;

        private static void Pump()
        {
            if (Current != instance)
            {
                SetSynchronizationContext(instance);
            }
            for (var count = queue.Count; count > 0 && queue.TryDequeue(out var item); count--)
            {
                try
                {
                    item.callback(item.state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
