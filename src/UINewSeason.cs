/*
 * Season popup filled in one call: Init runs the base setup, sets the icon and title, lists the
 * arcs one per line and wires the close button.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// A season the gift box gave: its icon, title and arcs.
    /// </summary>
    public class UINewSeason : UIPopup
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _titleText;
        [SerializeField] private Text _arcsText;
        [SerializeField] private Button _closeBtn;

        public void Init(string title, string[] arcTitles, Sprite icon)
        {
            base.Init();
            _icon.sprite = icon;
            _titleText.text = title;
            // Each arc title goes on its own line. An empty array gives empty text, and a null
            // array makes string.Join throw.
            _arcsText.text = string.Join("\n", arcTitles);
            UIUtility.SetButtonAction(_closeBtn, Close);
        }
    }
}
