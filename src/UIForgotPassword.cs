/*
 * Forgot-password popup: the caller sets the confirm action, which reads Email, the field's raw
 * text, when it runs; nothing here checks that text.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    public class UIForgotPassword : UIPopup
    {
        [SerializeField] private InputField _emailInput;
        [SerializeField] private Button _confirmBtn;

        public string Email { get { return _emailInput.text; } }

        public void SetConfirmBtnAction(UnityAction action) { UIUtility.SetButtonAction(_confirmBtn, action); }
    }
}
