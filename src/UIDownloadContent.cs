using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// Download progress shown over the main menu; the initial panel covers the menu until the
    /// loading screen closes.
    /// </summary>
    public class UIDownloadContent : Singleton<UIDownloadContent>
    {
        [SerializeField] private GameObject _initialPanel;

        public void CloseInitial()
        {
            if (_initialPanel != null)
                _initialPanel.SetActive(false);
        }
    }
}
