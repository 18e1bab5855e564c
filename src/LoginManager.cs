using com.kleberswf.lib.core;
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.HttpRequest.User;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// Account session of the player; the boot scene makes it exist before anything reads it. A
    /// login is kept on the device under "SessionId" and "Email".
    /// </summary>
    public class LoginManager : Singleton<LoginManager>
    {
        public UnityAction OnForgotPasswordSuccess;
        public UnityAction<string> OnForgotPasswordFailed;

        /// <summary>
        /// Raised when the password step of a Google login fails.
        /// </summary>
        public UnityAction<string> OnSetPasswordFailed;

        public bool HasLogin { get { return PlayerPrefs.HasKey(PlayerPrefsKey.SessionId); } }

        /// <summary>
        /// onSuccess gets whether the account has a phone number set.
        /// </summary>
        public void Login(string email, string password, UnityAction<bool> onSuccess, UnityAction<string> onFailed)
        {
            LoginRequest request = new LoginRequest();
            request.OnCompleted = delegate (LoginResult result) { OnLoginCompleted(result, onSuccess, onFailed); };
            request.SendRequest(email, password);
        }

        public void Register(string email, string password, UnityAction<bool> onSuccess, UnityAction<string> onFailed)
        {
            RegisterRequest request = new RegisterRequest();
            request.OnCompleted = delegate (LoginResult result) { OnLoginCompleted(result, onSuccess, onFailed); };
            request.SendRequest(email, password);
        }

        private void OnLoginCompleted(LoginResult result, UnityAction<bool> onSuccess, UnityAction<string> onFailed)
        {
            if (result.ErrorCode != 0)
            {
                onFailed(result.ErrorMessage);
                return;
            }

            PlayerPrefs.SetString(PlayerPrefsKey.SessionId, result.UserId);
            PlayerPrefs.SetString(PlayerPrefsKey.Email, result.Email);
            PlayerPrefs.Save();
            Singleton<PlayerDataManager>.Instance.SetParent(result.UserId);
            onSuccess(result.HasPhoneNumber);
        }

        /// <summary>
        /// Google sign-in needs the device's Google account, which is not here: the sign-in ends as
        /// cancelled.
        /// </summary>
        public void GoogleLogin(UnityAction<bool> onSuccess, UnityAction onCanceled, UnityAction<string> onFailed)
        {
            Singleton<GameData>.Instance.IsDoingGoogleLogin = true;
            onCanceled();
        }

        public void ForgotPassword(string email)
        {
            ForgotPasswordRequest request = new ForgotPasswordRequest();
            request.OnCompleted = delegate (BaseActionResult result)
            {
                if (result.ErrorCode != 0)
                {
                    if (OnForgotPasswordFailed != null)
                        OnForgotPasswordFailed(result.ErrorMessage);
                }
                else if (OnForgotPasswordSuccess != null)
                {
                    OnForgotPasswordSuccess();
                }
            };
            request.SendRequest(email);
        }

        public void ClearLoginData()
        {
            PlayerPrefs.DeleteKey(PlayerPrefsKey.SessionId);
            PlayerPrefs.DeleteKey(PlayerPrefsKey.Email);
            PlayerPrefs.Save();
        }
    }
}
