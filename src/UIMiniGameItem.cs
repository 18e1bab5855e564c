/*
 * One mini-game entry: Init sets its title, lock icon and tap action. SetStar writes the star
 * count against the maximum and may animate it. Star exposes the image so its sprite can be
 * changed.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// A mini-game in the list: its title, the stars its replays gathered and their picture.
    /// </summary>
    public class UIMiniGameItem : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Text _titleText;
        [SerializeField] private Image _star;
        [SerializeField] private Text _starText;
        [SerializeField] private GameObject _lockIcon;
        [SerializeField] private Animator _anim;

        public Image Star { get { return _star; } }

        public void Init(string title, bool isLock, UnityAction action)
        {
            _titleText.text = title;
            // The lock is only shown; the button stays tappable, so the action itself must handle
            // a locked game.
            _lockIcon.SetActive(isLock);
            UIUtility.SetButtonAction(_button, action);
        }

        public void SetStar(int star, bool animate)
        {
            // A star value of 3 shows as "3/" followed by the constant; nothing here clamps the
            // value to that maximum.
            _starText.text = string.Format("{0}/{1}", star, Constants.MaxMiniGameGrindingStar);
            if (animate)
                _anim.SetTrigger("Star");
        }

        public void SetStarSprite(Sprite sprite)
        {
            _star.sprite = sprite;
        }
    }
}
