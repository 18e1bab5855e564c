// Stand-in for the Unity engine's coroutines, yield instructions and Time, run on the host's frame clock: not the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each coroutine runs as a stack of nested enumerators that the host's frames step forward,
    /// and it remembers what it waits on: the next frame, the end of the frame, seconds of scaled
    /// time, another coroutine or an async operation. Time moves only when a frame advances it.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingOn;
        private float _waitUntil;

        internal MonoBehaviour Owner { get; }
        internal IEnumerator Root { get; }
        internal bool IsDone { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            IsDone = true;
            Engine.RemoveCoroutine(this);
        }

        private bool Waiting(bool endOfFrame)
        {
            switch (_waitingOn)
            {
                case null: return false;
                case WaitForEndOfFrame _: return !endOfFrame;
                case WaitForSeconds _: return Time.time + 1e-6f < _waitUntil;
                case Coroutine co: return !co.IsDone;
                case AsyncOperation ao: return !ao.isDone;
                case NextFrame n: return n.Frame >= Time.frameCount || endOfFrame;
                default: return false;
            }
        }

        private class NextFrame { public int Frame; }

        /// <summary>Runs the routine up to its next yield, unless what it waits on still holds it.</summary>
        internal void Step(bool endOfFrame)
        {
            if (IsDone || Waiting(endOfFrame)) return;
            if (endOfFrame && !(_waitingOn is WaitForEndOfFrame)) return;
            _waitingOn = null;
            while (_stack.Count > 0)
            {
                if (Owner._destroyed) { Stop(); return; }
                var top = _stack.Peek();
                bool more;
                // As in Unity, an exception stops the coroutine and is logged, but here it is also
                // thrown on into the frame while Engine.ThrowExceptions is set.
                try { more = top.MoveNext(); }
                catch (Exception e) { Stop(); Debug.LogException(e); if (Engine.ThrowExceptions) throw; return; }
                if (IsDone) return;
                if (!more) { _stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator nested) { _stack.Push(nested); continue; }
                _waitingOn = current ?? new NextFrame { Frame = Time.frameCount };
                if (current is WaitForSeconds w) _waitUntil = Time.time + w.Seconds;
                if (!Waiting(false)) { if (current is Coroutine || current is AsyncOperation) continue; }
                return;
            }
            Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Run as a nested routine: it holds the coroutine a frame at a time while keepWaiting.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return _predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool _isDone;

        public bool isDone { get { return _isDone; } }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            _isDone = true;
            completed?.Invoke(this);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This stub gives the plain deltaTime, unlike Unity, which smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void ResetForHost()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
            frameCount++;
        }
    }
}
