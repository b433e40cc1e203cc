// Stand-in for Cysharp UniTask (Cysharp.Threading.Tasks): awaitables driven by the engine loop, in game time.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using Cysharp.Threading.Tasks.CompilerServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        Initialization = 0,
        LastInitialization = 1,
        EarlyUpdate = 2,
        LastEarlyUpdate = 3,
        FixedUpdate = 4,
        LastFixedUpdate = 5,
        PreUpdate = 6,
        LastPreUpdate = 7,
        Update = 8,
        LastUpdate = 9,
        PreLateUpdate = 10,
        LastPreLateUpdate = 11,
        PostLateUpdate = 12,
        LastPostLateUpdate = 13,
        TimeUpdate = 14,
        LastTimeUpdate = 15
    }

    internal class UniTaskPromise
    {
        private Action continuation;
        private ExceptionDispatchInfo error;

        public bool IsCompleted { get; private set; }
        public bool IsCanceled => error != null && error.SourceException is OperationCanceledException;

        public void SetResult() => Complete(null);
        public void SetException(Exception exception) => Complete(ExceptionDispatchInfo.Capture(exception));
        public void SetCanceled(CancellationToken token) => SetException(new OperationCanceledException(token));

        protected void Complete(ExceptionDispatchInfo exception)
        {
            if (IsCompleted)
            {
                return;
            }
            error = exception;
            IsCompleted = true;
            var action = continuation;
            continuation = null;
            action?.Invoke();
        }

        public void OnCompleted(Action action)
        {
            if (IsCompleted)
            {
                action();
            }
            else
            {
                // Continuations are chained here, so one task can be awaited more than once;
                // UniTask allows one continuation per task and throws InvalidOperationException on
                // a second await.
                continuation += action;
            }
        }

        public void ThrowIfFailed() => error?.Throw();
    }

    internal class UniTaskPromise<T> : UniTaskPromise
    {
        public T Result { get; private set; }

        public void SetResult(T result)
        {
            Result = result;
            Complete(null);
        }
    }

    internal static class UniTaskLoop
    {
        private static readonly System.Collections.Generic.List<Func<bool>> update = new System.Collections.Generic.List<Func<bool>>();
        private static readonly System.Collections.Generic.List<Func<bool>> lateUpdate = new System.Collections.Generic.List<Func<bool>>();
        private static readonly System.Collections.Generic.List<Func<bool>> endOfFrame = new System.Collections.Generic.List<Func<bool>>();

        static UniTaskLoop()
        {
            PlayerLoop.onUpdate += () => Run(update);
            PlayerLoop.onLateUpdate += () => Run(lateUpdate);
            PlayerLoop.onEndOfFrame += () => Run(endOfFrame);
            PlayerLoop.onReset += () => { update.Clear(); lateUpdate.Clear(); endOfFrame.Clear(); };
        }

        public static void Add(PlayerLoopTiming timing, Func<bool> step)
        {
            switch (timing)
            {
                case PlayerLoopTiming.Update:
                case PlayerLoopTiming.LastUpdate:
                    update.Add(step);
                    break;
                case PlayerLoopTiming.PreLateUpdate:
                case PlayerLoopTiming.LastPreLateUpdate:
                    lateUpdate.Add(step);
                    break;
                // In this stub every timing outside the Update and PreLateUpdate groups,
                // FixedUpdate and EarlyUpdate included, runs at end of frame; UniTask runs each
                // timing in its own player loop phase.
                default:
                    endOfFrame.Add(step);
                    break;
            }
        }

        private static void Run(System.Collections.Generic.List<Func<bool>> steps)
        {
            var current = steps.ToArray();
            steps.Clear();
            for (var i = 0; i < current.Length; i++)
            {
                bool done;
                try
                {
                    done = current[i]();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                }
                if (!done)
                {
                    steps.Add(current[i]);
                }
            }
        }

        public static UniTask Schedule(PlayerLoopTiming timing, CancellationToken token, Func<bool> isDone)
        {
            var promise = new UniTaskPromise();
            if (token.IsCancellationRequested)
            {
                promise.SetCanceled(token);
                return new UniTask(promise);
            }
            Add(timing, () =>
            {
                if (token.IsCancellationRequested)
                {
                    promise.SetCanceled(token);
                    return true;
                }
                bool done;
                try
                {
                    done = isDone();
                }
                catch (Exception e)
                {
                    promise.SetException(e);
                    return true;
                }
                if (done)
                {
                    promise.SetResult();
                }
                return done;
            });
            return new UniTask(promise);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly UniTaskPromise promise;

        internal UniTask(UniTaskPromise promise)
        {
            this.promise = promise;
        }

        public static UniTask CompletedTask => default;

        public Awaiter GetAwaiter() => new Awaiter(promise);

        public void Forget()
        {
            var p = promise;
            p?.OnCompleted(() =>
            {
                try
                {
                    p.ThrowIfFailed();
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            });
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            // A negative delay finishes at its first check in this stub; UniTask throws
            // ArgumentOutOfRangeException for a negative delay.
            var seconds = millisecondsDelay / 1000f;
            var start = ignoreTimeScale ? Time.unscaledTime : Time.time;
            return UniTaskLoop.Schedule(delayTiming, cancellationToken, () => (ignoreTimeScale ? Time.unscaledTime : Time.time) - start >= seconds);
        }

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Delay((int)delayTimeSpan.TotalMilliseconds, ignoreTimeScale, delayTiming, cancellationToken);

        public static UniTask Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => UniTaskLoop.Schedule(timing, cancellationToken, () => true);

        public static UniTask Yield(CancellationToken cancellationToken)
            => Yield(PlayerLoopTiming.Update, cancellationToken);

        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            if (!cancellationToken.IsCancellationRequested && predicate())
            {
                return CompletedTask;
            }
            return UniTaskLoop.Schedule(timing, cancellationToken, predicate);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTaskPromise promise;

            internal Awaiter(UniTaskPromise promise)
            {
                this.promise = promise;
            }

            public bool IsCompleted => promise == null || promise.IsCompleted;
            public void GetResult() => promise?.ThrowIfFailed();
            public void OnCompleted(Action continuation) => promise.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => promise.OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly UniTaskPromise<T> promise;
        private readonly T result;

        public UniTask(T result)
        {
            promise = null;
            this.result = result;
        }

        internal UniTask(UniTaskPromise<T> promise)
        {
            this.promise = promise;
            result = default;
        }

        public Awaiter GetAwaiter() => new Awaiter(this);

        public void Forget() => new UniTask(promise).Forget();

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTask<T> task;

            internal Awaiter(UniTask<T> task)
            {
                this.task = task;
            }

            public bool IsCompleted => task.promise == null || task.promise.IsCompleted;

            public T GetResult()
            {
                if (task.promise == null)
                {
                    return task.result;
                }
                task.promise.ThrowIfFailed();
                return task.promise.Result;
            }

            public void OnCompleted(Action continuation) => task.promise.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => task.promise.OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget()
        {
        }
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
{
    internal static class BuilderHelper
    {
        public static Action Box<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            IAsyncStateMachine boxed = stateMachine;
            boxed.SetStateMachine(boxed);
            return boxed.MoveNext;
        }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        private UniTaskPromise promise;
        private Action moveNext;

        public static AsyncUniTaskMethodBuilder Create() => default;

        public UniTask Task => new UniTask(promise ??= new UniTaskPromise());

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) => moveNext ??= stateMachine.MoveNext;

        public void SetResult() => (promise ??= new UniTaskPromise()).SetResult();

        public void SetException(Exception exception) => (promise ??= new UniTaskPromise()).SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new UniTaskPromise();
            moveNext ??= BuilderHelper.Box(ref stateMachine);
            awaiter.OnCompleted(moveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new UniTaskPromise();
            moveNext ??= BuilderHelper.Box(ref stateMachine);
            awaiter.UnsafeOnCompleted(moveNext);
        }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private UniTaskPromise<T> promise;
        private Action moveNext;

        public static AsyncUniTaskMethodBuilder<T> Create() => default;

        public UniTask<T> Task => new UniTask<T>(promise ??= new UniTaskPromise<T>());

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) => moveNext ??= stateMachine.MoveNext;

        public void SetResult(T result) => (promise ??= new UniTaskPromise<T>()).SetResult(result);

        public void SetException(Exception exception) => (promise ??= new UniTaskPromise<T>()).SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new UniTaskPromise<T>();
            moveNext ??= BuilderHelper.Box(ref stateMachine);
            awaiter.OnCompleted(moveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new UniTaskPromise<T>();
            moveNext ??= BuilderHelper.Box(ref stateMachine);
            awaiter.UnsafeOnCompleted(moveNext);
        }
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        private Action moveNext;

        public static AsyncUniTaskVoidMethodBuilder Create() => default;

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) => moveNext ??= stateMachine.MoveNext;

        public void SetResult()
        {
        }

        public void SetException(Exception exception)
        {
            if (!(exception is OperationCanceledException))
            {
                Debug.LogException(exception);
            }
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            moveNext ??= BuilderHelper.Box(ref stateMachine);
            awaiter.OnCompleted(moveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            moveNext ??= BuilderHelper.Box(ref stateMachine);
            awaiter.UnsafeOnCompleted(moveNext);
        }
    }
}
