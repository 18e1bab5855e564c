using com.kleberswf.lib.core;
using Example;
using GARRETRA;
using GARRETRA.Data;
using GARRETRA.MiniGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The host's part that every mini-game scene shares: the shared prefabs, the event system, the
    /// canvas with its pause button and tutorial, and a replay of the game from the main menu by a
    /// child who has seen its tutorial.
    /// </summary>
    public class MiniGameScene
    {
        public Canvas Canvas;
        public Button PauseButton;
        public UITutorial Tutorial;

        public static MiniGameScene Build(string gameId)
        {
            SimonSaysScene.AddResources();
            Singleton<GameData>.Instance.CurrentMiniGame = new MiniGameData { Id = gameId, MongoId = "m-" + gameId };
            Singleton<GameData>.Instance.NextSceneLoaded = "MainMenu";
            PlayerPrefs.SetInt("MiniGames_HasPlayed_guest_" + gameId, 3);
            var scene = BuildCanvas();
            scene.Canvas.gameObject.SetActive(true);
            return scene;
        }

        /// <summary>The event system and the canvas (not yet active) with its pause button and tutorial.</summary>
        public static MiniGameScene BuildCanvas()
        {
            Host.EventSystem();
            var scene = new MiniGameScene();
            var canvasGo = Host.Root("Canvas");
            scene.Canvas = Host.Add<Canvas>(canvasGo);
            scene.PauseButton = Host.Button(canvasGo.transform, "Pause");
            var tutorialGo = Host.Child(canvasGo.transform, "Tutorial");
            var tutorialPanel = Host.Child(tutorialGo.transform, "Panel", false);
            scene.Tutorial = Host.Add<UITutorial>(tutorialGo, "_panel", tutorialPanel, "_confirmBtn", Host.Button(tutorialPanel.transform, "OK"));
            return scene;
        }

        /// <summary>The base game manager's fields, as name, value pairs.</summary>
        public object[] BaseFields { get { return new object[] { "_UICanvas", Canvas, "_pauseButton", PauseButton, "_bgm", Sound("bgm") }; } }

        public static AudioDetail Sound(string name, float length = 0.5f) { return new AudioDetail { Clip = AudioClip.Create(name, length) }; }

        public static Sprite Picture(string name) { return new Sprite { name = name }; }

        /// <summary>A UI element with an animator, as the game's animated holders are.</summary>
        public static T Animated<T>(Component parent, string name) where T : Component
        {
            var go = Host.Child(parent, name);
            Host.Add<Animator>(go);
            return Host.Add<T>(go);
        }

        public static ParticleSystem Effect(string name) { return Engine.Prefab(name).AddComponent<ParticleSystem>(); }

        /// <summary>An array of a game's private serialized struct, each item's fields given as name, value pairs.</summary>
        public static System.Array Structs(System.Type game, string name, int count, System.Func<int, object[]> fields)
        {
            var type = game.GetNestedType(name, System.Reflection.BindingFlags.NonPublic);
            var items = System.Array.CreateInstance(type, count);
            for (int i = 0; i < count; i++)
            {
                object item = System.Activator.CreateInstance(type);
                var values = fields(i);
                for (int f = 0; f < values.Length; f += 2) Host.Set(item, (string)values[f], values[f + 1]);
                items.SetValue(item, i);
            }
            return items;
        }

        public static ScoreToStarConverter Stars(float one, float two, float three)
        {
            return new ScoreToStarConverter { OneStarThresholder = one, TwoStarThresholder = two, ThreeStarThresholder = three };
        }

        public UIStarTracker StarTracker()
        {
            var go = Host.Child(Canvas, "Star Tracker");
            UIStarOnStarTracker Star(string name)
            {
                var star = Host.Child(go.transform, name);
                return Host.Add<UIStarOnStarTracker>(star, "_rect", star.transform, "_anim", Host.Add<Animator>(star));
            }
            return Host.Add<UIStarTracker>(go, "_oneStar", Star("One"), "_twoStar", Star("Two"), "_threeStar", Star("Three"),
                "_slider", Host.Add<Slider>(Host.Child(go.transform, "Slider")), "_starOnExplode", Host.Child(go.transform, "Explode").transform,
                "_fill", Host.Child(go.transform, "Fill").transform);
        }

        /// <summary>
        /// Wakes the given objects, built inactive, in order; then runs the first frame and the
        /// countdown to its end, as the countdown clip raises its event.
        /// </summary>
        public void Play(params GameObject[] built)
        {
            foreach (var go in built) go.SetActive(true);
            Engine.Frame();
            FinishCountDown();
            Engine.Frame();
        }

        /// <summary>The countdown's clip reaching its end raises this animation event.</summary>
        public static void FinishCountDown() { Host.AnimationEvent(GameObject.Find("Count Down").GetComponent<Animator>(), "RaiseEvent", "CountDownCompleted"); }

        public static StarPanelScoreView Result { get { return Object.FindObjectOfType<StarPanelScoreView>(); } }

        public static string ResultScore { get { return Host.Get<Text>(Result.GetComponent<ScoreView>(), "_scoreText").text; } }

        /// <summary>Waits up to the given seconds for the result panel, then checks its stars and score.</summary>
        public static void AssertResult(int stars, string score, float seconds)
        {
            Assert.True(Engine.RunUntil(() => Result != null, seconds));
            Assert.Equal("Star Score Result " + stars + " Star", Result.name);
            Assert.Equal(score, ResultScore);
        }
    }
}
