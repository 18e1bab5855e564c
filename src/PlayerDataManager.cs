using com.kleberswf.lib.core;
using LansaRen.PHPServerConn.HttpRequest.User;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// The player's data on this device: the parent and the child playing, saved to a file. Until
    /// an account is loaded a guest child plays. The account's device binding, user and children
    /// come from the server; each step tells how it went through its On* events.
    /// </summary>
    public class PlayerDataManager : Singleton<PlayerDataManager>
    {
        private const string FileName = "PlayerData";
        private const string GuestId = "guest";

        private bool _isBusy;

        public ParentData Parent { get; private set; }

        public UnityAction OnValidateDeviceSuccess;
        public UnityAction<string> OnValidateDeviceFailed;
        public UnityAction<string> OnValidateDeviceLoginFailed;
        public UnityAction OnInvalidDeviceLogin;
        public UnityAction OnRegisterDeviceLoginSuccess;
        public UnityAction<string> OnRegisterDeviceLoginFailed;
        public UnityAction OnLoadUserSuccess;
        public UnityAction<string> OnLoadUserFailed;
        public UnityAction OnLoadChildSuccess;
        public UnityAction<string> OnLoadChildFailed;

        /// <summary>
        /// The player went through the login this run (as the guest or with an account), so the
        /// menu does not ask again when it loads again.
        /// </summary>
        public bool IsLogOn { get; private set; }

        public bool HasChildSelected { get { return PlayerPrefs.HasKey(PlayerPrefsKey.ChildIndex); } }

        /// <summary>
        /// The child playing is one of the account's, not the guest.
        /// </summary>
        public bool IsChildDataInitialized { get { return Parent.PlayingChild != null && Parent.PlayingChild.Id != GuestId; } }

        protected override void Awake()
        {
            base.Awake();

            Parent = SerializationManager.Load<ParentData>(FileName);
            if (Parent == null)
            {
                DeleteParent();
            }
        }

        /// <summary>
        /// Adds the energi kebaikan just earned to the total kept on this device.
        /// </summary>
        public void SaveEnergiKebaikan(int energiKebaikan)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.EnergiKebaikan(), PlayerPrefs.GetInt(PlayerPrefsKey.EnergiKebaikan(), 0) + energiKebaikan);
        }

        /// <summary>
        /// Keeps the best star count a mini-game replay has reached.
        /// </summary>
        public void SaveGrindingMiniGameStar(string mongoId, int star)
        {
            string key = PlayerPrefsKey.MiniGameStar(mongoId);
            PlayerPrefs.SetInt(key, Mathf.Max(PlayerPrefs.GetInt(key, 0), star));
        }

        /// <summary>
        /// The episode's comic has been unlocked in the playing child's progress; it is written.
        /// </summary>
        public void SaveComicUnlocked(string arcMongoId, string episodeId)
        {
            Save(false);
        }

        /// <summary>
        /// Writes the player's data to this device; sending it to the server is the account's part.
        /// </summary>
        public void Save(bool sendToServer)
        {
            SerializationManager.Save(FileName, Parent);
        }

        /// <summary>
        /// The gift box has taken the unlocked seasons; what is left of them is kept.
        /// </summary>
        public void SaveUnlockedSeasonsRead()
        {
            Save(false);
        }

        /// <summary>
        /// Forgets a request still on its way, so a new one can be sent.
        /// </summary>
        public void ResetBusyStatus()
        {
            _isBusy = false;
        }

        /// <summary>
        /// Marks the account logged in on this device; its user and children load later.
        /// </summary>
        public void SetParent(string id)
        {
            Parent.Id = id;
            Save(false);
        }

        /// <summary>
        /// Back to the guest: the account's data on this device is dropped.
        /// </summary>
        public void DeleteParent()
        {
            IsLogOn = false;
            Parent = new ParentData { PlayingChild = new PlayerProgress { Id = GuestId } };
            SerializationManager.Delete(FileName);
        }

        public void DeleteChild()
        {
            Parent.PlayingChild = new PlayerProgress { Id = GuestId };
            PlayerPrefs.DeleteKey(PlayerPrefsKey.ChildIndex);
        }

        /// <summary>
        /// At start, for an account already logged in: the device must still be the account's.
        /// </summary>
        public void SendValidateDevice()
        {
            ValidateDeviceRequest request = new ValidateDeviceRequest();
            request.OnCompleted = delegate (ValidateDeviceResult result)
            {
                if (result.ErrorCode != 0)
                    Raise(OnValidateDeviceFailed, result.ErrorMessage);
                else if (!result.IsValid)
                    Raise(OnValidateDeviceFailed, "Akun dipakai di HP lain");
                else if (OnValidateDeviceSuccess != null)
                    OnValidateDeviceSuccess();
            };
            request.SendRequest(SystemInfo.deviceUniqueIdentifier);
        }

        /// <summary>
        /// Right after login: a device the account is not bound to raises OnInvalidDeviceLogin;
        /// otherwise the device is bound. With no account (the guest) there is nothing to bind:
        /// OnInvalidDeviceLogin lets the guest through, and the guest is logged on.
        /// </summary>
        public void ValidateDeviceLogin()
        {
            if (string.IsNullOrEmpty(Parent.Id))
            {
                if (OnInvalidDeviceLogin != null)
                    OnInvalidDeviceLogin();
                IsLogOn = true;
                return;
            }

            ValidateDeviceRequest request = new ValidateDeviceRequest();
            request.OnCompleted = delegate (ValidateDeviceResult result)
            {
                if (result.ErrorCode != 0)
                    Raise(OnValidateDeviceLoginFailed, result.ErrorMessage);
                else if (!result.IsValid)
                {
                    if (OnInvalidDeviceLogin != null)
                        OnInvalidDeviceLogin();
                }
                else
                    SendRegisterDeviceLogin();
            };
            request.SendRequest(SystemInfo.deviceUniqueIdentifier);
        }

        /// <summary>
        /// Binds the account to this device.
        /// </summary>
        public void SendRegisterDeviceLogin()
        {
            RegisterDeviceRequest request = new RegisterDeviceRequest();
            request.OnCompleted = delegate (LansaRen.Core.Base.BaseActionResult result)
            {
                if (result.ErrorCode != 0)
                    Raise(OnRegisterDeviceLoginFailed, result.ErrorMessage);
                else if (OnRegisterDeviceLoginSuccess != null)
                    OnRegisterDeviceLoginSuccess();
            };
            request.SendRequest(SystemInfo.deviceUniqueIdentifier);
        }

        /// <summary>
        /// The account's data and its children's names; once they load, the account is logged on
        /// (a new start with a child chosen before shows that child without loading it again).
        /// </summary>
        public void LoadUser()
        {
            SendGetUser(delegate (GetUserResult result)
            {
                IsLogOn = true;
                if (OnLoadUserSuccess != null)
                    OnLoadUserSuccess();
            }, OnLoadUserFailed);
        }

        /// <summary>
        /// The account's child at that place plays from now on; the choice is kept under
        /// "ChildIndex".
        /// </summary>
        public void LoadChild(int index)
        {
            SendGetUser(delegate (GetUserResult result)
            {
                if (index < 0 || index >= Parent.Childs.Count)
                {
                    Raise(OnLoadChildFailed, "Anak tidak ditemukan");
                    return;
                }
                Parent.PlayingChild = Parent.Childs[index];
                PlayerPrefs.SetInt(PlayerPrefsKey.ChildIndex, index);
                PlayerPrefs.Save();
                Save(false);
                IsLogOn = true;
                if (OnLoadChildSuccess != null)
                    OnLoadChildSuccess();
            }, OnLoadChildFailed);
        }

        /// <summary>
        /// A child already on this device keeps its progress; the server's name is taken.
        /// </summary>
        private void SendGetUser(UnityAction<GetUserResult> onSuccess, UnityAction<string> onFailed)
        {
            if (_isBusy)
                return;
            _isBusy = true;

            GetUserRequest request = new GetUserRequest();
            request.OnCompleted = delegate (GetUserResult result)
            {
                _isBusy = false;
                if (result.ErrorCode != 0)
                {
                    Raise(onFailed, result.ErrorMessage);
                    return;
                }

                Parent.Id = result.UserId;
                Parent.IsVip = result.IsVip;
                var childs = new System.Collections.Generic.List<PlayerProgress>();
                foreach (ChildInfo info in result.Childs)
                {
                    PlayerProgress child = Parent.Childs.Find(c => c.Id == info.Id) ?? new PlayerProgress { Id = info.Id };
                    child.Name = info.Name;
                    childs.Add(child);
                }
                Parent.Childs = childs;
                onSuccess(result);
            };
            request.SendRequest();
        }

        private static void Raise(UnityAction<string> action, string message)
        {
            if (action != null)
                action(message);
        }
    }
}
