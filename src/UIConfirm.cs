/*
 * A yes/no question built by a caller in order: Init wires the no button, SetYesButtonAction sets
 * what yes does, and Open writes the message and shows the object. Nothing here closes it after
 * yes; the yes action must call Close itself.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// A yes/no question. The no button closes it; closing raises OnClosed and removes it.
    /// </summary>
    public class UIConfirm : MonoBehaviour
    {
        [SerializeField] private Text _messageText;
        [SerializeField] private Button _yesBtn;
        [SerializeField] private Button _noBtn;

        public UnityAction OnClosed;

        public void Init()
        {
            UIUtility.SetButtonAction(_noBtn, Close);
        }

        public void SetYesButtonAction(UnityAction action)
        {
            UIUtility.SetButtonAction(_yesBtn, action);
        }

        public void Open(string message)
        {
            _messageText.text = message;
            gameObject.SetActive(true);
        }

        public void Close()
        {
            if (OnClosed != null)
                OnClosed();
            // Close destroys the object rather than hiding it, so each question needs a new
            // instance. OnClosed runs first, while the object still exists.
            Destroy(gameObject);
        }
    }
}
