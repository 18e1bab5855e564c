using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The "no connection" dialog: retry closes it and runs whatever OnRetry the caller set last.
    /// </summary>
    public class ConnectionManager : MonoBehaviour
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private Button _retryBtn;
        [SerializeField] private Button _closeBtn;

        public UnityAction OnRetry;

        private void Awake()
        {
            _panel.SetActive(false);
            UIUtility.SetButtonAction(_retryBtn, Retry);
            UIUtility.SetButtonAction(_closeBtn, Close);
        }

        /// <summary>
        /// Shows the dialog; the close button is only offered where the player may go on without
        /// the connection.
        /// </summary>
        public void Open(bool canClose)
        {
            _closeBtn.gameObject.SetActive(canClose);
            _panel.SetActive(true);
        }

        public void Close()
        {
            _panel.SetActive(false);
        }

        private void Retry()
        {
            Close();
            if (OnRetry != null)
                OnRetry();
        }
    }
}
