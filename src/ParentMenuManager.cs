using com.kleberswf.lib.core;
using GARRETRA.Utility;
using Newtonsoft.Json;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// What the parent does in the menu: log in or out, and redeem a voucher code, whose seasons
    /// the gift box then shows.
    /// </summary>
    public class ParentMenuManager : MonoBehaviour
    {
        private class RedeemResult
        {
            public int ErrorCode;
            public string ErrorMessage;
            public string[] UnlockedSeasons = new string[0];
        }

        [SerializeField] private Button _loginButton;
        [SerializeField] private Button _logoutButton;
        [SerializeField] private UIInputName _inputVoucherPrefab;
        [SerializeField] private RectTransform _holder;

        public UIParentApp _UIParentApp;

        private void Awake()
        {
            // As on every other way into the login, Escape closes the login panel opened here.
            UIUtility.SetButtonAction(_loginButton, delegate
            {
                Singleton<MainMenuManager>.Instance.ShowLoginPanel();
                Singleton<HardButtonManager>.Instance.PushAction(Singleton<MainMenuManager>.Instance.CloseLoginHardBtn);
            });
            UIUtility.SetButtonAction(_logoutButton, delegate { Logout(true); });
        }

        /// <summary>
        /// The menu loads again with the account it had: its buttons follow it.
        /// </summary>
        private void Start()
        {
            ToggleLoginButtons(Singleton<GameData>.Instance.GuestMode == 1);
        }

        /// <summary>
        /// The login button shows for a guest, the logout button for an account.
        /// </summary>
        public void ToggleLoginButtons(bool showLogin)
        {
            _loginButton.gameObject.SetActive(showLogin);
            _logoutButton.gameObject.SetActive(!showLogin);
        }

        /// <summary>
        /// Back to guest mode: the account's data leaves the device and the menu starts again.
        /// </summary>
        public void Logout(bool askFirst)
        {
            if (askFirst)
            {
                UIConfirm confirm = null;
                confirm = UIUtility.ShowUIConfirmPopup(_holder, "Kamu yakin ingin keluar dari akunmu?", delegate
                {
                    confirm.OnClosed = null;
                    confirm.Close();
                    Logout(false);
                }, null);
                return;
            }

            Singleton<LoginManager>.Instance.ClearLoginData();
            Singleton<PlayerDataManager>.Instance.DeleteParent();
            Singleton<PlayerDataManager>.Instance.DeleteChild();
            Singleton<GameData>.Instance.GuestMode = 1;
            Singleton<GameData>.Instance.LogoutMode = true;
            PlayerPrefs.SetInt("GuestMode", 1);
            PlayerPrefs.Save();
            ToggleLoginButtons(true);
            Singleton<UIGeneral>.Instance.Loading.LoadScene("MainMenu");
        }

        public void OpenInputVocPopup()
        {
            UIInputName UI = Instantiate(_inputVoucherPrefab);
            UI.transform.SetParent(_holder, false);
            UI.Init();
            UI.SetLanjutButtonAction(delegate
            {
                UI.Close();
                Singleton<UIDownloadContent>.Instance.Open("Mengirim Data", false, false);
                StartCoroutine(Redeem(UI.NewName));
            });
            UI.Open();
        }

        private IEnumerator Redeem(string code)
        {
            WWW www = new WWW(string.Format("{0}?token={1}&user={2}", ServerSettings.RedeemTokenURL, WWW.EscapeURL(code), WWW.EscapeURL(Singleton<PlayerDataManager>.Instance.Parent.Id)));
            yield return www;
            Singleton<UIDownloadContent>.Instance.Close();

            RedeemResult result = string.IsNullOrEmpty(www.error) ? JsonConvert.DeserializeObject<RedeemResult>(www.text) : null;
            if (result == null)
            {
                Singleton<UIGeneral>.Instance.Connection.Open(true);
            }
            else if (result.ErrorCode != 0)
            {
                Singleton<UIErrorMessage>.Instance.Open(result.ErrorMessage);
            }
            else
            {
                Singleton<PlayerDataManager>.Instance.Parent.AddUnlockSeasons(result.UnlockedSeasons);
                Singleton<MainMenuManager>.Instance.CheckUnlockedSeasonInfo();
            }
        }
    }
}
