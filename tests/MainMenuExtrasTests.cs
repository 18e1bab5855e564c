using System.Linq;
using com.kleberswf.lib.core;
using Example;
using GameServerStandIn;
using GARRETRA;
using GARRETRA.MiniGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The main menu's other slots and popups, from the menu as a guest opens it (tests/MainMenuTests.cs has its start).</summary>
    public class MainMenuExtrasTests : GameTest
    {
        private MainMenuScene _menu;

        public MainMenuExtrasTests()
        {
            MainMenuScene.SeedServer();
            MainMenuScene.BuildOnLoad(built => _menu = built);
        }

        /// <summary>Loads the menu and goes from its title to the slots.</summary>
        private void OpenMainMenu()
        {
            SceneManager.LoadScene(MainMenuScene.Name);
            Assert.True(Engine.RunUntil(() => _menu != null && _menu.Transition.CurrentState == "Title", 10f));
            _menu.TransitionEvents.RaiseEvent("EnableAction");
            Host.Tap(_menu.PlayButton);
        }

        /// <summary>A parent logs in from the title (the guest sees no rewards shown).</summary>
        private void LogIn()
        {
            GameServer.Accounts.Add(new Account { Id = "user1", Email = "ibu@contoh.id", Password = "rahasia", Children = { new Child { Id = "child1", Name = "Aisyah" } } });
            OpenMainMenu();
            Host.Tap(Find("Login"));
            var login = Object.FindObjectOfType<UILogin>();
            Host.Get<InputField>(login, "_emailInput").text = "ibu@contoh.id";
            Host.Get<InputField>(login, "_passwordInput").text = "rahasia";
            Host.Tap(Host.Get<Button>(login, "_okBtn"));
            Assert.True(Engine.RunUntil(() => _menu.IdHolder.activeSelf, 5f));
        }

        /// <summary>Slides the menu's slider until the slot is in the middle (only it can be tapped), and taps it.</summary>
        private static void TapSlot(int slot)
        {
            Button item;
            while ((item = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == "Item-" + slot && b.IsInteractable())) == null)
            {
                Host.Tap(Find("Next"));
                Engine.Run(1f);
            }
            Host.Tap(item);
        }

        private static Button Find(string name) { return Object.FindObjectsOfType<Button>().First(b => b.name == name && b.gameObject.activeInHierarchy); }

        private static PlayerProgress Child { get { return Singleton<PlayerDataManager>.Instance.Parent.PlayingChild; } }

        /// <summary>Answers the shown parental gate's question as a parent would.</summary>
        private static void AnswerGate()
        {
            var gate = Object.FindObjectsOfType<UIParentalGate>().Single(g => g.IsOpen);
            var factors = Host.Get<Text>(gate, "_questionText").text.Split(' ');
            Host.Get<InputField>(gate, "_answerInput").text = (int.Parse(factors[0]) * int.Parse(factors[2])).ToString();
            Host.Tap(Host.Get<Button>(gate, "_okBtn"));
        }

        [Fact]
        public void TappingTheHiddenSequencesUnlocksEveryEpisodeAndLiftsTheDateLock()
        {
            OpenMainMenu();
            foreach (var name in new[] { "Sun", "Sun", "Cloud", "Cloud", "Tree" }) Host.Tap(Find(name));
            var arcs = Singleton<ContentDataManager>.Instance.Arcs.Select(a => Child.GetArcProgress(a.MongoId)).ToArray();
            Assert.All(arcs, a => Assert.False(a.IsLock));
            Assert.All(arcs.SelectMany(a => a.EpisodesDict.Values), e => Assert.False(e.IsLock));

            Assert.True(Child.EpisodeDateLockingSystem);
            foreach (var name in new[] { "Hill", "Tree", "Cloud", "Sun" }) Host.Tap(Find(name));
            Assert.False(Child.EpisodeDateLockingSystem);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("https://example.org")]
        public void TheAnnouncementBannerOpensItsLinkOrTheLoginBehindTheGateAndClosingGoesOnToTheGift(string homePage)
        {
            OpenMainMenu();
            GameData.Instance.HomePageURL = homePage;
            Singleton<PlayerDataManager>.Instance.Parent.AddUnlockSeasons(new[] { "season2" });
            Host.Tap(Find("Setting"));
            Host.Tap(Find("Announcement"));
            var popup = Object.FindObjectOfType<UIAnnouncementCenterPopup>();
            Host.Tap(popup.TabButtons[1]);
            Assert.True(Find("WA").gameObject.activeSelf);
            Host.Tap(popup.TabButtons[0]);
            Host.Tap(Find("Home Page"));
            AnswerGate();
            Assert.Equal(string.IsNullOrEmpty(homePage) ? new string[0] : new[] { homePage }, Application.OpenedUrls);
            Assert.Equal(string.IsNullOrEmpty(homePage), Object.FindObjectOfType<UILogin>() != null);

            popup.ShowPopupAgainToggle.isOn = true;
            if (popup != null) Host.Tap(Host.Get<Button>(popup, "_closeBtn"));
            Assert.NotNull(Object.FindObjectOfType<UIKado>());
            Host.Tap(Find("Announcement"));
            Assert.Null(Object.FindObjectOfType<UIAnnouncementCenterPopup>());
        }

        [Theory]
        [InlineData(0, "+2", "2 star", 20)]
        [InlineData(3, "Max", "3 star", 0)]
        public void AReplayFromTheMiniGameMenuComesBackWithItsStarsAndEnergiKebaikan(int starsBefore, string shown, string sprite, int energiKebaikan)
        {
            var configuration = new ScriptableObject();
            Resources.Add("MiniGames/SimonSays/Level 1/LevelConfiguration", configuration);
            SimonSaysScene game = null;
            SceneManager.sceneLoaded += (s, mode) => { if (s.name == SimonSaysScene.Name) game = SimonSaysScene.Build(); };
            LogIn();
            Child.GetMiniGameGrindingProgress("m-simon").GrindingStar = starsBefore;
            TapSlot(1);
            var items = Object.FindObjectOfType<UIMiniGameMenu>().ItemHolder.GetComponentsInChildren<UIMiniGameItem>();
            Assert.Equal(new[] { false, true }, items.Select(i => Host.Get<GameObject>(i, "_lockIcon").activeSelf));
            Host.Tap(Host.Get<Button>(items[1], "_button"));
            Assert.Null(Singleton<GameData>.Instance.CurrentMiniGame);
            Host.Tap(Host.Get<Button>(items[0], "_button"));
            Assert.True(Engine.RunUntil(() => game != null, 10f));
            Assert.Same(configuration, Singleton<GameData>.Instance.LevelConfiguration);

            PlayerPrefs.SetInt("MiniGames_HasPlayed_" + Child.Id + "_simon-says", 3);
            Engine.Frame();
            game.FinishCountDown();
            game.RepeatSequence();
            game.RepeatSequence();
            for (int i = 0; i < 3; i++) game.PressWrong();
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<UIEnergiKebaikan>() != null, 3f));
            Host.Tap(Host.Get<Button>(Object.FindObjectOfType<UIEnergiKebaikan>(), "_closeBtn"));
            int before = Child.EnergiKebaikan;
            Host.Tap(Host.Get<Button>(Object.FindObjectOfType<StarPanelScoreView>(), "_nextButton"));

            Assert.True(Engine.RunUntil(() => _menu != null && Object.FindObjectOfType<UIMiniGameMenu>() != null, 10f));
            Engine.Run(3f);
            var item = Object.FindObjectOfType<UIMiniGameMenu>().ItemHolder.GetComponentsInChildren<UIMiniGameItem>()[0];
            Assert.Equal(sprite, Host.Get<Image>(item, "_star").sprite.name);
            Assert.Contains(shown, _menu.LoginHolder.GetComponentsInChildren<Text>().Select(t => t.text));
            Assert.Equal(before + energiKebaikan, Child.EnergiKebaikan);
            Assert.Equal(energiKebaikan > 0, Object.FindObjectOfType<UIEnergiKebaikan>() != null);
            Assert.False(PlayerPrefs.HasKey("MiniGamesGrinded"));
        }

        [Fact]
        public void TheARSlotLaunchesTheARAppAfterTheConfirmationAndTheGate()
        {
            OpenMainMenu();
            TapSlot(2);
            Host.Tap(Find("Yes"));
            Assert.Empty(Application.OpenedUrls);
            AnswerGate();
            Assert.Equal("market://launch?id=" + OutsideAppCaller.StandaloneARPackage, Application.OpenedUrls.Single());
        }

        /// <summary>Nothing in the menu starts the in-app AR (its slot launches the AR app), so the test calls its entry.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheInAppARAsksForTheCameraAndLoadsItsSceneOnlyWhenGranted(bool grant)
        {
            OpenMainMenu();
            UniAndroidPermission.GrantWhenAsked = grant;
            typeof(MainMenuManager).GetMethod("CheckCameraPermission", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(_menu.Manager, new object[] { MainMenuManager.Menu.AR });
            Assert.Equal(grant, UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA));
            Assert.Equal(grant, Engine.RunUntil(() => SceneManager.GetActiveScene().name == "AR", 5f));
        }
    }
}
