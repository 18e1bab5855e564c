/*
 * Builds a mailto link from the set address and the typed text and passes it to the platform,
 * which opens the device's mail app. The popup closes right after.
 */
using System;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// Feedback written here is sent by the device's mail app.
    /// </summary>
    public class UIEmailFeedback : UIPopup
    {
        [SerializeField] private InputField _messageInput;
        [SerializeField] private Button _sendBtn;
        [SerializeField] private Button _closeBtn;
        [SerializeField] private string _address;

        public override void Init()
        {
            base.Init();
            UIUtility.SetButtonAction(_sendBtn, delegate
            {
                // The body is percent-escaped so spaces, line breaks, & and ? in the text don't
                // break the link. For example, "hi there" becomes hi%20there.
                Application.OpenURL(string.Format("mailto:{0}?body={1}", _address, Uri.EscapeDataString(_messageInput.text)));
                Close();
            });
            UIUtility.SetButtonAction(_closeBtn, Close);
        }
    }
}
