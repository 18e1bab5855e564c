/*
 * Init sets every visual of the item in one call and can be called again to redraw it, since the
 * button's listener is replaced, not added.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// A season in the season list: number, title and icon, drawn open or locked.
    /// </summary>
    public class UISeasonItem : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _background;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _titleBg;
        [SerializeField] private Image _numberBg;
        [SerializeField] private Text _titleText;
        [SerializeField] private Text _numberText;
        [SerializeField] private GameObject _lockIcon;

        public void Init(string title, int number, Sprite icon, Sprite titleBg, Sprite numberBg, bool isLock, Color itemColor, Color titleTextColor, UnityAction action)
        {
            _titleText.text = title;
            _titleText.color = titleTextColor;
            // Pads to two digits: 7 shows as "07", while 12 and 123 stay as they are, because
            // padding never cuts.
            _numberText.text = number.ToString().ToDigitalNumber(2);
            _icon.sprite = icon;
            _titleBg.sprite = titleBg;
            _numberBg.sprite = numberBg;
            _background.color = itemColor;
            // Locking only shows the icon; the button gets the action either way, so what a tap on
            // a locked item does is up to that action.
            _lockIcon.SetActive(isLock);
            UIUtility.SetButtonAction(_button, action);
        }
    }
}
