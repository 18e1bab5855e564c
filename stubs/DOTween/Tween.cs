// Stand-in for DOTween (DG.Tweening), written from its callers in src: not that library.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A tween runs on the frame clock (scaled time), reaches its end value,
    /// then fires OnComplete. Kill stops it where it is.
    /// </summary>
    public abstract class Tween
    {
        private static readonly List<Tween> _running = new List<Tween>();
        private static int _world = -1;

        internal float _duration;
        private float _elapsed;
        internal int _loops = 1;
        internal TweenCallback _onComplete;
        internal TweenCallback _onStart;
        private bool _started;
        internal Ease _ease = Ease.Linear;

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

        /// <summary>Back to the start of a loop; tweens that move by an amount forget what they moved.</summary>
        internal virtual void Rewind() { }

        /// <summary>A sequence's part is run by its sequence, not on its own.</summary>
        internal void Detach() { _running.Remove(this); }

        internal void ApplyAt(float elapsed) { Apply(Eased(_duration <= 0 ? 1f : Mathf.Clamp01(elapsed / _duration))); }

        /// <summary>The eased share of the way at the time share t.</summary>
        private float Eased(float t) { return _ease == Ease.InExpo ? (t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f))) : t; }

        private static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in _running.ToArray())
            {
                if (!tween.active) continue;
                if (!tween._started) { tween._started = true; tween._onStart?.Invoke(); }
                tween._elapsed += deltaTime;
                float t = tween._duration <= 0 ? 1f : Mathf.Clamp01(tween._elapsed / tween._duration);
                tween.Apply(tween.Eased(t));
                if (t >= 1f && tween._loops != 1)
                {
                    // -1 loops for ever; n plays n times in all.
                    if (tween._loops > 1) tween._loops--;
                    tween._elapsed = 0f;
                    tween.Rewind();
                }
                else if (t >= 1f)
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

    /// <summary>Tweens from the value the target has when the tween takes its first step (in a sequence, when its turn comes).</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private readonly T _to;
        private T _from;
        private bool _started;

        public ValueTweener(Func<T> getter, Action<T> setter, T to, float duration, Func<T, T, float, T> lerp) : base(duration)
        {
            _getter = getter;
            _setter = setter;
            _to = to;
            _lerp = lerp;
        }

        protected override void Apply(float t)
        {
            if (!_started) { _from = _getter(); _started = true; }
            _setter(_lerp(_from, _to, t));
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>A tween runs from when it is made; Play only hands it back.</summary>
        public static T Play<T>(this T t) where T : Tween { return t; }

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

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t._loops = loops;
            return t;
        }

        /// <summary>A tween here always ends itself once complete, which is what auto-kill asks.</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t._ease = ease;
            return t;
        }
    }

    public enum Ease { Linear, InExpo }

    public static class TweenExtensions
    {
        /// <summary>Waits until the tween has completed or was killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new WaitWhile(() => t.active); }
    }

    /// <summary>Runs its parts one after the other; an inserted part runs from its own time, beside the others.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _parts = new List<Tween>();
        private readonly List<float> _starts = new List<float>();

        internal Sequence() : base(0f) { }

        public Sequence Append(Tween part) { return Insert(_duration, part); }

        public Sequence Insert(float atPosition, Tween part)
        {
            part.Detach();
            _parts.Add(part);
            _starts.Add(atPosition);
            _duration = Mathf.Max(_duration, atPosition + part._duration);
            return this;
        }

        protected override void Apply(float t)
        {
            float elapsed = t * _duration;
            for (int i = 0; i < _parts.Count; i++)
                if (elapsed >= _starts[i]) _parts[i].ApplyAt(elapsed - _starts[i]);
        }

        internal override void Rewind() { foreach (var part in _parts) part.Rewind(); }
    }

    /// <summary>Moves by an amount, added to whatever else moves the target at the same time.</summary>
    internal sealed class MoveByTweener : Tweener
    {
        private readonly Transform _target;
        private readonly Vector3 _by;
        private float _moved;

        public MoveByTweener(Transform target, Vector3 by, float duration) : base(duration)
        {
            _target = target;
            _by = by;
        }

        protected override void Apply(float t)
        {
            _target.position += _by * (t - _moved);
            _moved = t;
        }

        internal override void Rewind() { _moved = 0f; }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
        {
            Vector2 from = getter();
            return new FloatTweener(0f, 1f, duration, t => setter(from + (endValue - from) * t));
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Shakes along the punch, vibrato times, fading back to rest where it started.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = target.localScale;
            return new FloatTweener(0f, 1f, duration, t => target.localScale = from + Punch(punch, vibrato, t));
        }

        /// <summary>Shakes from where the target is when the punch takes its first step (in a sequence, when its turn comes).</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            Vector3? from = null;
            return new FloatTweener(0f, 1f, duration, t =>
            {
                if (from == null) from = target.localPosition;
                target.localPosition = from.Value + Punch(punch, vibrato, t);
            });
        }

        internal static Vector3 Punch(Vector3 punch, int vibrato, float t)
        {
            return t >= 1f ? Vector3.zero : punch * (Mathf.Sin(t * Mathf.PI * Mathf.Max(1, vibrato)) * (1f - t));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(() => target.position, v => target.position = v, endValue, duration, Vector3.Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(() => target.localScale, v => target.localScale = v, endValue, duration, Vector3.Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new FloatTweener(target.localScale.x, endValue, duration, v => target.localScale = Vector3.one * v);
        }

        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            return new MoveByTweener(target, byValue, duration);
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
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return new FloatTweener(target.value, endValue, duration, v => target.value = snapping ? Mathf.Round(v) : v);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new FloatTweener(target.color.a, endValue, duration, a => { var c = target.color; c.a = a; target.color = c; });
        }

        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            Vector2 from = target.anchoredPosition;
            return new FloatTweener(0f, 1f, duration, t => target.anchoredPosition = from + (Vector2)ShortcutExtensions.Punch(punch, vibrato, t));
        }
    }
}
