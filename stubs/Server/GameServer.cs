// Stand-in for the game's PHP server, in process: not that server. The fixed address in src/Settings.cs is never contacted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServerStandIn
{
    /// <summary>What the server answered: a status, the body, or the error a client sees.</summary>
    public class Answer
    {
        public int Status;
        public byte[] Body = new byte[0];
        public string Error;
        public string Text { get { return System.Text.Encoding.UTF8.GetString(Body); } }
    }

    /// <summary>A message a parent sent from the parent app.</summary>
    public class News
    {
        public string Id, Type, CreateDate, Message, IconURL;
        public bool Read;
    }

    /// <summary>A real-life quest the parent set for an episode; Status 0 not started, 1 started, 2 done.</summary>
    public class Quest
    {
        public string Id, ArcId, EpisodeId, Task;
        public int Status;
        public bool Read;
    }

    public class Child
    {
        public string Id, Name;
        /// <summary>Arcs by server id, true where locked.</summary>
        public Dictionary<string, bool> ArcLocks = new Dictionary<string, bool>();
        public List<Quest> Quests = new List<Quest>();
        public List<News> News = new List<News>();
        public List<string> PlayedArcs = new List<string>();
        /// <summary>The arcs the child asked the parent to unlock.</summary>
        public List<string> UnlockRequests = new List<string>();
    }

    public class Account
    {
        public string Id, Email, Password, Device;
        public bool IsVip, HasPhoneNumber;
        public List<Child> Children = new List<Child>();
        /// <summary>Seasons unlocked by a purchase or voucher that the game has not fetched yet; handing them out opens their arcs.</summary>
        public List<string> NewSeasons = new List<string>();
    }

    /// <summary>
    /// Answers the requests the web stand-in and the LansaRen client stand-in hand it. Static files
    /// (version_check.json, images) come from the folder named by GAME_SERVER_ROOT, else the www
    /// folder shipped beside this file; the published content, accounts, children, arc locks,
    /// quests and parent news are kept in memory, as the host part seeds them.
    /// </summary>
    public static class GameServer
    {
        /// <summary>Host part: false makes every request fail as an unreachable host does.</summary>
        public static bool Online { get; set; } = true;

        /// <summary>Host part: the published seasons, arcs and characters, as the api sends them (JSON).</summary>
        public static string PublishedArcs { get; set; }

        public static readonly List<Account> Accounts = new List<Account>();

        /// <summary>Host part: voucher codes and the seasons each unlocks (their arcs open for the account's children); a code is used once.</summary>
        public static readonly Dictionary<string, string[]> Vouchers = new Dictionary<string, string[]>();

        /// <summary>The account logged in on this device, as the server's session knows it.</summary>
        public static Account Session { get; private set; }

        public static string Root
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("GAME_SERVER_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "Server", "www") : root;
            }
        }

        public static void Reset()
        {
            Online = true;
            PublishedArcs = null;
            Accounts.Clear();
            Vouchers.Clear();
            Session = null;
        }

        public static Answer Request(string url)
        {
            if (!Online) return new Answer { Status = 0, Error = "Cannot resolve destination host" };
            var path = new Uri(url).AbsolutePath.TrimStart('/');
            if (path.EndsWith("api/published_arcs"))
                return PublishedArcs == null ? new Answer { Status = 404, Error = "404 Not Found" } : Ok(PublishedArcs);
            if (path.EndsWith("api/redeem_token")) return Ok(Redeem(url));
            // Asset bundles hold no art here: each one asked for is a blank bundle.
            if (path.Contains("/AssetBundles/")) return new Answer { Status = 200, Body = new byte[] { 0 } };
            var file = Path.GetFullPath(Path.Combine(Root, Uri.UnescapeDataString(path)));
            if (!file.StartsWith(Path.GetFullPath(Root)) || !File.Exists(file))
                return new Answer { Status = 404, Error = "404 Not Found" };
            return new Answer { Status = 200, Body = File.ReadAllBytes(file) };
        }

        private static string Redeem(string url)
        {
            var query = System.Web.HttpUtility.ParseQueryString(new Uri(url).Query);
            var account = Accounts.FirstOrDefault(a => a.Id == query["user"]);
            string[] seasons;
            if (account == null) return System.Text.Json.JsonSerializer.Serialize(new { ErrorCode = NoSession, ErrorMessage = "Login dulu ya" });
            if (!Vouchers.TryGetValue(query["token"] ?? "", out seasons))
                return System.Text.Json.JsonSerializer.Serialize(new { ErrorCode = WrongLogin, ErrorMessage = "Kode voucher tidak berlaku" });
            Vouchers.Remove(query["token"]);
            OpenSeasons(account, seasons);
            return System.Text.Json.JsonSerializer.Serialize(new { ErrorCode = Done, UnlockedSeasons = seasons });
        }

        /// <summary>Opens the arcs of the seasons, as the published content lists them, for each of the account's children.</summary>
        public static void OpenSeasons(Account account, string[] seasons)
        {
            using (var content = System.Text.Json.JsonDocument.Parse(PublishedArcs))
                foreach (var season in content.RootElement.GetProperty("Seasons").EnumerateArray().Where(x => seasons.Contains(x.GetProperty("MongoId").GetString())))
                    foreach (var arc in season.GetProperty("Arcs").EnumerateArray())
                        account.Children.ForEach(c => c.ArcLocks[arc.GetString()] = false);
        }

        private static Answer Ok(string text) { return new Answer { Status = 200, Body = System.Text.Encoding.UTF8.GetBytes(text) }; }

        // The api's error codes: 0 done, 1 unknown account or wrong password, 2 not logged in,
        // 4 the server cannot be reached (the client's own code), 5 no such child of the account
        // logged in (as for the guest, whom the game then lets play on).
        public const int Done = 0, WrongLogin = 1, NoSession = 2, Unreachable = 4, UnknownChild = 5;

        public static int Login(string email, string password, out Account account)
        {
            account = FindAccount(email);
            if (account == null || account.Password != password) { account = null; return WrongLogin; }
            Session = account;
            return Done;
        }

        public static int Register(string email, string password, out Account account)
        {
            account = null;
            if (KnowsEmail(email)) return WrongLogin;
            account = new Account { Id = "user" + (Accounts.Count + 1), Email = email, Password = password };
            account.Children.Add(new Child { Id = account.Id + "-child1", Name = "Anak" });
            Accounts.Add(account);
            Session = account;
            return Done;
        }

        public static bool KnowsEmail(string email) { return FindAccount(email) != null; }

        private static Account FindAccount(string email)
        {
            return Accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        public static Child FindChild(string childId)
        {
            return Session == null ? null : Session.Children.FirstOrDefault(c => c.Id == childId);
        }
    }
}
