using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// Ways to reach the makers; the e-mail button opens the feedback form.
    /// </summary>
    public class UIContactUs : UIPopup
    {
        [SerializeField] private Button _emailBtn;
        [SerializeField] private Button _closeBtn;

        public override void Init()
        {
            base.Init();
            UIUtility.SetButtonAction(_emailBtn, delegate { MainMenuManager.ShowEmailForm(transform.parent); });
            UIUtility.SetButtonAction(_closeBtn, Close);
        }
    }
}
