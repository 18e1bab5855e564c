/*
 * The single error panel of the scene: Open writes the message, wires the close button and shows
 * the panel. Close only hides it, so the same panel is reused for the next error.
 */
using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The error message panel of the main menu.
    /// </summary>
    public class UIErrorMessage : Singleton<UIErrorMessage>
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private Text _messageText;
        [SerializeField] private Button _closeBtn;

        public void Open(string message)
        {
            _messageText.text = message;
            UIUtility.SetButtonAction(_closeBtn, Close);
            _panel.SetActive(true);
        }

        public void Close()
        {
            _panel.SetActive(false);
        }
    }
}
