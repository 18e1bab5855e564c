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
    public class MainMenuTests : GameTest
    {
        private MainMenuScene _menu;

        /// <summary>Loads the menu (its host part builds it) and runs it until its first screen shows.</summary>
        private MainMenuScene OpenMenu(string firstScreen = "Title")
        {
            _menu = null;
            SceneManager.LoadScene(MainMenuScene.Name);
            Assert.True(Engine.RunUntil(() => _menu != null && _menu.Transition.CurrentState == firstScreen, 10f));
            _menu.TransitionEvents.RaiseEvent("EnableAction");
            return _menu;
        }

        public MainMenuTests()
        {
            MainMenuScene.SeedServer();
            MainMenuScene.BuildOnLoad(built => _menu = built);
        }

        private static void Escape()
        {
            Input.Release(KeyCode.Escape);
            Engine.Frame();
        }

        private static Button Find(string name)
        {
            return Object.FindObjectsOfType<Button>().First(b => b.name == name);
        }

        private static T Shown<T>() where T : Component
        {
            return Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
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
    }
}
