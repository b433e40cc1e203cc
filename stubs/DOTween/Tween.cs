// Stand-in for DOTween (DG.Tweening): tweens and sequences that interpolate in game time on PlayerLoop.onUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Only the ease types up to InOutCubic exist in this stub, while DOTween's own Ease enum goes
    /// on to quartic, quintic, expo, circ, elastic, back, bounce and flash eases.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public TweenCallback onUpdate;
        public TweenCallback onKill;
        public object target;

        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool started;
        internal bool completed;
        internal bool active = true;
        internal bool inSequence;
        internal int createdFrame = Time.frameCount;

        public bool IsActive() => active;
        public bool IsPlaying() => active && !completed;

        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete && !completed)
            {
                GoTo(duration);
            }
            active = false;
            TweenManager.Remove(this);
            onKill?.Invoke();
        }

        internal abstract void Startup();
        internal abstract void Apply(float time);

        internal void GoTo(float time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed = Math.Min(time, duration);
            Apply(elapsed);
            onUpdate?.Invoke();
            if (elapsed >= duration)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float halfPi = Mathf.PI / 2f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * halfPi);
                case Ease.OutSine: return Mathf.Sin(t * halfPi);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly Action startup;
        private readonly Action<float> setter;

        internal Tweener(object target, float duration, Action startup, Action<float> setter)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.startup = startup;
            this.setter = setter;
            TweenManager.Add(this);
        }

        internal override void Startup() => startup?.Invoke();

        internal override void Apply(float time) => setter(Evaluate(ease, duration <= 0f ? 1f : time / duration));
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        /// <summary>
        /// This stub appends without any check. DOTween refuses, with an error, to add a tween that
        /// is already in a sequence or inactive, or to add to a sequence that has already started.
        /// Here the tween is simply taken off the manager's list and queued after the current
        /// duration.
        /// </summary>
        public Sequence Append(Tween tween)
        {
            TweenManager.Remove(tween);
            tween.inSequence = true;
            items.Add((duration, tween));
            duration += tween.duration;
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float time)
        {
            foreach (var (start, tween) in items)
            {
                if (tween.active && !tween.completed && time >= start)
                {
                    tween.GoTo(time - start);
                }
            }
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            PlayerLoop.onUpdate += Update;
            PlayerLoop.onReset += tweens.Clear;
        }

        public static void Add(Tween tween) => tweens.Add(tween);

        public static void Remove(Tween tween) => tweens.Remove(tween);

        private static void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.active || tween.inSequence || tween.createdFrame == Time.frameCount)
                {
                    continue;
                }
                if (tween.target is UnityEngine.Object unityObject && unityObject == null)
                {
                    tween.Kill();
                    continue;
                }
                try
                {
                    tween.GoTo(tween.elapsed + Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning($"DOTween: a tween was killed because of an error in its update: {e.Message}");
                    tween.Kill();
                    continue;
                }
                if (tween.completed)
                {
                    tween.Kill();
                }
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
            => new Tweener(null, duration, null, t => onVirtualUpdate(Mathf.LerpUnclamped(from, to, t)));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var startValue = 0f;
            return new Tweener(target, duration, () => startValue = target.position.y, t =>
            {
                var position = target.position;
                position.y = Mathf.LerpUnclamped(startValue, endValue, t);
                if (snapping)
                {
                    position.y = Mathf.Round(position.y);
                }
                target.position = position;
            });
        }
    }
}
