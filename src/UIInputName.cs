/*
 * Name popup: the caller sets the lanjut action, and that action reads NewName, which is the input
 * field's text exactly as typed, unchecked and untrimmed.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The child's new name.
    /// </summary>
    public class UIInputName : UIPopup
    {
        [SerializeField] private InputField _nameInput;
        [SerializeField] private Button _lanjutBtn;

        public string NewName { get { return _nameInput.text; } }

        public void SetLanjutButtonAction(UnityAction action) { UIUtility.SetButtonAction(_lanjutBtn, action); }
    }
}
