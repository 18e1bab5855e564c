/*
 * A singleton popup that shows one trophy view at a time. Each Show method returns early if the
 * popup is already open. Otherwise it pushes a back-button action onto HardButtonManager, turns on
 * the requested view and turns off the other four, fills in that view's text and opens the
 * animation. CloseTrophyPanel pops that action, closes the animation and raises OnClosed. The
 * IsOpen checks on both sides pair every push with a single pop, which keeps the back-button stack
 * in step with the popup.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class TrophyDisplayer : Singleton<TrophyDisplayer>
    {
        [SerializeField] private Button _closePanelButton;
        [SerializeField] private ParticleSystem[] _burst1Particles;
        [SerializeField] private ParticleSystem[] _burst2Particles;
        [SerializeField] private AudioDetail _confettiSFX;

        [Header("Trophy")]
        [SerializeField] private UITextGetTrophy _getBookTrophy;
        [SerializeField] private UITextGetTrophy _getMiniGameTrophy;
        [SerializeField] private UITextGetTrophy _getQuizTrophy;
        [SerializeField] private UITextGetTrophy _getTriviaTrophy;
        [SerializeField] private GameObject _toyBoxTrophy;

        private PopupAnimator _anim;

        /// <summary>
        /// Raised at the end of each CloseTrophyPanel call that actually closes the popup, whether
        /// it came from the close button or the hardware back button.
        /// </summary>
        public UnityEngine.Events.UnityAction OnClosed;
        /// <summary>
        /// Built once in Awake and pushed by every Show method. It plays the select sound and then
        /// runs CloseTrophyPanel.
        /// </summary>
        private UnityEngine.Events.UnityAction OnHardBackButtonPressed;

        public bool IsOpen { get { return _anim.IsOpen; } }

        protected override void Awake()
        {
            base.Awake();
            _anim = GetComponent<PopupAnimator>();
            // Puts the popup into its closed state before any Show call arrives.
            _anim.Close();
            _closePanelButton.onClick.AddListener(CloseTrophyPanel);
            OnHardBackButtonPressed = delegate ()
            {
                AudioManager.Instance.PlaySFX("select", false);
                CloseTrophyPanel();
            };
        }

        void Start()
        {
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _closePanelButton = null;
            _burst1Particles = null;
            _burst2Particles = null;
            _confettiSFX = null;

            _getBookTrophy = null;
            _getMiniGameTrophy = null;
            _getQuizTrophy = null;
            _getTriviaTrophy = null;
            _toyBoxTrophy = null;

            _anim = null;
        }

        public void ShowTrophyBook(string episodeTitle)
        {
            // Returning here also skips the push below. A second Show while a trophy is on screen
            // therefore neither swaps the view nor adds another back-button entry.
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _getBookTrophy.gameObject.SetActive(true);
            _getMiniGameTrophy.gameObject.SetActive(false);
            _getQuizTrophy.gameObject.SetActive(false);
            _toyBoxTrophy.SetActive(false);
            _getTriviaTrophy.gameObject.SetActive(false);
            _getBookTrophy.InitView(episodeTitle);
            _anim.Open();
        }

        public void ShowMiniGameTrophy(string miniGameTitle)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _getMiniGameTrophy.gameObject.SetActive(true);
            _getBookTrophy.gameObject.SetActive(false);
            _getQuizTrophy.gameObject.SetActive(false);
            _toyBoxTrophy.SetActive(false);
            _getTriviaTrophy.gameObject.SetActive(false);
            _getMiniGameTrophy.InitView(miniGameTitle);
            _anim.Open();
        }

        public void ShowQuizTrophy(string quizTitle)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _getQuizTrophy.gameObject.SetActive(true);
            _getMiniGameTrophy.gameObject.SetActive(false);
            _getBookTrophy.gameObject.SetActive(false);
            _toyBoxTrophy.SetActive(false);
            _getTriviaTrophy.gameObject.SetActive(false);
            _getQuizTrophy.InitView(quizTitle);
            _anim.Open();
        }

        /// <summary>
        /// The toy box trophy is a plain GameObject with no InitView, so only its visibility
        /// changes.
        /// </summary>
        public void ShowToyBoxTrophy()
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _toyBoxTrophy.SetActive(true);
            _getQuizTrophy.gameObject.SetActive(false);
            _getMiniGameTrophy.gameObject.SetActive(false);
            _getBookTrophy.gameObject.SetActive(false);
            _getTriviaTrophy.gameObject.SetActive(false);
            _anim.Open();
        }

        /// <summary>
        /// Takes an id rather than a title and passes it to InitView unchanged.
        /// </summary>
        public void ShowTriviaTrophy(string triviaId)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _toyBoxTrophy.SetActive(false);
            _getQuizTrophy.gameObject.SetActive(false);
            _getMiniGameTrophy.gameObject.SetActive(false);
            _getBookTrophy.gameObject.SetActive(false);
            _getTriviaTrophy.InitView(triviaId);
            _getTriviaTrophy.gameObject.SetActive(true);
            _anim.Open();
        }

        public void CloseTrophyPanel()
        {
            // This guard stops PopLastAction from removing another screen's entry from the
            // back-button stack when the panel is already closed.
            if (!_anim.IsOpen) return;
            HardButtonManager.Instance.PopLastAction();
            AudioManager.Instance.PlaySFX("select", false);
            // Only the book and minigame views are switched off here. The quiz, trivia and toy box
            // views keep their state until the next Show call sets all five views again.
            _getBookTrophy.gameObject.SetActive(false);
            _getMiniGameTrophy.gameObject.SetActive(false);
            _anim.Close();
            if (OnClosed != null) OnClosed();
        }

        /// <summary>
        /// PlayBurst1 and PlayBurst2 start every particle system in their arrays in order. An empty
        /// array plays nothing.
        /// </summary>
        public void PlayBurst1()
        {
            for (int i = 0; i < _burst1Particles.Length; i++)
            {
                _burst1Particles[i].Play();
            }
        }

        public void PlayBurst2()
        {
            for (int i = 0; i < _burst2Particles.Length; i++)
            {
                _burst2Particles[i].Play();
            }
        }

        public void PlaySFX()
        {
            AudioManager.Instance.PlaySFX(_confettiSFX, false);
        }

        public void Closed()
        {

        }

        private void OnAchievementPanelClosed()
        {
        }

    }
}
