using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The second login step on iOS: the password, then "lanjut", or "lupa password".
    /// </summary>
    public class UIInputPassword : UIPopup
    {
        [SerializeField] private Button _lanjutBtn;
        [SerializeField] private Button _lupaPasswordBtn;

        public void SetLanjutButtonAction(UnityAction action) { UIUtility.SetButtonAction(_lanjutBtn, action); }
        public void SetLupaPasswordButtonAction(UnityAction action) { UIUtility.SetButtonAction(_lupaPasswordBtn, action); }
    }
}
