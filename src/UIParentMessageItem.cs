using GARRETRA.Data;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// A message in the inbox: its date and text; tapping it opens it.
    /// </summary>
    public class UIParentMessageItem : MonoBehaviour
    {
        [SerializeField] private Text _dateText;
        [SerializeField] private Text _messageText;
        [SerializeField] private Button _button;

        public void Init(ParentNewsData parentNews, UnityAction<ParentNewsData> openAction)
        {
            _dateText.text = parentNews.CreateDate;
            _messageText.text = parentNews.Message;
            UIUtility.SetButtonAction(_button, delegate { openAction(parentNews); });
        }
    }
}
