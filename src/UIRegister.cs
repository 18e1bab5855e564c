/*
 * A registration popup that hands its three fields' text to the caller and runs whatever action
 * the caller attaches to the register button; it checks nothing itself.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    public class UIRegister : UIPopup
    {
        [SerializeField] private InputField _emailInput;
        [SerializeField] private InputField _passwordInput;
        [SerializeField] private InputField _confirmPasswordInput;
        [SerializeField] private Button _registerBtn;

        public string Email { get { return _emailInput.text; } }
        public string Password { get { return _passwordInput.text; } }
        public string ConfirmPassword { get { return _confirmPasswordInput.text; } }

        /// <summary>
        /// Each call replaces the button's earlier listeners.
        /// </summary>
        public void SetRegisterBtnAction(UnityAction action) { UIUtility.SetButtonAction(_registerBtn, action); }
    }
}
