// Stand-in for the LansaRen.PHPServerConn client library, written from its callers in src: not that library. Each request goes to the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.Events;

namespace LansaRen.Core.Base
{
    /// <summary>ErrorCode 0 is done; anything else is the server's (or, 4, the connection's) error.</summary>
    public class BaseActionResult
    {
        public int ErrorCode;
        public string ErrorMessage;
    }

    /// <summary>
    /// Hands the request to the server stand-in when it is sent and raises OnCompleted with the
    /// answer on the next frame; an unreachable server answers error 4.
    /// </summary>
    public abstract class BaseRequest<T> where T : BaseActionResult, new()
    {
        public UnityAction<T> OnCompleted;

        protected void Send(Func<T> serve)
        {
            T result = GameServer.Online ? serve() : new T { ErrorCode = GameServer.Unreachable, ErrorMessage = GameServer.Unreachable.ToString() };
            Action<float, float> deliver = null;
            deliver = (dt, unscaled) =>
            {
                Engine.Ticked -= deliver;
                Deliver(result);
            };
            Engine.Ticked += deliver;
        }

        protected virtual void Deliver(T result)
        {
            if (OnCompleted != null) OnCompleted(result);
        }

        protected static T Fail(int errorCode, string message = null) { return new T { ErrorCode = errorCode, ErrorMessage = message ?? errorCode.ToString() }; }

        /// <summary>The child of the account logged in, or error 5 (no such child).</summary>
        protected static T WithChild(string childId, Func<Child, T> serve)
        {
            Child child = GameServer.FindChild(childId);
            return child == null ? Fail(GameServer.UnknownChild) : serve(child);
        }
    }
}

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA
{
    using LansaRen.Core.Base;

    public class ArcLockStatus { public string Id; public bool IsLock; }
    public class GetArcLockStatusListResult : BaseActionResult { public ArcLockStatus[] Arcs = new ArcLockStatus[0]; }

    public class GetArcLockStatusListRequest : BaseRequest<GetArcLockStatusListResult>
    {
        public void SendRequest(string childId)
        {
            Send(() => WithChild(childId, c => new GetArcLockStatusListResult
            {
                Arcs = c.ArcLocks.Select(a => new ArcLockStatus { Id = a.Key, IsLock = a.Value }).ToArray()
            }));
        }
    }

    public class RealLifeProgress { public string Id, ArcId, EpisodeId, Task; public int Status; }

    public class GetRealLifeQuestProgressListResult : BaseActionResult
    {
        public int UnreadRealLifeQuestStartIndex = -1, UnreadRealLifeQuestLength = -1;
        public RealLifeProgress[] RealLifeProgressList = new RealLifeProgress[0];
        /// <summary>The ids of the quests completed since the child last looked.</summary>
        public string[] UnreadCompletedRealLifeQuestList = new string[0];
    }

    public class GetRealLifeQuestProgressListRequest : BaseRequest<GetRealLifeQuestProgressListResult>
    {
        public void SendRequest(string childId)
        {
            Send(() => WithChild(childId, c =>
            {
                int firstUnread = c.Quests.FindIndex(q => !q.Read && q.Status != 2);
                return new GetRealLifeQuestProgressListResult
                {
                    UnreadRealLifeQuestStartIndex = firstUnread,
                    UnreadRealLifeQuestLength = firstUnread < 0 ? -1 : c.Quests.Count(q => !q.Read && q.Status != 2),
                    RealLifeProgressList = c.Quests.Select(q => new RealLifeProgress { Id = q.Id, ArcId = q.ArcId, EpisodeId = q.EpisodeId, Task = q.Task, Status = q.Status }).ToArray(),
                    UnreadCompletedRealLifeQuestList = c.Quests.Where(q => !q.Read && q.Status == 2).Select(q => q.Id).ToArray()
                };
            }));
        }
    }

    public class SetRealLifeQuestReadRequest : BaseRequest<BaseActionResult>
    {
        public void SendRequest(string childId)
        {
            Send(() => WithChild(childId, c => { c.Quests.ForEach(q => q.Read = true); return new BaseActionResult(); }));
        }
    }

    public class MarkArcAsPlayedResult : BaseActionResult { public DateTime NextArcDate; }

    /// <summary>A guest has no child on the server: the answer is error 5.</summary>
    public class MarkArcAsPlayedRequest : BaseRequest<MarkArcAsPlayedResult>
    {
        public void sendRequest(string childId, string arcId)
        {
            Send(() => WithChild(childId, c =>
            {
                if (!c.PlayedArcs.Contains(arcId)) c.PlayedArcs.Add(arcId);
                return new MarkArcAsPlayedResult { NextArcDate = DateTime.Now.Date.AddDays(1) };
            }));
        }
    }

    /// <summary>Asks the parent to unlock the arc; the parent sees the request in the parent app.</summary>
    public class UnlockArcRequest : BaseRequest<BaseActionResult>
    {
        public void SendRequest(string childId, string arcId)
        {
            Send(() => WithChild(childId, c => { c.UnlockRequests.Add(arcId); return new BaseActionResult(); }));
        }
    }

    public class ParentNews { public string Id, Type, CreateDate, Message, IconURL; }
    public class ParentNewsResult : BaseActionResult { public ParentNews[] NewsList = new ParentNews[0]; public int TotalNewMessages; }

    public class GetParentNewsRequest : BaseRequest<ParentNewsResult>
    {
        public void SendRequest(string childId)
        {
            Send(() => WithChild(childId, c => new ParentNewsResult
            {
                NewsList = c.News.Select(n => new ParentNews { Id = n.Id, Type = n.Type, CreateDate = n.CreateDate, Message = n.Message, IconURL = n.IconURL }).ToArray(),
                TotalNewMessages = c.News.Count(n => !n.Read)
            }));
        }
    }

    public class SetParentNewsReadRequest : BaseRequest<BaseActionResult>
    {
        public void SendRequest(string childId)
        {
            Send(() => WithChild(childId, c => { c.News.ForEach(n => n.Read = true); return new BaseActionResult(); }));
        }
    }

    public class DeleteParentNewsRequest : BaseRequest<BaseActionResult>
    {
        public void SendRequest(string childId, string newsId)
        {
            Send(() => WithChild(childId, c => { c.News.RemoveAll(n => n.Id == newsId); return new BaseActionResult(); }));
        }
    }
}

