using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// Asks for a review in the store; either answer keeps "ReviewStatus" at 1 so it is asked once.
    /// </summary>
    public class UIAskReview : UIPopup
    {
        [SerializeField] private Button _yesBtn;
        [SerializeField] private Button _noBtn;
        [SerializeField] private string _storeUrl;

        public override void Init()
        {
            base.Init();
            UIUtility.SetButtonAction(_yesBtn, delegate
            {
                Application.OpenURL(_storeUrl);
                Answered();
            });
            UIUtility.SetButtonAction(_noBtn, Answered);
        }

        private void Answered()
        {
            Singleton<GameData>.Instance.ReviewStatus = 1;
            PlayerPrefs.SetInt("ReviewStatus", 1);
            PlayerPrefs.Save();
            Close();
        }
    }
}
