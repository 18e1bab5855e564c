/*
 * Holds the burger menu popup's buttons. Init wires only the close button, to the popup's Close.
 * The other five buttons are exposed through read-only properties so that other code can attach
 * their actions.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The burger menu: voucher, store, announcements, settings and contact.
    /// </summary>
    public class BurgerMenuController : UIPopup
    {
        [SerializeField] private Button _kodeVoucherButton;
        [SerializeField] private Button _storeButton;
        [SerializeField] private Button _announcementButton;
        [SerializeField] private Button _inListSettingButton;
        [SerializeField] private Button _contactSelectButton;
        /// <summary>
        /// The close button has no property, so Init is the only place it gets an action.
        /// </summary>
        [SerializeField] private Button _closeButton;

        public Button KodeVoucherButton { get { return _kodeVoucherButton; } }
        public Button StoreButton { get { return _storeButton; } }
        public Button AnnouncementButton { get { return _announcementButton; } }
        public Button InListSettingButton { get { return _inListSettingButton; } }
        public Button ContactSelectButton { get { return _contactSelectButton; } }

        public override void Init()
        {
            // The base popup setup runs before the close button is given its action.
            base.Init();
            UIUtility.SetButtonAction(_closeButton, Close);
        }
    }
}
