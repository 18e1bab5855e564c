/*
 * Runs a popup list whose back button and hardware back action both close it. Init must run first:
 * it fetches the PopupAnimator, forces the closed state, binds the on-screen back button and
 * builds the hardware back handler. Open and Close are guarded on IsOpen, so each push onto the
 * HardButtonManager stack is paired with exactly one pop. AddItem reparents entries into the
 * scroll content and counts them for IsEmpty.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.Events;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIGeneralEncyclopediaMenu : MonoBehaviour
    {
        [SerializeField]
        private Button _backBtn;
        [SerializeField]
        private ScrollRect _itemListScrollRect;

        private PopupAnimator _anim;
        private UnityAction OnHardBackButtonPressed;
        /// <summary>
        /// Only ever incremented by AddItem and never reset, so IsEmpty stays false once any item
        /// was added.
        /// </summary>
        private int _itemCount;

        private List<Button> _pageNumberButtons = new List<Button>();

        public UnityAction OnClosed;

        public bool IsEmpty { get { return _itemCount <= 0; } }

        private void OnDestroy()
        {
            _backBtn = null;
            _itemListScrollRect = null;
            _pageNumberButtons = null;
            _anim = null;
        }

        #region Content

        /// <summary>
        /// Close returns early when the animator already reports closed, so this does not pop a
        /// hardware action that was never pushed.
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
                // The hardware back path plays the select sound before closing; the on-screen back
                // button calls Close directly without it.
                AudioManager.Instance.PlaySFX("select");
                Close();
            };
        }

        public void Open()
        {
            if (_anim.IsOpen)
                return;

            // Pushed on open and popped in Close; the IsOpen guards keep the stack from gaining or
            // losing extra entries on repeated calls.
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

        public void AddItem(Transform item)
        {
            _itemCount++;
            // false keeps the item's local layout values so the content's layout controls
            // placement.
            item.SetParent(_itemListScrollRect.content.transform, false);
        }

        public void ResetItemListScrollRect()
        {
            // Stopping inertia first keeps a still-moving scroll from drifting away from the reset
            // position.
            _itemListScrollRect.StopMovement();
            _itemListScrollRect.content.anchoredPosition = Vector2.zero;
        }

        #endregion
    }
}
