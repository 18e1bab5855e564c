using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The inbox of parent messages.
    /// </summary>
    public class UIParentMessage : UIPopup
    {
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private Button _closeBtn;

        public override void Init()
        {
            base.Init();
            // ParentMessageManager makes a new inbox each time it opens, and only while none is
            // left, so a closed one goes.
            UIUtility.SetButtonAction(_closeBtn, delegate { Close(); Destroy(gameObject); });
        }

        public void Open(UIParentMessageItem[] items)
        {
            foreach (UIParentMessageItem item in items)
                item.transform.SetParent(_scrollRect.content, false);
            Open();
        }

        /// <summary>
        /// Back to the top once the list has changed.
        /// </summary>
        public void SyncScroll()
        {
            _scrollRect.ResetScroll();
        }
    }
}
