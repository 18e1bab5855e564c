/*
 * Message popup whose Open sets the text and wires close but does not activate the object, so it
 * shows only if it is already active.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// A message popup; it goes away when closed.
    /// </summary>
    public class UIInfo : MonoBehaviour
    {
        [SerializeField] private Text _messageText;
        [SerializeField] private Button _closeBtn;

        public UnityAction OnClosed;

        public void Open(string message)
        {
            _messageText.text = message;
            UIUtility.SetButtonAction(_closeBtn, Close);
        }

        private void Close()
        {
            // OnClosed runs before the destroy, while the popup still exists.
            if (OnClosed != null)
                OnClosed();
            Destroy(gameObject);
        }
    }
}
