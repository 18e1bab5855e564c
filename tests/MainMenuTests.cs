using System.Linq;
using com.kleberswf.lib.core;
using Example;
using GameServerStandIn;
using GARRETRA;
using GARRETRA.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MainMenuTests : MainMenuTest
    {
        private static void Escape()
        {
            Input.Release(KeyCode.Escape);
            Engine.Frame();
        }

        /// <summary>From the title, the story slot: the season list once the worlds are loaded.</summary>
        private UISelectSeason OpenSeasons()
        {
            Host.Tap(_menu.PlayButton);
            Assert.Equal("Title To Main Menu", _menu.Transition.CurrentState);
            Host.Tap(Find("Item-0"));
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<UISelectSeason>() != null, 10f));
            return Object.FindObjectOfType<UISelectSeason>();
        }

        private static UISeasonItem[] SeasonItems(UISelectSeason seasons)
        {
            return Host.Get<ScrollRect>(seasons, "_itemListScrollRect").content.GetComponentsInChildren<UISeasonItem>();
        }

        /// <summary>An account with one child whose first two arcs are open, and a quest done in the second.</summary>
        private static Account SeedAccount()
        {
            var child = new Child { Id = "child1", Name = "Aisyah" };
            child.ArcLocks.Add("arc1", false);
            child.ArcLocks.Add("arc2", false);
            child.ArcLocks.Add("arc3", true);
            child.Quests.Add(new Quest { Id = "q1", ArcId = "arc2", EpisodeId = "ep3", Task = "Berbagi kue", Status = 2 });
            var account = new Account { Id = "user1", Email = "ayah@example.com", Password = "rahasia" };
            account.Children.Add(child);
            GameServer.Accounts.Add(account);
            return account;
        }

        /// <summary>From the title: the account logs in; back on the title with the child.</summary>
        private void LogIn(Account account)
        {
            LogIn(account.Email, account.Password);
            Assert.True(Engine.RunUntil(() => _menu.IdHolder.activeSelf, 5f));
            _menu.TransitionEvents.RaiseEvent("EnableAction");
        }

        private static bool Locked(Component item) { return Host.Get<GameObject>(item, "_lockIcon").activeSelf; }

        private UIEpisodeItem Episode(string id) { return Host.Get<RectTransform>(_menu.EpisodeWorld, "_worldHolder").GetComponentsInChildren<UIEpisodeItem>().First(e => e.name == id); }

        [Fact]
        public void AGuestStartsOnTheTitleSeesOnlyTheFirstArcOpenAndEscapeWalksBackToTheGoodbyePanel()
        {
            OpenMenu();
            Assert.False(_menu.IdHolder.activeSelf);
            Host.Tap(SeasonItems(OpenSeasons())[0].GetComponent<Button>());
            Assert.Equal("Main Menu To Episode", _menu.Transition.CurrentState);
            Assert.Equal(new[] { false, true, true }, new[] { "Perkenalan_Malik dan Gota", "Perkenalan_Rumah Malik", "Berbagi_Kue" }.Select(e => Locked(Episode(e))));

            Escape();
            Assert.Equal("Episode To Main Menu", _menu.Transition.CurrentState);
            Escape();
            Assert.Equal("Title", _menu.Transition.CurrentState);
            var exit = Singleton<UIGeneral>.Instance.Exit;
            Escape();
            Assert.True(exit.IsOpen);
            Escape();
            Assert.False(exit.IsOpen);
            Escape();
            Host.Tap(Host.Get<Button>(exit, "_confirmExitBtn"));
            Assert.True(_menu.GoodbyePanel.activeSelf);
            Assert.True(Engine.RunUntil(() => Application.QuitRequested, 3f));
        }

        [Fact]
        public void WhenTheArcsFailToLoadRetryOpensTheMenuWithEachButtonWiredOnce()
        {
            GameServer.Online = false;
            SceneManager.LoadScene(MainMenuScene.Name);
            Assert.True(Engine.RunUntil(() => _menu != null, 5f));
            var connection = Singleton<UIGeneral>.Instance.Connection;
            Assert.True(Engine.RunUntil(() => Host.Get<GameObject>(connection, "_panel").activeSelf, 5f));

            GameServer.Online = true;
            Host.Tap(Host.Get<Button>(connection, "_retryBtn"));
            Assert.True(Engine.RunUntil(() => _menu.Transition.CurrentState == "Title", 10f));
            _menu.TransitionEvents.RaiseEvent("EnableAction");
            Host.Tap(Host.Get<Button>(_menu.Manager, "_settingButton"));
            Host.Tap(Host.Get<BurgerMenuController>(_menu.Manager, "_burgerMenuController").KodeVoucherButton);
            Assert.Single(Object.FindObjectsOfType<UIParentalGate>(), g => g.gameObject.activeSelf);
        }

        [Fact]
        public void AfterTheMainScreensBackButtonEscapeStillOpensTheExitQuestion()
        {
            OpenMenu();
            Host.Tap(_menu.PlayButton);
            Host.Tap(Find("Back In Main Menu"));
            Assert.Equal("Title", _menu.Transition.CurrentState);
            Escape();
            Assert.True(Singleton<UIGeneral>.Instance.Exit.IsOpen);
        }
    
        [Theory]
        [InlineData(SceneType.MiniGame, "Exit Main Menu")]
        [InlineData(SceneType.Comic, "Hide Main Menu")]
        [InlineData(SceneType.PointAndClick, "To Select Episode Directly")]
        public void BackFromAnotherSceneTheMenuOpensAtItsSlot(SceneType from, string screen)
        {
            OpenMenu();
            Singleton<GameData>.Instance.LastSceneType = from;
            Singleton<GameData>.Instance.TempProgress.SeasonData = Singleton<ContentDataManager>.Instance.Seasons[0];
            OpenMenu(screen);
            Assert.Equal(SceneType.Menu, Singleton<GameData>.Instance.LastSceneType);
        }
    
        [Fact]
        public void ALoggedInChildsArcLocksAndQuestsComeFromTheServerAndTheSeasonListMarksTheLockedSeason()
        {
            var account = SeedAccount();
            OpenMenu();
            LogIn(account);
            Assert.Equal("Hai, Aisyah", _menu.IdHolder.GetComponentInChildren<Text>().text);

            var seasons = SeasonItems(OpenSeasons());
            Assert.Equal(new[] { false, true }, seasons.Select(Locked));
            var arc = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress("arc2");
            Assert.False(arc.IsLock);
            Assert.Equal(PlayerProgress.RealLifeQuestProgress.RealLifeQuestStatus.Completed, arc.GetEpisodeProgress("ep3").RealLifeQuest.Status);
            Assert.True(account.Children[0].Quests[0].Read);

            Host.Tap(seasons[0].GetComponent<Button>());
            Assert.False(Locked(Episode("Berbagi_Kue")));
        }

        [Fact]
        public void ChoosingAnEpisodeOpensItsSceneAndComingBackShowsItsStarsAndTheNextEpisode()
        {
            OpenMenu();
            Host.Tap(SeasonItems(OpenSeasons())[0].GetComponent<Button>());
            _menu.TransitionEvents.RaiseEvent("EnableAction");
            Host.Tap(Episode("Perkenalan_Malik dan Gota").GetComponent<Button>());
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Perkenalan 1", 10f));
            var progress = Singleton<GameData>.Instance.TempProgress;
            Assert.Equal(new[] { "ep1", "arc1", "season1", "Perkenalan" }, new[] { progress.EpisodeData.EpisodeId, progress.ArcData.MongoId, progress.SeasonData.MongoId, progress.EpisodeData.ArcId });

            // What the episode keeps when it ends: two trophies earned and the next episode open.
            progress.EpisodeProgress.BookTrophyCompleted = progress.EpisodeProgress.AdditionalTrophyCompleted = true;
            progress.ArcProgress.GetEpisodeProgress("ep2").Unlock();
            PlayerPrefs.SetString(PlayerPrefsKey.EpisodeBeingPlayedId(), "ep1");
            PlayerPrefs.SetInt(PlayerPrefsKey.EpisodeBeingPlayedTrophy(), 2);
            PlayerPrefs.SetString(PlayerPrefsKey.EpisodeBeingPlayedNewEpisode(), "ep2");
            Singleton<GameData>.Instance.LastSceneType = SceneType.PointAndClick;

            OpenMenu("To Select Episode Directly");
            _menu.TransitionEvents.RaiseEvent("CheckEpisodeProgress");
            Engine.Run(3f);
            Assert.Equal("2", Host.Get<Text>(Episode("Perkenalan_Malik dan Gota"), "_starText").text);
            Assert.False(Locked(Episode("Perkenalan_Rumah Malik")));
            Assert.True(Host.Get<GameObject>(Episode("Perkenalan_Rumah Malik"), "_newMark").activeSelf);
            Assert.False(PlayerPrefs.HasKey(PlayerPrefsKey.EpisodeBeingPlayedId()));
        }

        [Fact]
        public void ASavedEpisodeInProgressResumesFromThePlayButton()
        {
            PlayerPrefs.SetInt("InProgress", 1);
            PlayerPrefs.SetString("LastSceneLoaded", "Rumah Malik 1");
            OpenMenu();
            Host.Tap(_menu.PlayButton);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Rumah Malik 1", 10f));
            Assert.Equal("ep2", Singleton<GameData>.Instance.TempProgress.EpisodeData.EpisodeId);
        }

        [Fact]
        public void AGuestUnlockingALockedSeasonPassesTheParentalGateThenIsAskedToLogIn()
        {
            OpenMenu();
            Host.Tap(SeasonItems(OpenSeasons())[1].GetComponent<Button>());
            AnswerGate();
            Host.Tap(Host.Get<Button>(Shown<UIInfo>(), "_closeBtn"));
            Assert.NotNull(Shown<UILogin>());
            Assert.True(Singleton<GameData>.Instance.OpenIAPAfterLogin);
        }

        [Fact]
        public void ALoggedInParentUnlockingALockedSeasonGetsTheStoreWhichAnswersUnpaid()
        {
            var account = SeedAccount();
            OpenMenu();
            LogIn(account);
            Host.Tap(SeasonItems(OpenSeasons())[1].GetComponent<Button>());
            AnswerGate();
            Host.Tap(Host.Get<Button>(Shown<UIPurchasing>(), "_buyBtn"));
            Assert.Equal("Pembelian belum berhasil.", Host.Get<Text>(Shown<UIInfo>(), "_messageText").text);
            Assert.True(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress("arc3").IsLock);
        }
    
        [Fact]
        public void AskingToMoveOnToTheNextArcSendsTheUnlockRequestToTheParent()
        {
            var account = SeedAccount();
            OpenMenu();
            LogIn(account);
            _menu.Manager.ShowRequestAccessPopup("arc3");
            Host.Tap(Host.Get<Button>(Shown<UIConfirm>(), "_yesBtn"));
            Engine.Frame();
            Assert.Equal(new[] { "arc3" }, account.Children[0].UnlockRequests);
            Assert.Null(Shown<UIConfirm>());
        }
    }
}
