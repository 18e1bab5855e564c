/*
 * Holds the play scene's overlay controls. Each frame it dims the right-side panel group while the
 * grid dialog, the trophy displayer or the encyclopedia is open, and it blocks that group's input
 * only for the latter two. Start wires a pair of buttons that turn auto-dialog on or off. Those
 * buttons write GameData.Instance.AutoDialog and the "AutoDialog" PlayerPrefs key, and they show
 * whichever button fits the new state. It also creates the quiz panel on demand and spawns
 * confirmation dialogs under the quiz holder.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using com.kleberswf.lib.core;
using GARRETRA.Utility;

namespace GARRETRA.PAC {
    public class UIPACManager : Singleton<UIPACManager> {
        [SerializeField] private Button _settingBtn, _settingBtnOff, _pauseButton;
        [SerializeField] private RectTransform _quizHolder;
        [SerializeField] private GameObject _quizPanelPrefab;
        [SerializeField] private UIConfirm _UIConfirmPrefab;
        [Header("Energi Kebaikan"), SerializeField] private CanvasGroup _toRightGroupPanel;
        [SerializeField] private float _normalAlpha = 1f, _transparentAlpha = 0.5f;

        private UIQuiz _quiz;
        /// <summary>
        /// Created on first access under _quizHolder. UIQuiz destroys its own object on a "Destroy"
        /// animation event, after which Unity's null check on _quiz is true, so the next access
        /// builds a fresh panel.
        /// </summary>
        public UIQuiz Quiz {
            get {
                if (_quiz == null) {
                    GameObject go = Instantiate(_quizPanelPrefab);
                    go.transform.SetParent(_quizHolder, false );
                    _quiz = go.GetComponent<UIQuiz>();
                }
                return _quiz;
            }
        }
        protected override void Awake() {
            base.Awake();
            UIGeneral.Instance.Touch();
        }

        void Update() {
            UpdateSettingUI();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            _settingBtn = null;
            _quizHolder = null;
            _quizPanelPrefab = null;
            _UIConfirmPrefab = null;
            _toRightGroupPanel = null;
            _quiz = null;
            _pauseButton = null;
        }
        /// <summary>
        /// With only the grid dialog open, alpha drops to _transparentAlpha (0.5 by default) but
        /// the group still takes clicks. With the trophy displayer or the encyclopedia open, it is
        /// both faded and unclickable.
        /// </summary>
        private void UpdateSettingUI() {
            if (UIGridDialog.Instance.IsOpen || TrophyDisplayer.Instance.IsOpen || UIEnsiklopedia.Instance.IsOpen) {
                _toRightGroupPanel.alpha = _transparentAlpha;
            } else
                _toRightGroupPanel.alpha = _normalAlpha;
            _toRightGroupPanel.blocksRaycasts = !TrophyDisplayer.Instance.IsOpen && !UIEnsiklopedia.Instance.IsOpen;
        }
        /// <summary>
        /// _settingBtn turns auto-dialog on and _settingBtnOff turns it off. Each stores 1 or 0 in
        /// PlayerPrefs so the choice persists, then swaps which button is visible.
        /// </summary>
        void Start () {
            UIUtility.SetButtonAction(_settingBtn, () => {
                GameData.Instance.AutoDialog = true;
                PlayerPrefs.SetInt("AutoDialog", 1);
                UpdateAutoButtonView();
            });
            UIUtility.SetButtonAction(_settingBtnOff, () => {
                GameData.Instance.AutoDialog = false;
                PlayerPrefs.SetInt("AutoDialog", 0);
                UpdateAutoButtonView();
            });
            UpdateAutoButtonView();
        }

        /// <summary>
        /// The Yes button runs OnYes and then closes the dialog. OnNo is installed as the dialog's
        /// OnClosed callback, so it runs whenever UIConfirm invokes that callback. The dialog is
        /// parented with worldPositionStays false so it takes the holder's layout.
        /// </summary>
        public void ShowUIConfirm(UnityEngine.Events.UnityAction OnYes, UnityEngine.Events.UnityAction OnNo) {

            UIConfirm UIConfirm = Instantiate(_UIConfirmPrefab);
            UIConfirm.Init();
            UIConfirm.SetYesButtonAction(() => {
                OnYes();
                UIConfirm.Close();
            });
            UIConfirm.OnClosed = () => {
                OnNo();
            };
            UIConfirm.transform.SetParent(_quizHolder, false);
            UIConfirm.Open("Ingin melewati tutorial");
        }

        /// <summary>
        /// Replaces the pause button's action through UIUtility.SetButtonAction.
        /// </summary>
        public void SetPuaseButton(UnityEngine.Events.UnityAction Action) {
            UIUtility.SetButtonAction(_pauseButton, Action);
        }

        /// <summary>
        /// Exactly one of the two buttons is active. The visible one is the button that switches to
        /// the opposite state.
        /// </summary>
        public void UpdateAutoButtonView() {
            if (GameData.Instance.AutoDialog) {
                _settingBtn.gameObject.SetActive(false);
                _settingBtnOff.gameObject.SetActive(true);
            } else {
                _settingBtn.gameObject.SetActive(true);
                _settingBtnOff.gameObject.SetActive(false);
            }
        }
    }
}
