using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The first login step on iOS: the e-mail, then "lanjut" to the password, or register.
    /// </summary>
    public class UILoginIOS : UIPopup
    {
        [SerializeField] private InputField _emailInput;
        [SerializeField] private Button _lanjutBtn;
        [SerializeField] private Button _registerBtn;

        public string Email { get { return _emailInput.text; } }

        public void SetLanjutButtonAction(UnityAction action) { UIUtility.SetButtonAction(_lanjutBtn, action); }
        public void SetRegiterButtonAction(UnityAction action) { UIUtility.SetButtonAction(_registerBtn, action); }
    }
}
