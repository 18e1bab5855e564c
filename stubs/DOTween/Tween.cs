// Stand-in for DOTween (DG.Tweening), written from its callers in src: not that library.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A tween runs on the frame clock (scaled time unless SetUpdate(true)), reaches its end value,
    /// then fires OnComplete. Kill stops it where it is.
    /// </summary>
    public abstract class Tween
    {
        private static readonly List<Tween> _running = new List<Tween>();
        private static int _world = -1;

        private readonly float _duration;
        private float _elapsed;
        internal TweenCallback _onComplete;
        internal TweenCallback _onStart;
        private bool _started;
        internal bool _ignoreTimeScale;

        public bool active { get; private set; } = true;

        protected Tween(float duration)
        {
            _duration = duration;
            if (_world != Engine.World)
            {
                _world = Engine.World;
                _running.Clear();
                Engine.Ticked += Step;
            }
            _running.Add(this);
        }

        protected abstract void Apply(float t);

        private static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in _running.ToArray())
            {
                if (!tween.active) continue;
                if (!tween._started) { tween._started = true; tween._onStart?.Invoke(); }
                tween._elapsed += tween._ignoreTimeScale ? unscaledDeltaTime : deltaTime;
                float t = tween._duration <= 0 ? 1f : Mathf.Clamp01(tween._elapsed / tween._duration);
                tween.Apply(t);
                if (t >= 1f)
                {
                    tween.Kill();
                    tween._onComplete?.Invoke();
                }
            }
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            active = false;
            _running.Remove(this);
            if (complete)
            {
                Apply(1f);
                _onComplete?.Invoke();
            }
        }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(float duration) : base(duration) { }
    }

    internal sealed class FloatTweener : Tweener
    {
        private readonly float _from;
        private readonly float _to;
        private readonly Action<float> _setter;

        public FloatTweener(float from, float to, float duration, Action<float> setter) : base(duration)
        {
            _from = from;
            _to = to;
            _setter = setter;
        }

        protected override void Apply(float t) { _setter(_from + (_to - _from) * t); }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onComplete = action;
            return t;
        }

        /// <summary>Fires on the tween's first step.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onStart = action;
            return t;
        }

        /// <summary>A tween here always ends itself once complete, which is what auto-kill asks.</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { return t; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Shakes along the punch, vibrato times, fading back to rest where it started.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = target.localScale;
            return new FloatTweener(0f, 1f, duration, t => target.localScale = from + Punch(punch, vibrato, t));
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            Vector3 from = target.localPosition;
            return new FloatTweener(0f, 1f, duration, t => target.localPosition = from + Punch(punch, vibrato, t));
        }

        private static Vector3 Punch(Vector3 punch, int vibrato, float t)
        {
            return t >= 1f ? Vector3.zero : punch * (Mathf.Sin(t * Mathf.PI * Mathf.Max(1, vibrato)) * (1f - t));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new FloatTweener(target.localPosition.x, endValue, duration, v => { var p = target.localPosition; target.localPosition = new Vector3(v, p.y, p.z); });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new FloatTweener(target.position.y, endValue, duration, v => { var p = target.position; target.position = new Vector3(p.x, v, p.z); });
        }

        /// <summary>Moves to the end value in the given number of jumps, each rising jumpPower above the straight line.</summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 from = target.localPosition;
            return new FloatTweener(0f, 1f, duration, t =>
            {
                float hop = Mathf.Repeat(t * numJumps, 1f);
                target.localPosition = Vector3.Lerp(from, endValue, t) + Vector3.up * (t >= 1f ? 0f : jumpPower * 4f * hop * (1f - hop));
            });
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return new FloatTweener(target.value, endValue, duration, v => target.value = snapping ? Mathf.Round(v) : v);
        }
    }
}
