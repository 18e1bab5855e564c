/*
 * Drives the parent-message inbox on the main menu against the GameServer's account list. The
 * constructor seeds one account with one child holding two unread news items, and writes an icon
 * file under a folder named in an environment variable. Each test logs in, loads the main menu and
 * waits for the unread badge, then taps through the message list and detail panels. It compares
 * three things: what the menu shows, the ids the client stores for the playing child (StoredIds),
 * and the server's own copy in _child.News. Polling is tested by running the engine through
 * hundreds of simulated seconds.
 */
using System.IO;
using System.Linq;
using com.kleberswf.lib.core;
using Example;
using GameServerStandIn;
using GARRETRA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ParentMessageTests : MainMenuTest
    {
        /// <summary>
        /// The same string is set as the first item's IconURL and checked as the detail icon
        /// texture's name. Its path part matches the news/semangat.png file written under the root
        /// in the constructor.
        /// </summary>
        private const string IconUrl = "http://parent.app/news/semangat.png";
        /// <summary>
        /// The server's account holds this very instance. Tests change its News directly to act as
        /// the server side, and read it back to see what the client marked read or deleted.
        /// </summary>
        private readonly Child _child = new Child { Id = "child1", Name = "Aisyah" };

        public ParentMessageTests()
        {
            var account = new Account { Id = "user1", Email = "ayah@contoh.id", Password = "rahasia" };
            account.Children.Add(_child);
            GameServer.Accounts.Add(account);
            // Order matters: Rows()[0] is this item, which has an icon. Rows()[1] is the next one,
            // which has none.
            _child.News.Add(new News { Id = "n1", Type = "SEMANGAT", CreateDate = "2026-12-01", Message = "Semangat belajar!", IconURL = IconUrl });
            _child.News.Add(new News { Id = "n2", Type = "MISI_KHUSUS", CreateDate = "2026-12-02", Message = "Bantu ibu ya" });
            // The root holds news/semangat.png, the same path as IconUrl. The last test points the
            // URL at a name with no file there and expects no icon.
            var root = Path.Combine(DataDir, "www");
            Directory.CreateDirectory(Path.Combine(root, "news"));
            // Only the texture's name is asserted, never its pixels, so three bytes are enough.
            File.WriteAllBytes(Path.Combine(root, "news", "semangat.png"), new byte[] { 1, 2, 3 });
            System.Environment.SetEnvironmentVariable("GAME_SERVER_ROOT", root);
        }

        /// <summary>The parent logged in on this device earlier; the menu loads the child and shows the unread badge.</summary>
        private void OpenMenuLoggedIn()
        {
            // The error callback fails the test. The frame after Login lets the login answer
            // arrive before the menu scene loads.
            Singleton<LoginManager>.Instance.Login("ayah@contoh.id", "rahasia", phone => { }, error => Assert.Fail(error));
            Engine.Frame();
            // GuestMode 0 makes the menu open as this logged-in parent.
            PlayerPrefs.SetInt("GuestMode", 0);
            SceneManager.LoadScene(MainMenuScene.Name);
            // The badge appearing within 10 s shows the menu fetched the child's news and found
            // unread items.
            Assert.True(Engine.RunUntil(() => _menu != null && Badge.activeSelf, 10f));
        }

        /// <summary>
        /// This holder is shown only while there are unread messages. Its child Text carries the
        /// count.
        /// </summary>
        private GameObject Badge { get { return Host.Get<RectTransform>(_menu.ParentMessages, "_totalNewParentMessageHolder").gameObject; } }

        private static UIParentMessageItem[] Rows() { return Shown<UIParentMessage>().GetComponentsInChildren<UIParentMessageItem>(); }

        /// <summary>
        /// This is the client's stored copy, distinct from _child.News on the server.
        /// </summary>
        private static string[] StoredIds() { return Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.ParentNews.Select(n => n.Id).ToArray(); }

        [Fact]
        public void TheInboxSyncsShowsUnreadMarksReadOpensASemangatMessageWithItsIconDeletesItAndSyncsAgainOnItsTimer()
        {
            OpenMenuLoggedIn();
            // Both seeded items are unread, so the count is 2.
            Assert.Equal("2", Badge.GetComponentInChildren<Text>().text);
            var button = Host.Get<Button>(_menu.ParentMessages, "_parentMessageButton");
            Assert.True(button.gameObject.activeSelf);

            Host.Tap(button);
            // Rows follow the seeded order and show each message's text.
            Assert.Equal(new[] { "Semangat belajar!", "Bantu ibu ya" }, Rows().Select(r => Host.Get<Text>(r, "_messageText").text));
            Assert.False(Badge.activeSelf);
            // Opening the list hides the badge at once. The read marks reach the server only after
            // a frame.
            Engine.Frame();
            Assert.All(_child.News, n => Assert.True(n.Read));

            Host.Tap(Host.Get<Button>(Rows()[0], "_button"));
            // The detail opens asynchronously while its icon loads, so the test waits up to 3 s.
            Assert.True(Engine.RunUntil(() => Shown<UIParentMessageDetail>() != null, 3f));
            var detail = Shown<UIParentMessageDetail>();
            Assert.Equal("Semangat belajar!", Host.Get<Text>(detail, "_messageText").text);
            Assert.Equal(IconUrl, Host.Get<RawImage>(detail, "_icon").texture.name);

            // Deleting in the detail removes the item from the stored list, from the server and
            // from the open list, checked after one frame.
            Host.Tap(Host.Get<Button>(detail, "_deleteBtn"));
            Engine.Frame();
            Assert.Equal(new[] { "n2" }, StoredIds());
            Assert.Equal(new[] { "n2" }, _child.News.Select(n => n.Id));
            Assert.Single(Rows());

            Host.Tap(Host.Get<Button>(Shown<UIParentMessage>(), "_closeBtn"));
            // The new item is added server-side only after the list is closed, so only the timed
            // poll can bring it in.
            _child.News.Add(new News { Id = "n3", Type = "SEMANGAT", CreateDate = "2026-12-03", Message = "Hebat!" });
            // Waits up to 610 s in 1 s steps. The badge then shows 1, because n2 was already read
            // and only n3 is new.
            Assert.True(Engine.RunUntil(() => Badge.activeSelf, 610f, 1f));
            Assert.Equal("1", Badge.GetComponentInChildren<Text>().text);
            Assert.Equal(new[] { "n2", "n3" }, StoredIds());

            Host.Tap(button);
            Assert.Equal(2, Rows().Length);
        }

        [Fact]
        public void ASpecialMissionMessageOpensWithItsTextAndNoIconAndIsDeletedFromThere()
        {
            OpenMenuLoggedIn();
            Host.Tap(Host.Get<Button>(_menu.ParentMessages, "_parentMessageButton"));
            // Rows()[1] is the item without an icon. Its detail is asserted right after the tap,
            // without waiting.
            Host.Tap(Host.Get<Button>(Rows()[1], "_button"));
            var detail = Shown<UIParentMessageDetail>();
            Assert.Equal("Bantu ibu ya", Host.Get<Text>(detail, "_messageText").text);
            Assert.Null(Host.Get<RawImage>(detail, "_icon").texture);

            Host.Tap(Host.Get<Button>(detail, "_deleteBtn"));
            Engine.Frame();
            Assert.Equal(new[] { "n1" }, _child.News.Select(n => n.Id));
            Assert.Single(Rows());
        }

        [Fact]
        public void AnErrorAnswerKeepsTheStoredListAndTheNextPollComesOnTheTimer()
        {
            OpenMenuLoggedIn();
            // The server's list is emptied while offline. If the poll did reach it, the stored ids
            // would empty too.
            _child.News.Clear();
            GameServer.Online = false;
            // After 610 s the failed poll has left the stored list and the badge count as they
            // were.
            Engine.Run(610f, 1f);
            Assert.Equal(new[] { "n1", "n2" }, StoredIds());
            Assert.Equal("2", Badge.GetComponentInChildren<Text>().text);

            GameServer.Online = true;
            // 580 s after coming back online the stored list is still full, so reconnecting alone
            // triggers no fetch.
            Engine.Run(580f, 1f);
            Assert.Equal(2, StoredIds().Length);
            // The empty list arrives within 30 s more, on the next timed poll.
            Assert.True(Engine.RunUntil(() => !Badge.activeSelf, 30f, 1f));
            Assert.Empty(StoredIds());
        }

        [Fact]
        public void ASemangatMessageWhoseIconIsMissingOpensWithoutAnIcon()
        {
            // The URL is changed before login so the client receives it with the news. No file
            // exists at that path.
            _child.News[0].IconURL = "http://parent.app/news/none.png";
            OpenMenuLoggedIn();
            Host.Tap(Host.Get<Button>(_menu.ParentMessages, "_parentMessageButton"));
            Host.Tap(Host.Get<Button>(Rows()[0], "_button"));
            Assert.True(Engine.RunUntil(() => Shown<UIParentMessageDetail>() != null, 3f));
            // A missing icon leaves the download panel hidden, and the detail still opens with a
            // null texture.
            Assert.False(Host.Get<GameObject>(Singleton<UIDownloadContent>.Instance, "_panel").activeSelf);
            Assert.Null(Host.Get<RawImage>(Shown<UIParentMessageDetail>(), "_icon").texture);
        }
    }
}
