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

    /// <summary>
    /// A punch: shakes away from the start value along the punch, vibrato times, fading to rest at
    /// the start value.
    /// </summary>
    internal sealed class PunchTweener : Tweener
    {
        private readonly Vector3 _start;
        private readonly Vector3 _punch;
        private readonly int _vibrato;
        private readonly Action<Vector3> _setter;

        public PunchTweener(Vector3 start, Vector3 punch, float duration, int vibrato, Action<Vector3> setter) : base(duration)
        {
            _start = start;
            _punch = punch;
            _vibrato = Mathf.Max(1, vibrato);
            _setter = setter;
        }

        protected override void Apply(float t)
        {
            _setter(t >= 1f ? _start : _start + _punch * (Mathf.Sin(t * Mathf.PI * _vibrato) * (1f - t)));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return new PunchTweener(target.localScale, punch, duration, vibrato, v => target.localScale = v);
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return new PunchTweener(target.localPosition, punch, duration, vibrato, v => target.localPosition = v);
        }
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
