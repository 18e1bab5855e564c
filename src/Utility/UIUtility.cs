using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA.Utility
{
    public static class UIUtility
    {
        /// <summary>
        /// Makes the action the button's only click listener.
        /// </summary>
        public static void SetButtonAction(this Button button, UnityAction action)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(action);
        }

        /// <summary>
        /// Wraps the action in a delegate of its own, so it can be pushed and popped as one entry.
        /// </summary>
        public static UnityAction GenerateButtonAction(UnityAction action)
        {
            return delegate { action(); };
        }
    }
}
