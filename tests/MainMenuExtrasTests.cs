using System.Linq;
using com.kleberswf.lib.core;
using Example;
using GARRETRA;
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
    }
}
