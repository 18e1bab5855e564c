using System.Collections.Generic;
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// The device back button: each open panel pushes its close action, the back button runs the
    /// newest one, and the panel pops it when it closes.
    /// </summary>
    public class HardButtonManager : Singleton<HardButtonManager>
    {
        private readonly Stack<UnityAction> _actions = new Stack<UnityAction>();

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && _actions.Count > 0)
            {
                _actions.Peek()();
            }
        }

        public void PushAction(UnityAction action)
        {
            _actions.Push(action);
        }

        public void PopLastAction()
        {
            if (_actions.Count > 0)
                _actions.Pop();
        }
    }
}
