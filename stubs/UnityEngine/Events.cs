// Stand-in for UnityEngine.Events (UnityAction, UnityEvent): not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners added at run time; Instantiate does not copy them, as Unity does not.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _listeners = new List<Delegate>();

        public void RemoveAllListeners() { _listeners.Clear(); }

        internal UnityEventBase CloneForInstantiate() { return (UnityEventBase)Activator.CreateInstance(GetType(), true); }

        protected void InvokeAll(Action<Delegate> call)
        {
            foreach (var d in _listeners.ToArray()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        /// <summary>
        /// Only listeners added through AddListener are called; Unity's Invoke also calls the
        /// persistent listeners set up in the Inspector.
        /// </summary>
        public void Invoke() { InvokeAll(d => ((UnityAction)d)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(d => ((UnityAction<T0>)d)(arg0)); }
    }
}
