/*
 * Message detail popup: Init wires the close and delete buttons once for a given message, and Open
 * shows a message's icon and text.
 */
using GARRETRA.Data;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// A parent message opened: its icon and text; it can be deleted.
    /// </summary>
    public class UIParentMessageDetail : UIPopup
    {
        [SerializeField] private RawImage _icon;
        [SerializeField] private Text _messageText;
        [SerializeField] private Button _deleteBtn;
        [SerializeField] private Button _closeBtn;

        public void Init(ParentNewsData parentNews, UnityAction<ParentNewsData> deleteAction)
        {
            base.Init();
            UIUtility.SetButtonAction(_closeBtn, Close);
            // Delete closes the popup first, then passes the message given to Init, not the one
            // last given to Open. Init and Open should get the same message.
            UIUtility.SetButtonAction(_deleteBtn, delegate
            {
                Close();
                deleteAction(parentNews);
            });
        }

        public void Open(ParentNewsData parentNews)
        {
            _icon.texture = parentNews.Icon;
            _messageText.text = parentNews.Message;
            Open();
        }
    }
}
