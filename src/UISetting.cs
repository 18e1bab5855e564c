/*
 * Runs the settings popup that UIGeneral instantiates and initialises. Init fetches the animator,
 * starts closed with the credits hidden, binds every button and paints the BGM and SFX icons from
 * AudioManager. The BGM and SFX toggles write straight to AudioManager. The auto-dialog value
 * lives only locally: OpenSettingPanel seeds it, and each toggle reports it through
 * OnAutoDialogChanged for the owner to store. The credits subpanel pushes its own hardware back
 * action above the panel's, so the hardware back closes credits before the panel. The "Closed"
 * animation event destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using com.kleberswf.lib.core;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UISetting : MonoBehaviour
    {
        [SerializeField]
        private Button _backBtn;
        [SerializeField]
        private Button _creditBtn;
        [SerializeField]
        private Button _closeCreditBtn;
        [SerializeField]
        private GameObject _creditPanel;
        [SerializeField]
        private ScrollRect _scrollRect;

        //
        // BGM
        //
        [Header("BGM")]
        [SerializeField]
        private Button _BGMBtn;
        [SerializeField]
        private Sprite _onBGMSprite;
        [SerializeField]
        private Sprite _offBGMSprite;

        //
        // SFX
        //
        [Header("SFX")]
        [SerializeField]
        private Button _SFXBtn;
        [SerializeField]
        private Sprite _onSFXSprite;
        [SerializeField]
        private Sprite _offSFXSprite;

        //
        // Auto Dialog
        //
        [SerializeField]
        [Header("Auto Dialog")]
        private Button _autoDialogBtn;
        [SerializeField]
        private Sprite _onAutoDialogSprite;
        [SerializeField]
        private Sprite _offAUtoDialogSprite;
        /// <summary>
        /// A local copy seeded by OpenSettingPanel; this class never reads GameData for it.
        /// </summary>
        private bool _autoDialogOn;

        private PopupAnimator _anim;
        private AnimationEventBroadcaster _animatorEventBroadcaster;

        private UnityAction OnHardBackButtonPressed;
        private UnityAction OnHardBackButtonCreditPressed;

        public UnityAction OnClosed;
        public UnityAction OnOpened;

        public UnityAction<bool> OnAutoDialogChanged;

        /// <summary>
        /// Valid only after Init has assigned _anim.
        /// </summary>
        public bool IsOpen { get { return _anim.IsOpen; } }

        private void OnDestroy()
        {
            _backBtn = null;
            _creditBtn = null;
            _closeCreditBtn = null;
            _creditPanel = null;
            _scrollRect = null;
            _BGMBtn = null;
            _onBGMSprite = null;
            _offBGMSprite = null;
            _SFXBtn = null;
            _onSFXSprite = null;
            _offSFXSprite = null;
            _animatorEventBroadcaster = null;
        }

        public void Init()
        {
            // Get reference
            _animatorEventBroadcaster = GetComponent<AnimationEventBroadcaster>();
            _animatorEventBroadcaster.OnEventRaises = OnEventRaises;
            _anim = GetComponent<PopupAnimator>();

            // Initial state
            _anim.Close();
            // Credits start hidden so OpenCreditPanel's activeInHierarchy guard lets the first
            // open through.
            _creditPanel.SetActive(false);

            // Button bind
            UIUtility.SetButtonAction(_backBtn, CloseSettingPanel);

            UIUtility.SetButtonAction(_BGMBtn, SetBGMOn);
            UIUtility.SetButtonAction(_SFXBtn, SetSFXOn);
            UIUtility.SetButtonAction(_autoDialogBtn, SetAutoDialogOn);
            UIUtility.SetButtonAction(_creditBtn, OpenCreditPanel);
            UIUtility.SetButtonAction(_closeCreditBtn, CloseCreditPanel);

            // Hard button action
            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(CloseSettingPanel);
            // Kept apart from the panel's back action because the credits action sits above it on
            // the hardware back stack while credits are open.
            OnHardBackButtonCreditPressed = UIUtility.GenerateButtonAction(CloseCreditPanel);

            // Update
            UpdateBGMBtnView();
            // The auto-dialog icon is not painted here because its value arrives only with
            // OpenSettingPanel.
            UpdateSFXBtnView();
        }

        public void OpenSettingPanel(bool isAutoDialogOn)
        {
            if (_anim.IsOpen)
                return;

            // The guard above ensures this push happens once per opening, matched by the pop in
            // CloseSettingPanel.
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);

            _autoDialogOn = isAutoDialogOn;
            UpdateAutoDialogBtnView();

            _anim.Open();

            // Raised immediately on open, unlike UISelectSeason, which waits for an animation
            // event.
            if (OnOpened != null)
                OnOpened();
        }

        public void CloseSettingPanel()
        {
            if (!_anim.IsOpen)
                return;

            HardButtonManager.Instance.PopLastAction();

            _anim.Close();

            // Raise event!!
            if (OnClosed != null)
                OnClosed();
        }

        #region Update View

        private void UpdateBGMBtnView()
        {
            // Reads the current flag from AudioManager, so the icon matches the audio state even
            // when it was changed elsewhere.
            _BGMBtn.image.sprite = !AudioManager.Instance.OnBGM ? _offBGMSprite : _onBGMSprite;
        }

        private void UpdateSFXBtnView()
        {
            _SFXBtn.image.sprite = !AudioManager.Instance.OnSFX ? _offSFXSprite : _onSFXSprite;
        }

        private void UpdateAutoDialogBtnView()
        {
            _autoDialogBtn.image.sprite = !_autoDialogOn ? _offAUtoDialogSprite : _onAutoDialogSprite;
        }
        #endregion

        #region Button Actions
        private void SetBGMOn()
        {
            AudioManager.Instance.PlaySFX("select");

            // The flag is flipped first, and the new value is then passed to SetOnBGM and read
            // back for the icon.
            AudioManager.Instance.OnBGM = !AudioManager.Instance.OnBGM;
            AudioManager.Instance.SetOnBGM(AudioManager.Instance.OnBGM);

            UpdateBGMBtnView();
        }

        private void SetSFXOn()
        {
            AudioManager.Instance.PlaySFX("select");

            AudioManager.Instance.OnSFX = !AudioManager.Instance.OnSFX;
            AudioManager.Instance.SetOnSFX(AudioManager.Instance.OnSFX);

            UpdateSFXBtnView();
        }

        private void SetAutoDialogOn()
        {
            // Unlike the BGM and SFX toggles, this plays no sound and does not persist anything;
            // persistence is left to the OnAutoDialogChanged subscriber.
            _autoDialogOn = !_autoDialogOn;
            UpdateAutoDialogBtnView();

            if (OnAutoDialogChanged != null)
                OnAutoDialogChanged(_autoDialogOn);
        }
        #endregion

        #region Credit

        private void OpenCreditPanel()
        {
            // Guards on visibility so a repeated open cannot push a second credits action.
            if (_creditPanel.activeInHierarchy)
                return;

            HardButtonManager.Instance.PushAction(OnHardBackButtonCreditPressed);

            // Each opening shows the credits scrolled back to the start.
            _scrollRect.content.anchoredPosition = Vector2.zero;
            _creditPanel.SetActive(true);
        }

        public void CloseCreditPanel()
        {
            if (!_creditPanel.activeInHierarchy)
                return;

            // Pops the credits action pushed in OpenCreditPanel, leaving the panel's own back
            // action on top.
            HardButtonManager.Instance.PopLastAction();

            _creditPanel.SetActive(false);
        }

        #endregion

        /// <summary>
        /// Only "Closed" is handled; destroying here ends this instance, and UIGeneral creates a
        /// new one on the next open.
        /// </summary>
        private void OnEventRaises(string key)
        {
            if (key == "Closed")
            {
                // Destroy this game object
                Destroy(gameObject);
            }
        }
    }
}
