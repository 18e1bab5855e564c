/*
 * Controls an announcement popup built on a UIPopup. Init wires the close button, forwards the
 * popup's open and close events to OnOpened and OnClosed, and copies contact and shop links from
 * GameData into local URL arrays. SwitchAnnouncementButton chooses which link buttons a tab shows,
 * and their listeners route clicks to BannerAction or ExtShopAction. Outbound links open only
 * after the parental gate reports a correct answer, and clicks are reported to analytics. Init
 * must run before Open, Close or any button action, since it fetches the UIPopup and sizes the
 * shop URL array.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Experimental;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIAnnouncementCenterPopup : MonoBehaviour
    {
        [SerializeField]
        private Button[]
            _tabButtons;

        [SerializeField]
        private RawImage
            _pengumumanImageHolder;
        [SerializeField]
        private RectTransform
            _pengumumanLoadingHolder;
        [SerializeField]
        private Toggle
            _showPopupAgainToggle;
        [SerializeField]
        private Button
            _closeBtn;
        [SerializeField]
        private ScrollRect
            _scrollRect;
        [SerializeField]
        private AspectRatioFitter
            _aspecRatioFitter;
        [SerializeField]
        private Button _waButton = null;
        [SerializeField]
        private Button _homePageButton = null;
        [SerializeField]
        private Button _shopOneButton = null;
        [SerializeField]
        private Button _shopTwoButton = null;
        [SerializeField]
        private Button _shopThreeButton = null;
        /// <summary>
        /// Index 0 is opened directly by _waButton's listener from Init. UpdateUrls writes slots 1
        /// to 3, so the serialized array needs room up to index 3.
        /// </summary>
        [SerializeField]
        private string[] _homePageUrls;
        /// <summary>
        /// Init replaces this with an array sized to GameData's shop list. ExtShopAction indexes it
        /// as (tab - 1) * 3 plus the button's position.
        /// </summary>
        [SerializeField]
        private string[] _shopUrls;

        private UIPopup _UIPopup;
        private UIParentalGate _parentalGate;

        public Button[] TabButtons { get { return _tabButtons; } }
        public RawImage PengumumanImageHolder { get { return _pengumumanImageHolder; } }
        public RectTransform PengumumanLoadingHolder { get { return _pengumumanLoadingHolder; } }
        public Toggle ShowPopupAgainToggle { get { return _showPopupAgainToggle; } }

        public UnityAction OnOpened;
        public UnityAction OnClosed;
        private void OnDestroy()
        {
            _tabButtons = null;
            _pengumumanImageHolder = null;
            _pengumumanLoadingHolder = null;
            _showPopupAgainToggle = null;
            _closeBtn = null;
            _scrollRect = null;
            _UIPopup = null;
            _waButton.onClick.RemoveAllListeners();
        }

        public void Init()
        {
            _closeBtn.SetButtonAction(Close);
            _UIPopup = GetComponent<UIPopup>();
            _UIPopup.OnOpened = OnPopupOpened;
            _UIPopup.OnClosed = OnPopupClosed;
            // Sized before UpdateUrls fills it.
            _shopUrls = new string[GameData.Instance.OnlineShopAddressURL.Count];
            this.UpdateUrls();
            // SwitchAnnouncementButton never rebinds the home page button. It does replace the
            // contact button's direct URL listener set here once any tab other than 0 is chosen.
            this._homePageButton.onClick.AddListener(() => this.BannerAction(0));
            this._waButton.onClick.AddListener(() => Application.OpenURL(this._homePageUrls[0]));
            _UIPopup.Init();
        }

        /// <summary>
        /// Contact list entry k goes to _homePageUrls[k + 1], so entries 0 to 2 fill slots 1 to 3
        /// and slot 0 keeps its serialized value. Slots without a matching entry are left
        /// unchanged. Shop URLs are copied only when GameData holds more than three of them;
        /// otherwise the shop array is left as it was.
        /// </summary>
        public void UpdateUrls()
        {
            for (int i = 1; i < 4; i++)
            {
                if (i - 1 < GameData.Instance.WAAddressURL.Count)
                {
                    this._homePageUrls[i] = GameData.Instance.WAAddressURL[i - 1];
                }
            }
            for (int i = 0; i < this._shopUrls.Length; i++)
            {
                if (GameData.Instance.OnlineShopAddressURL.Count > 3)
                {
                    this._shopUrls[i] = GameData.Instance.OnlineShopAddressURL[i];
                }
            }
        }

        /// <summary>
        /// Tab 0 shows only the home page button. Tabs 1 and 2 show the contact button and the
        /// first shop button. Tab 3 shows the second and third shop buttons. Higher tabs show none
        /// of these. Shop buttons for tab t map to slots (t - 1) * 3, +1 and +2, so tab 2 maps to
        /// 3, 4 and 5. Listeners are cleared first so switching tabs never stacks handlers.
        /// </summary>
        public void SwitchAnnouncementButton(int index)
        {
            if (index == 0)
            {
                this._waButton.gameObject.SetActive(false);
                this._shopOneButton.gameObject.SetActive(false);
                this._shopTwoButton.gameObject.SetActive(false);
                this._shopThreeButton.gameObject.SetActive(false);
                this._homePageButton.gameObject.SetActive(true);
                return;
            }
            this._homePageButton.gameObject.SetActive(false);
            this._shopOneButton.gameObject.SetActive(index < 3);
            this._waButton.gameObject.SetActive(index < 3);
            this._shopTwoButton.gameObject.SetActive(index == 3);
            this._shopThreeButton.gameObject.SetActive(index == 3);
            _waButton.onClick.RemoveAllListeners();
            _shopOneButton.onClick.RemoveAllListeners();
            _shopTwoButton.onClick.RemoveAllListeners();
            _shopThreeButton.onClick.RemoveAllListeners();
            _waButton.onClick.AddListener(() => this.BannerAction(index));
            _shopOneButton.onClick.AddListener(() => this.ExtShopAction((index - 1) * 3));
            _shopTwoButton.onClick.AddListener(() => this.ExtShopAction(((index - 1) * 3) + 1));
            _shopThreeButton.onClick.AddListener(() => this.ExtShopAction(((index - 1) * 3) + 2));
        }

        /// <summary>
        /// Index 0 with a non-empty HomePageURL gates the home page link. Index 0 without one
        /// closes the parent app panel if it is open and gates a purchase flow instead. Any other
        /// index gates _homePageUrls[index]. Each gate shown replaces the stored _parentalGate
        /// reference.
        /// </summary>
        public void BannerAction(int index)
        {
            if (index != 0)
            {
                _parentalGate = MainMenuManager.ShowParentalGate(MainMenuManager.Instance.LoginHolder);
                _parentalGate.OnCorrectAnswer = delegate { Application.OpenURL(_homePageUrls[index]); };
            }
            else if (!string.IsNullOrEmpty(GameData.Instance.HomePageURL) && !string.Equals(GameData.Instance.HomePageURL, string.Empty, StringComparison.Ordinal))
            {
                _parentalGate = MainMenuManager.ShowParentalGate(MainMenuManager.Instance.LoginHolder);
                _parentalGate.OnCorrectAnswer = delegate { Application.OpenURL(GameData.Instance.HomePageURL); };
            }
            // Analytics labels per index; indices 1 to 3 each send three events.
            switch (index)
            {
                case 0:
                    if (!string.IsNullOrEmpty(GameData.Instance.HomePageURL) && !string.Equals(GameData.Instance.HomePageURL, string.Empty, StringComparison.Ordinal))
                    {
                        AnalyticsManager.Instance.ClickBanner("Announcement");
                    }
                    else
                    {
                        if (MainMenuManager.Instance.ParentMenu._UIParentApp != null)
                        {
                            MainMenuManager.Instance.ParentMenu._UIParentApp.Close();
                        }
                        AnalyticsManager.Instance.ClickBanner("IAP");
                        _parentalGate = MainMenuManager.ShowParentalGate(MainMenuManager.Instance.LoginHolder);
                        _parentalGate.OnCorrectAnswer = delegate
                        {
                            // Guests (GuestMode 1) are sent to the login panel with
                            // OpenIAPAfterLogin set, and an action that closes the login panel is
                            // pushed onto HardButtonManager. Other users go straight to the
                            // purchase panel. The announcement popup closes in both cases.
                            if (GameData.Instance.GuestMode == 1)
                            {
                                MainMenuManager.Instance.ShowLoginPanel();
                                GameData.Instance.OpenIAPAfterLogin = true;
                                UnityAction UnityAction = () => MainMenuManager.Instance.CloseLoginHardBtn();
                                HardButtonManager.Instance.PushAction(UnityAction);
                            }
                            else
                            {
                                MainMenuManager.Instance.OpenPurchasePanel();
                            }
                            Close();
                        };
                    }
                    break;
                case 1:
                    AnalyticsManager.Instance.ClickBanner("ArRazi");
                    AnalyticsManager.Instance.ClickBanner("WA:ArRazi");
                    AnalyticsManager.Instance.ClickBanner("WA");
                    break;
                case 2:
                    AnalyticsManager.Instance.ClickBanner("AlShifa");
                    AnalyticsManager.Instance.ClickBanner("WA:AlShifa");
                    AnalyticsManager.Instance.ClickBanner("WA");
                    break;
                case 3:
                    AnalyticsManager.Instance.ClickBanner("AlBattani");
                    AnalyticsManager.Instance.ClickBanner("WA:AlBattani");
                    AnalyticsManager.Instance.ClickBanner("WA");
                    break;
                default:
                    AnalyticsManager.Instance.ClickBanner("Any");
                    break;
            }
        }

        /// <summary>
        /// An empty shop array returns before any gate is shown. Otherwise the gate opens
        /// _shopUrls[index]. Analytics labels repeat in groups of three, so indices 0, 3 and 6
        /// share one label. Indices past 8 are logged as a banner click instead.
        /// </summary>
        public void ExtShopAction(int index)
        {
            if (_shopUrls.Length == 0) return;
            _parentalGate = MainMenuManager.ShowParentalGate(MainMenuManager.Instance.LoginHolder);
            _parentalGate.OnCorrectAnswer = delegate { Application.OpenURL(_shopUrls[index]); };
            switch (index)
            {
                case 0:
                    AnalyticsManager.Instance.ClickShopButton("Shopee");
                    break;
                case 1:
                    AnalyticsManager.Instance.ClickShopButton("Tokopedia:Ar-Razi");
                    break;
                case 2:
                    AnalyticsManager.Instance.ClickShopButton("Bukalapak");
                    break;
                case 3:
                    AnalyticsManager.Instance.ClickShopButton("Shopee");
                    break;
                case 4:
                    AnalyticsManager.Instance.ClickShopButton("Tokopedia:AlShifa");
                    break;
                case 5:
                    AnalyticsManager.Instance.ClickShopButton("Bukalapak");
                    break;
                case 6:
                    AnalyticsManager.Instance.ClickShopButton("Shopee");
                    break;
                case 7:
                    AnalyticsManager.Instance.ClickShopButton("Tokopedia:AlBattani");
                    break;
                case 8:
                    AnalyticsManager.Instance.ClickShopButton("Bukalapak");
                    break;
                default:
                    AnalyticsManager.Instance.ClickBanner("Any");
                    break;
            }
        }

        public void SetInitialToggleValue(bool on)
        {
            _showPopupAgainToggle.isOn = on;
        }

        /// <summary>
        /// Button i calls TabAction(i); the third button, for example, passes 2.
        /// </summary>
        public void SetTabButtonActions(UnityAction<int> TabAction)
        {
            for (int i = 0; i < _tabButtons.Length; i++)
            {
                _tabButtons[i].SetButtonAction(GenerateTabAction(i, TabAction));
            }
        }

        public void SetTampilkanPopupAgainToggleAction(UnityAction<bool> Action)
        {
            _showPopupAgainToggle.SetToggleAction(Action);
        }

        /// <summary>
        /// A separate method gives each delegate its own copy of index, rather than all sharing the
        /// for loop's single variable.
        /// </summary>
        private UnityAction GenerateTabAction(int index, UnityAction<int> TabAction)
        {
            return delegate { TabAction(index); };
        }

        /// <summary>
        /// The scroll is reset after opening, so each showing starts from the reset position.
        /// </summary>
        public void Open()
        {
            _UIPopup.Open();
            AnalyticsManager.Instance.CurrentPage("Announcement");
            ResetScroll();
        }

        public void Close()
        {
            AnalyticsManager.Instance.Click("CloseAnnouncement");
            _UIPopup.Close();
        }

        public void ResetScroll()
        {
            _scrollRect.ResetScroll();
        }
        /// <summary>
        /// Aspect ratio is width over height, so a 1200x600 texture gives 2; a null texture falls
        /// back to 1. The color is set to white so the texture is drawn untinted.
        /// </summary>
        public void SetPengumumanImageTexture(Texture2D texture)
        {
            if (texture != null)
            {
                _aspecRatioFitter.aspectRatio = (float)texture.width / (float)texture.height;
            }
            else
            {
                _aspecRatioFitter.aspectRatio = 1;
            }
            _pengumumanImageHolder.texture = texture;
            _pengumumanImageHolder.color = Color.white;
        }

        /// <summary>
        /// The null checks let OnOpened and OnClosed stay unassigned.
        /// </summary>
        private void OnPopupOpened()
        {
            if (OnOpened != null)
            {
                OnOpened();
            }
        }
        private void OnPopupClosed()
        {
            if (OnClosed != null)
            {
                OnClosed();
            }
        }
    }
}
