/*
 * Open fills the icon and text and wires the close button; Close raises OnClosed and then destroys
 * the object, so each instance is used once.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// A message popup with an icon; it goes away when closed.
    /// </summary>
    public class UISelamat : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _messageText;
        [SerializeField] private Button _closeBtn;

        public UnityAction OnClosed;

        public void Open(Sprite icon, string message)
        {
            _icon.sprite = icon;
            _messageText.text = message;
            UIUtility.SetButtonAction(_closeBtn, Close);
        }

        private void Close()
        {
            // The callback runs before Destroy, which Unity carries out at the end of the frame.
            if (OnClosed != null)
                OnClosed();
            Destroy(gameObject);
        }
    }
}
