/*
 * A singleton popup that shows one of four encyclopedia entry views at a time. Each Show method
 * returns early while the popup is open. Otherwise it pushes a back-button action, fills the
 * chosen view, turns it on and the other three off, and opens the animation. When GameData's
 * AutoDialog is set and the scene is not MainMenu, it also starts a coroutine that closes the
 * panel after five seconds. ClosePanel pops the back-button action, closes the animation and
 * raises OnClosed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine.SceneManagement;

namespace GARRETRA.PAC
{
    public class UIEnsiklopedia : Singleton<UIEnsiklopedia>
    {
        [SerializeField] private UINewCharacter _character;
        [SerializeField] private UINewKartuKebaikan _kartuKebaikan;
        [SerializeField] private UINewTrivium _trivium;
        [SerializeField] private UIIslamicEncyclopedia _islamicEncyclopedia;
        [SerializeField] private Button _closePanelButton;
        [SerializeField] private ParticleSystem _splashHijau;
        [SerializeField] private AudioDetail _openSFX;

        private PopupAnimator _anim;

        public UnityEngine.Events.UnityAction OnClosed;
        private UnityEngine.Events.UnityAction OnHardBackButtonPressed;

        public bool IsOpen { get { return _anim.IsOpen; } }

        protected override void Awake()
        {
            base.Awake();
            _anim = GetComponent<PopupAnimator>();
            _anim.Close();
            // Of the four views, only the character view is switched off here. Each Show call sets
            // all four anyway.
            _character.gameObject.SetActive(false);
            UIUtility.SetButtonAction(_closePanelButton, ClosePanel);
            // The back button and the close button both end in ClosePanel.
            OnHardBackButtonPressed = HardButtonManager.CreateAction(ClosePanel);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _character = null;
            _kartuKebaikan = null;
            _trivium = null;
            _islamicEncyclopedia = null;
            _closePanelButton = null;
            _splashHijau = null;
            _openSFX = null;
            _anim = null;
        }

        /// <summary>
        /// The character view takes an icon prefab, while the card and trivium views take a Sprite.
        /// </summary>
        public void ShowCharacterEnsiklopedia(string title, string explanation, GameObject iconPrefab)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _character.InitView(title, explanation, iconPrefab);
            _character.gameObject.SetActive(true);
            _kartuKebaikan.gameObject.SetActive(false);
            _trivium.gameObject.SetActive(false);
            _islamicEncyclopedia.gameObject.SetActive(false);
            _anim.Open();

            string currScene = SceneManager.GetActiveScene().name;
            // Every Show method repeats this check, so auto-closing applies to all four views
            // outside MainMenu.
            if(GameData.Instance.AutoDialog && !currScene.Equals("MainMenu"))
            {
                StartCoroutine(DelayedCloseDialog());
            }
        }

        /// <summary>
        /// Waits five seconds of scaled game time, then calls ClosePanel. If the panel was already
        /// closed at that moment, ClosePanel's guard makes the call do nothing.
        /// </summary>
        public IEnumerator DelayedCloseDialog()
        {
            yield return new WaitForSeconds(5f);
            ClosePanel();
        }

        public void ShowKartuKebaikanEnsiklopedia(string title, string explanation, Sprite icon)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _kartuKebaikan.InitView(title, explanation, icon);
            _kartuKebaikan.gameObject.SetActive(true);
            _character.gameObject.SetActive(false);
            _trivium.gameObject.SetActive(false);
            _islamicEncyclopedia.gameObject.SetActive(false);
            _anim.Open();

            string currScene = SceneManager.GetActiveScene().name;
            if (GameData.Instance.AutoDialog && !currScene.Equals("MainMenu"))
            {
                StartCoroutine(DelayedCloseDialog());
            }
        }

        public void ShowTriviumEnsiklopedia(string title, string explanation, Sprite icon)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _trivium.InitView(title, explanation, icon);
            _kartuKebaikan.gameObject.SetActive(false);
            _character.gameObject.SetActive(false);
            _trivium.gameObject.SetActive(true);
            _islamicEncyclopedia.gameObject.SetActive(false);
            _anim.Open();

            string currScene = SceneManager.GetActiveScene().name;
            if (GameData.Instance.AutoDialog && !currScene.Equals("MainMenu"))
            {
                StartCoroutine(DelayedCloseDialog());
            }
        }

        public void ShowIslamicEncyclopedia(string title, string explanation)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _islamicEncyclopedia.InitView(title, explanation);
            _islamicEncyclopedia.gameObject.SetActive(true);
            _kartuKebaikan.gameObject.SetActive(false);
            _character.gameObject.SetActive(false);
            _trivium.gameObject.SetActive(false);
            _anim.Open();

            string currScene = SceneManager.GetActiveScene().name;
            if (GameData.Instance.AutoDialog && !currScene.Equals("MainMenu"))
            {
                StartCoroutine(DelayedCloseDialog());
            }
        }

        public void ClosePanel()
        {
            // The guard means a late DelayedCloseDialog or a second click on a closed panel cannot
            // pop another screen's back-button entry.
            if (!_anim.IsOpen) return;
            HardButtonManager.Instance.PopLastAction();
            AudioManager.Instance.PlaySFX("select", false);
            // Only the character and card views are switched off on close. The trivium and Islamic
            // encyclopedia views keep their state until the next Show call.
            _character.gameObject.SetActive(false);
            _kartuKebaikan.gameObject.SetActive(false);
            _anim.Close();
            if (OnClosed != null) OnClosed();
        }

        /// <summary>
        /// PlaySplashHijau and PlaySFX are public, parameterless hooks that only play the splash
        /// particle or the open sound.
        /// </summary>
        public void PlaySplashHijau()
        {
            _splashHijau.Play();
        }

        public void PlaySFX()
        {
            AudioManager.Instance.PlaySFX(_openSFX, false);
        }

        public void Closed()
        {

        }
    }
}
