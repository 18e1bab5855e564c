/*
 * Exit confirmation shared by scenes. A scene calls InitView and the two button setters, then
 * Open. The panel starts hidden, and IsOpen reads its active state.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The shared "leave?" popup; each scene sets its text and what confirm and cancel do.
    /// </summary>
    public class UIExit : MonoBehaviour
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private Text _titleText;
        [SerializeField] private Text _messageText;
        [SerializeField] private Button _confirmExitBtn;
        [SerializeField] private Button _cancelExitBtn;

        public UnityAction OnClosed;

        public bool IsOpen { get { return _panel.activeSelf; } }

        private void Awake()
        {
            // Hidden when it loads, so the panel shows only once Open is called.
            _panel.SetActive(false);
        }

        public void InitView(string title, string message)
        {
            _titleText.text = title;
            _messageText.text = message;
        }

        public void SetConfirmExitBtnAction(UnityAction action)
        {
            UIUtility.SetButtonAction(_confirmExitBtn, action);
        }

        public void SetCancelExitBtnAction(UnityAction action)
        {
            UIUtility.SetButtonAction(_cancelExitBtn, action);
        }

        public void Open()
        {
            _panel.SetActive(true);
        }

        public void Close()
        {
            // The guard makes repeated Close calls raise OnClosed only once per opening. The
            // confirm and cancel buttons close nothing unless their set actions call Close.
            if (!IsOpen)
                return;

            _panel.SetActive(false);
            if (OnClosed != null)
                OnClosed();
        }
    }
}
