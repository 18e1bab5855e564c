using UnityEngine;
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
        /// Makes the action the toggle's only listener.
        /// </summary>
        public static void SetToggleAction(this Toggle toggle, UnityAction<bool> action)
        {
            toggle.onValueChanged.RemoveAllListeners();
            toggle.onValueChanged.AddListener(action);
        }

        /// <summary>
        /// Wraps the action in a delegate of its own, so it can be pushed and popped as one entry.
        /// </summary>
        public static UnityAction GenerateButtonAction(UnityAction action)
        {
            return delegate { action(); };
        }

        /// <summary>
        /// Back to the top of the list.
        /// </summary>
        public static void ResetScroll(this ScrollRect scrollRect)
        {
            scrollRect.content.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// A message popup ("UI/UI Info"); onClosed runs when the player closes it.
        /// </summary>
        public static UIInfo ShowInfoPopup(Transform parent, string message, UnityAction onClosed)
        {
            UIInfo UI = Object.Instantiate(Resources.Load<UIInfo>("UI/UI Info"));
            UI.OnClosed = onClosed;
            UI.transform.SetParent(parent, false);
            UI.Open(message);
            return UI;
        }

        /// <summary>
        /// A message popup with an icon ("UI/UI Selamat").
        /// </summary>
        public static UISelamat ShowSelamatPopup(Transform parent, Sprite icon, string message, UnityAction onClosed)
        {
            UISelamat UI = Object.Instantiate(Resources.Load<UISelamat>("UI/UI Selamat"));
            UI.OnClosed = onClosed;
            UI.transform.SetParent(parent, false);
            UI.Open(icon, message);
            return UI;
        }

        /// <summary>
        /// A yes/no question ("UI/UI Confirm"). Yes runs yesAction and leaves the popup open for
        /// the caller to close; no closes it, and closing runs noAction.
        /// </summary>
        public static UIConfirm ShowUIConfirmPopup(Transform parent, string message, UnityAction yesAction, UnityAction noAction)
        {
            UIConfirm UI = Object.Instantiate(Resources.Load<UIConfirm>("UI/UI Confirm"));
            UI.transform.SetParent(parent, false);
            UI.Init();
            UI.SetYesButtonAction(yesAction);
            UI.OnClosed = noAction;
            UI.Open(message);
            return UI;
        }
    }
}
