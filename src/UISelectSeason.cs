/*
 * Shows a season picker popup with a regular list and a separate special list. Init hooks the
 * AnimationEventBroadcaster so animation events drive the lifecycle. "Opening" resets the item
 * scroll, "Opened" raises OnOpened, and "Closed" destroys the whole object, so a closed instance
 * is finished. Open and Close push and pop the hardware back action under IsOpen guards. The same
 * Close serves both the on-screen and the hardware back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UISelectSeason : MonoBehaviour
    {
        [SerializeField]
        private Button _backBtn;
        [SerializeField]
        private ScrollRect _itemListScrollRect;
        [SerializeField]
        private ScrollRect _specialItemListScrollRect;
        [SerializeField]
        private GameObject _notAvailableText;

        public PopupAnimator _anim;
        private UnityAction OnHardBackButtonPressed;
        private AnimationEventBroadcaster _animatorEventBroadcaster;

        private bool _start;

        public UnityAction OnClosed;
        public UnityAction OnOpened;

        private void Start()
        {
            _start = true;
        }

        private void OnDestroy()
        {
            _backBtn = null;
            _itemListScrollRect = null;
            _anim = null;
            _animatorEventBroadcaster = null;
        }

        /// <summary>
        /// Must run before Open or Close, since both read _anim, and the broadcaster must be on
        /// this object for the hook below.
        /// </summary>
        public void Init()
        {
            // Get reference
            _animatorEventBroadcaster = GetComponent<AnimationEventBroadcaster>();
            _animatorEventBroadcaster.OnEventRaises = OnEventRaises;
            _anim = GetComponent<PopupAnimator>();

            // Initial state
            Close();

            // Button bind
            UIUtility.SetButtonAction(_backBtn, Close);

            // Set Action
            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Close);
        }

        public void Open()
        {
            if (_anim.IsOpen)
                return;

            // Pushed here and popped in Close, keeping the hardware back stack balanced.
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);

            _anim.Open();
        }

        public void Close()
        {
            if (!_anim.IsOpen)
                return;

            // The matching "Closed" animation event later destroys this object.
            HardButtonManager.Instance.PopLastAction();

            _anim.Close();

            // Raise event!!
            if (OnClosed != null)
                OnClosed();
        }

        /// <summary>
        /// Unknown keys are ignored.
        /// </summary>
        private void OnEventRaises(string key)
        {
            if (key == "Closed")
            {
                // Destroy this game object
                Destroy(gameObject);
            }
            else if (key == "Opened")
            {
                // OnOpened fires when the animation reports it is open, not when Open is called.
                if (OnOpened != null)
                    OnOpened();
            }
            else if (key == "Opening")
            {
                // Resetting at "Opening" means each opening shows the list from its start.
                _itemListScrollRect.StopMovement();
                UIUtility.ResetScroll(_itemListScrollRect);
            }
        }

        public void AddItem(Transform item, bool isSpecial)
        {
            if (!isSpecial)
            {
                item.SetParent(_itemListScrollRect.content.transform, false);
            }
            else
            {
                item.SetParent(_specialItemListScrollRect.content.transform, false);
                // Once any special item arrives the placeholder text is hidden; nothing in this
                // class shows it again.
                _notAvailableText.SetActive(false);
            }
        }
    }
}
