/*
 * Runs a paged encyclopedia popup with an item list and a separate horizontal strip of page-number
 * buttons. Opening and closing follow the same guarded pattern as the other menus: Init first,
 * then Open or Close. Each Open pushes a hardware back action and each Close pops it. The caller
 * owns all paging state, passing page and group indices into SetPageNumber and
 * SetPagingButtonsEnable. The caller also binds the navigation actions and fills or clears the
 * lists. ClearList recycles item children but leaves the page-number buttons alone.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.Events;
using UnityPatterns;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIIslamicEncyclopediaMenu : MonoBehaviour
    {
        [SerializeField]
        private Button _backBtn;
        [SerializeField]
        private ScrollRect _itemListScrollRect;
        [SerializeField]
        private ScrollRect _pageNumberListScrollRect;
        [SerializeField]
        private Button _nextPageBtn;
        [SerializeField]
        private Button _prevPageBtn;
        [SerializeField]
        private Button _firstPageBtn;
        [SerializeField]
        private Button _lastPageBtn;
        [SerializeField]
        private Text _pageLocationHolder;

        private PopupAnimator _anim;
        private UnityAction OnHardBackButtonPressed;

        public UnityAction OnClosed;

        /// <summary>
        /// Kept in the order of AddPageNumberItem calls so GetButtonAt can index by position;
        /// nothing in this class removes entries.
        /// </summary>
        private List<Button> _pageNumberButtons = new List<Button>();

        public ScrollRect PageNumberListScrollRect { get { return _pageNumberListScrollRect; } }

        private void OnDestroy()
        {
            _backBtn = null;
            _itemListScrollRect = null;
            _pageNumberListScrollRect = null;
            _nextPageBtn = null;
            _prevPageBtn = null;
            _firstPageBtn = null;
            _lastPageBtn = null;
            _pageLocationHolder = null;
            _pageNumberButtons = null;
            _anim = null;
        }

        #region Content

        /// <summary>
        /// Fetches the animator first because Close and Open both read _anim.
        /// </summary>
        public void Init()
        {
            _anim = GetComponent<PopupAnimator>();

            // Initial state
            Close();

            // Button bind
            UIUtility.SetButtonAction(_backBtn, Close);

            // Set Action
            OnHardBackButtonPressed = () =>
            {
                AudioManager.Instance.PlaySFX("select");
                Close();
            };
        }

        public void Open()
        {
            if (_anim.IsOpen)
                return;

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);

            _anim.Open();
        }

        public void Close()
        {
            if (!_anim.IsOpen)
                return;

            HardButtonManager.Instance.PopLastAction();

            _anim.Close();

            // Raise event!!
            if (OnClosed != null)
                OnClosed();
        }

        /// <summary>
        /// Children are gathered into a separate list first, so the recycle loop does not depend on
        /// childCount or child indices while items are being recycled.
        /// </summary>
        public void ClearList()
        {
            List<GameObject> myItems = new List<GameObject>();
            for (int i = 0; i < _itemListScrollRect.content.childCount; i++)
            {
                myItems.Add(_itemListScrollRect.content.GetChild(i).gameObject);
            }

            for (int i = 0; i < myItems.Count; i++)
            {
                myItems[i].Recycle();
            }
        }

        public void AddItem(UIIslamicEncyclopediaItem item)
        {
            item.transform.SetParent(_itemListScrollRect.content.transform, false);
        }

        public void AddPageNumberItem(Button item)
        {
            item.transform.SetParent(_pageNumberListScrollRect.content.transform, false);
            _pageNumberButtons.Add(item);
        }

        /// <summary>
        /// Unlike ResetItemListScrollRect, this does not stop scroll inertia before moving the
        /// content.
        /// </summary>
        public void ResetPageNumberScrollBar()
        {
            _pageNumberListScrollRect.content.anchoredPosition = Vector2.zero;
        }

        public void ResetItemListScrollRect()
        {
            _itemListScrollRect.StopMovement();
            _itemListScrollRect.content.anchoredPosition = Vector2.zero;
        }

        #endregion

        /// <summary>
        /// Formats as given; for example (3, 10) shows "3 / 10", and the caller decides whether
        /// numbers are 0- or 1-based.
        /// </summary>
        public void SetPageNumber(int currentPageNumber, int totalPageNumber)
        {
            _pageLocationHolder.text = string.Format("{0} / {1}", currentPageNumber, totalPageNumber);
        }

        /// <summary>
        /// currentPage and currentPageGroup are compared as 0-based. With totalPage 5, page 0
        /// disables prev and page 4 disables next. With totalPageGroup 1, first and last are both
        /// disabled, and totalPage 0 disables next.
        /// </summary>
        public void SetPagingButtonsEnable(int currentPage, int totalPage, int currentPageGroup, int totalPageGroup)
        {
            _prevPageBtn.interactable = currentPage > 0;
            _nextPageBtn.interactable = (currentPage + 1) < totalPage;
            _firstPageBtn.interactable = currentPageGroup > 0;
            _lastPageBtn.interactable = currentPageGroup < (totalPageGroup - 1);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for an index outside the added buttons.
        /// </summary>
        public Button GetButtonAt(int index)
        {
            return _pageNumberButtons[index];
        }

        public void SetNextPageButtonAction(UnityAction Action)
        {
            UIUtility.SetButtonAction(_nextPageBtn, Action);
        }

        public void SetPrevPageButtonAction(UnityAction Action)
        {
            UIUtility.SetButtonAction(_prevPageBtn, Action);
        }

        public void SetFirstPageButtonAction(UnityAction Action)
        {
            UIUtility.SetButtonAction(_firstPageBtn, Action);
        }

        public void SetLastPageButtonAction(UnityAction Action)
        {
            UIUtility.SetButtonAction(_lastPageBtn, Action);
        }

        /// <summary>
        /// The target is computed from the content's current x, not from a previous target. A call
        /// made while an earlier tween is still running therefore starts from the mid-flight
        /// position. For example, at x = -100 with addValue -300, the strip slides to -400 over
        /// duration seconds, and then Callback runs.
        /// </summary>
        public void SlidePageNumberScrollRect(float addValue, float duration, TweenCallback Callback)
        {
            Vector2 newPos = _pageNumberListScrollRect.content.anchoredPosition;
            newPos.x += addValue;

            _pageNumberListScrollRect.content.DOAnchorPos(newPos, duration).OnComplete(Callback);
        }
    }
}
