using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// Login with e-mail and password, or with Google; "lupa kata sandi" asks for a new password.
    /// </summary>
    public class UILogin : UIPopup
    {
        [SerializeField] private InputField _emailInput;
        [SerializeField] private InputField _passwordInput;
        [SerializeField] private Button _okBtn;
        [SerializeField] private Button _lupaKataSandiBtn;
        [SerializeField] private Button _googleLoginBtn;

        public string Email { get { return _emailInput.text; } }
        public string Password { get { return _passwordInput.text; } }

        public void SetOkButtonAction(UnityAction action) { UIUtility.SetButtonAction(_okBtn, action); }
        public void SetLupaKataSandiButtonAction(UnityAction action) { UIUtility.SetButtonAction(_lupaKataSandiBtn, action); }
        public void SetGoogleLogin(UnityAction action) { UIUtility.SetButtonAction(_googleLoginBtn, action); }

        /// <summary>
        /// Off while a login is on its way, so it is not sent twice.
        /// </summary>
        public void ToggleAllButtonActive(bool active)
        {
            _okBtn.interactable = active;
            _lupaKataSandiBtn.interactable = active;
            _googleLoginBtn.interactable = active;
        }
    }
}
