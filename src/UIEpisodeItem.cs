/*
 * Shows one episode button: Init sets its number text and tap action, SetView and SetStar set what
 * shows, and two animator triggers play the star and unlock effects.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// An episode on the season's world: its number, lock, "new" mark and the trophies earned.
    /// </summary>
    public class UIEpisodeItem : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Text _numberText;
        [SerializeField] private GameObject _lockIcon;
        [SerializeField] private GameObject _newMark;
        [SerializeField] private GameObject _starHolder;
        [SerializeField] private Text _starText;
        [SerializeField] private Animator _anim;

        public void Init(int number, UnityAction action)
        {
            _numberText.text = number.ToString().ToDigitalNumber(2);
            UIUtility.SetButtonAction(_button, action);
        }

        public void SetView(bool isUnlocked, bool isInteractable, bool showStar, bool isNew)
        {
            // The lock and the tap state are set separately, so an unlocked episode can still be
            // made untappable, and a locked one tappable.
            _lockIcon.SetActive(!isUnlocked);
            _button.interactable = isInteractable;
            _starHolder.SetActive(showStar);
            _newMark.SetActive(isNew);
        }

        /// <summary>
        /// SetStar and SetView both set the star holder, so whichever is called last decides
        /// whether it shows.
        /// </summary>
        public void SetStar(bool show, int totalCollectedAchievement)
        {
            _starHolder.SetActive(show);
            _starText.text = totalCollectedAchievement.ToString();
        }

        public void ShowStarAnimation()
        {
            // "Star" and "Unlock" must match trigger parameter names in the item's Animator
            // Controller.
            _anim.SetTrigger("Star");
        }

        public void ShowUnlockAnimation()
        {
            _anim.SetTrigger("Unlock");
        }
    }
}