namespace LansaRen.PHPServerConn.HttpRequest.Experimental
{
    using LansaRen.Core.Base;

    public class GetUnlockedSeasonListResult : BaseActionResult { public string[] UnlockedSeasons = new string[0]; }

    /// <summary>The seasons a purchase or voucher unlocked for the logged-in account since it last asked.</summary>
    public class GetUnlockedSeasonListRequest : BaseRequest<GetUnlockedSeasonListResult>
    {
        public void SendRequest()
        {
            Send(() =>
            {
                if (GameServer.Session == null) return Fail(GameServer.NoSession);
                var result = new GetUnlockedSeasonListResult { UnlockedSeasons = GameServer.Session.NewSeasons.ToArray() };
                GameServer.OpenSeasons(GameServer.Session, result.UnlockedSeasons);
                GameServer.Session.NewSeasons.Clear();
                return result;
            });
        }
    }
}

namespace LansaRen.PHPServerConn.HttpRequest.User
{
    using LansaRen.Core.Base;

    public class LoginResult : BaseActionResult { public string UserId, Email; public bool HasPhoneNumber; }

    public class LoginRequest : BaseRequest<LoginResult>
    {
        public void SendRequest(string email, string password)
        {
            Send(() => Answer(GameServer.Login(email, password, out var account), account, "Email atau password salah"));
        }

        /// <summary>The account logged in (or registered), else the error with the given message.</summary>
        internal static LoginResult Answer(int error, Account account, string failMessage)
        {
            return error != GameServer.Done ? Fail(error, failMessage) : new LoginResult { UserId = account.Id, Email = account.Email, HasPhoneNumber = account.HasPhoneNumber };
        }
    }

    public class RegisterRequest : BaseRequest<LoginResult>
    {
        public void SendRequest(string email, string password)
        {
            Send(() => LoginRequest.Answer(GameServer.Register(email, password, out var account), account, "Email sudah terdaftar"));
        }
    }

    /// <summary>The server mails a reset link to a known address.</summary>
    public class ForgotPasswordRequest : BaseRequest<BaseActionResult>
    {
        public void SendRequest(string email)
        {
            Send(() => GameServer.KnowsEmail(email) ? new BaseActionResult() : Fail(GameServer.WrongLogin, "Email tidak terdaftar"));
        }
    }

    /// <summary>IsValid is false when the account is bound to another device.</summary>
    public class ValidateDeviceResult : BaseActionResult { public bool IsValid; }

    public class ValidateDeviceRequest : BaseRequest<ValidateDeviceResult>
    {
        public void SendRequest(string deviceId)
        {
            Send(() => GameServer.Session == null ? Fail(GameServer.NoSession)
                : new ValidateDeviceResult { IsValid = GameServer.Session.Device == null || GameServer.Session.Device == deviceId });
        }
    }

    /// <summary>Binds the account to this device.</summary>
    public class RegisterDeviceRequest : BaseRequest<BaseActionResult>
    {
        public void SendRequest(string deviceId)
        {
            Send(() =>
            {
                if (GameServer.Session == null) return Fail(GameServer.NoSession);
                GameServer.Session.Device = deviceId;
                return new BaseActionResult();
            });
        }
    }

    public class ChildInfo { public string Id, Name; }
    public class GetUserResult : BaseActionResult { public string UserId, Email; public bool IsVip; public ChildInfo[] Childs = new ChildInfo[0]; }

    public class GetUserRequest : BaseRequest<GetUserResult>
    {
        public void SendRequest()
        {
            Send(() => GameServer.Session == null ? Fail(GameServer.NoSession) : new GetUserResult
            {
                UserId = GameServer.Session.Id,
                Email = GameServer.Session.Email,
                IsVip = GameServer.Session.IsVip,
                Childs = GameServer.Session.Children.Select(c => new ChildInfo { Id = c.Id, Name = c.Name }).ToArray()
            });
        }
    }

    public class ChangeChildNameActionResult : BaseActionResult { }

    /// <summary>OnChangeChildNameRequestComplete and the callback given with the request both get the answer.</summary>
    public class ChangeChildNameRequest : BaseRequest<ChangeChildNameActionResult>
    {
        public UnityAction<ChangeChildNameActionResult> OnChangeChildNameRequestComplete;

        public void SendRequest(string childId, string newName, UnityAction<ChangeChildNameActionResult> onCompleted)
        {
            OnCompleted = onCompleted;
            Send(() => WithChild(childId, c => { c.Name = newName; return new ChangeChildNameActionResult(); }));
        }

        protected override void Deliver(ChangeChildNameActionResult result)
        {
            if (OnChangeChildNameRequestComplete != null) OnChangeChildNameRequestComplete(result);
            base.Deliver(result);
        }
    }
}
