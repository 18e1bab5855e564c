using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// A menu of the main menu that opens as one popup over it (mini-games, comics,
    /// encyclopedia, collections): the popup is made from its prefab the first time; OnOpened and OnClosed tell
    /// the main menu to step aside and come back.
    /// </summary>
    public abstract class PopupMenuManager<T> : Singleton<T> where T : PopupMenuManager<T>
    {
        [SerializeField] private UIPopup _menuPrefab;
        [SerializeField] private RectTransform _holder;

        private UIPopup _menu;

        public UnityAction OnOpened;
        public UnityAction OnClosed;

        protected UIPopup Menu { get { return _menu; } }

        /// <summary>
        /// Fills the popup made from the prefab, before it opens the first time.
        /// </summary>
        protected virtual void OnMenuMade()
        {
        }

        protected void OpenMenu()
        {
            if (_menu == null)
            {
                _menu = Instantiate(_menuPrefab);
                _menu.transform.SetParent(_holder, false);
                _menu.Init();
                _menu.OnOpened = delegate { if (OnOpened != null) OnOpened(); };
                _menu.OnClosed = delegate { if (OnClosed != null) OnClosed(); };
                OnMenuMade();
            }
            _menu.Open();
        }
    }
}
