/*
 * Drives a loading screen. Showing the panel optionally stops all audio, picks a random quote and
 * sets IsLoading; a coroutine then waits until the Timer reaches _minDuration before it starts the
 * asynchronous scene load. The panel is not hidden when loading finishes: CloseLoadingPanel does
 * that and, in the MainMenu scene, also closes the initial download UI. Quotes are parsed once in
 * Awake from a text asset.
 */
using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GARRETRA
{
    public class SceneLoader : MonoBehaviour
    {
        [SerializeField] private GameObject _loadingPanel;

        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; }
        }

        [SerializeField] private float _minDuration = 3.0f;
        [SerializeField] private Text _quoteHolder;
        [SerializeField] private TextAsset _quotesRawData;

        [SerializeField] private Text _copyrightText;

        [SerializeField] private Timer _timer;

        [SerializeField, Header("Debug")] private bool _isLoading;

        private string[] _quotes;

        private void Awake()
        {
            _loadingPanel.SetActive(false);

            _copyrightText.text = "Example Kids © 2017 Example Studio";
            Parse();
        }

        private void Parse()
        {
            _quotes = TextParser.ExtractContentFromPointList(_quotesRawData.text);
        }

        public void LoadScene(string sceneName, bool stopAudio = true)
        {
            ShowLoadingPanel(stopAudio);

            StartCoroutine(DoLoadScene(sceneName));
        }

        private IEnumerator DoLoadScene(string sceneName)
        {
            _timer.ResetTimer();
            _timer.StartCountUp();

            // The wait comes before the load starts, so the total time is the minimum duration
            // plus the load time rather than the longer of the two.
            while (_timer.Counter < _minDuration)
            {
                yield return null;
            }

            _timer.StopTimer();

            var ao = SceneManager.LoadSceneAsync(sceneName);

            while (!ao.isDone)
            {
                yield return null;
            }
        }

        private void UpdateQuote()
        {
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // 0 to Length - 1.
            _quoteHolder.text = _quotes[Random.Range(0, _quotes.Length)];
        }

        public void ShowLoadingPanel(bool stopAudio = true)
        {
            // An already visible panel makes repeat calls do nothing, so audio is not stopped
            // again and the quote does not change mid-load.
            if (_loadingPanel.activeInHierarchy) return;

            if (stopAudio) Singleton<AudioManager>.Instance.StopAll();
            UpdateQuote();
            _isLoading = true;
            _loadingPanel.SetActive(true);
        }

        public void CloseLoadingPanel()
        {
            string sceneName = SceneManager.GetActiveScene().name;
            // The comparison ignores case, so an active scene named "mainmenu" also triggers the
            // download UI close.
            if (string.Equals(sceneName, "MainMenu", System.StringComparison.OrdinalIgnoreCase))
            {
                Singleton<UIDownloadContent>.Instance.CloseInitial();
            }
            _isLoading = false;
            _loadingPanel.SetActive(false);
        }
    }
}
