// Stand-in for UnityEngine.Events (UnityAction, UnityEvent): not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// Listeners added at run time (AddListener) and those wired in the scene (AddPersistentListener,
    /// host part); Instantiate keeps only the wired ones, as Unity does.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _persistent = new List<Delegate>();
        internal readonly List<Delegate> _runtime = new List<Delegate>();

        public void RemoveAllListeners() { _runtime.Clear(); }
        public int GetPersistentEventCount() { return _persistent.Count; }

        internal UnityEventBase CloneForInstantiate(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in _persistent)
            {
                var target = d.Target == null ? null : remap(d.Target);
                copy._persistent.Add(ReferenceEquals(target, d.Target) ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
            return copy;
        }

        protected void InvokeAll(Action<Delegate> call)
        {
            foreach (var d in _persistent.ToArray()) call(d);
            foreach (var d in _runtime.ToArray()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { _runtime.Add(call); }
        public void RemoveListener(UnityAction call) { _runtime.Remove(call); }
        public void AddPersistentListener(UnityAction call) { _persistent.Add(call); }
        public void Invoke() { InvokeAll(d => ((UnityAction)d)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { _runtime.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _runtime.Remove(call); }
        public void AddPersistentListener(UnityAction<T0> call) { _persistent.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(d => ((UnityAction<T0>)d)(arg0)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { _runtime.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { _runtime.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(d => ((UnityAction<T0, T1>)d)(arg0, arg1)); }
    }
}
