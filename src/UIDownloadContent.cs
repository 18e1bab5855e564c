using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// Download progress shown over the main menu; the initial panel covers the menu until the
    /// loading screen closes. Closing it, by its button or by the caller, raises OnClosed.
    /// </summary>
    public class UIDownloadContent : Singleton<UIDownloadContent>
    {
        [SerializeField] private GameObject _initialPanel;
        [SerializeField] private GameObject _panel;
        [SerializeField] private Text _titleText;
        [SerializeField] private Slider _progressBar;
        [SerializeField] private Text _progressText;
        [SerializeField] private Button _closeBtn;

        public UnityAction OnClosed;

        public void CloseInitial()
        {
            UpdateInitial(false);
        }

        public void UpdateInitial(bool initial)
        {
            if (_initialPanel != null)
                _initialPanel.SetActive(initial);
        }

        /// <summary>
        /// canClose shows the close button, which cancels what is being prepared; showProgress
        /// shows the bar.
        /// </summary>
        public void Open(string title, bool canClose, bool showProgress)
        {
            _titleText.text = title;
            _closeBtn.gameObject.SetActive(canClose);
            UIUtility.SetButtonAction(_closeBtn, Close);
            _progressBar.gameObject.SetActive(showProgress);
            UpdateProgress(0, 100);
            _panel.SetActive(true);
        }

        public void UpdateProgress(int current, int total)
        {
            _progressBar.value = total > 0 ? (float)current / total : 0f;
            _progressText.text = string.Format("{0}/{1}", current, total);
        }

        public void Close()
        {
            _panel.SetActive(false);
            if (OnClosed != null)
                OnClosed();
        }
    }
}
