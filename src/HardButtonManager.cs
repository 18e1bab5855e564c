using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// The device back button's stack: each open panel pushes its close action and pops it when
    /// it closes; the scene that reads the back button (the main menu) runs the newest one.
    /// </summary>
    public class HardButtonManager : Singleton<HardButtonManager>
    {
        private readonly Stack<UnityAction> _actions = new Stack<UnityAction>();

        /// <summary>
        /// An action of its own for the stack, so it can be told apart from others that call the
        /// same method.
        /// </summary>
        public static UnityAction CreateAction(UnityAction action)
        {
            return UIUtility.GenerateButtonAction(action);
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

        public UnityAction PeekLastAction()
        {
            return _actions.Count > 0 ? _actions.Peek() : null;
        }

        public void Clear()
        {
            _actions.Clear();
        }
    }
}
