using com.kleberswf.lib.core;
using Example;
using GARRETRA;
using GARRETRA.Data;
using GARRETRA.MiniGame;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>The host's part for what every mini-game scene holds: its canvas, score view, star tracker and countdown.</summary>
    public static class MiniGameParts
    {
        /// <summary>A menu replay of a game played often enough that no tutorial shows; returns the scene's canvas.</summary>
        public static Canvas Scene(string miniGameId)
        {
            SimonSaysScene.AddResources();
            Singleton<GameData>.Instance.CurrentMiniGame = new MiniGameData { Id = miniGameId, MongoId = "m-" + miniGameId };
            Singleton<GameData>.Instance.NextSceneLoaded = "MainMenu";
            PlayerPrefs.SetInt("MiniGames_HasPlayed_guest_" + miniGameId, 3);
            Host.EventSystem();
            var canvasGo = Host.Root("Canvas");
            var canvas = Host.Add<Canvas>(canvasGo);
            Host.Button(canvasGo.transform, "Pause");
            var tutorialGo = Host.Child(canvasGo.transform, "Tutorial");
            var tutorialPanel = Host.Child(tutorialGo.transform, "Panel");
            Host.Add<UITutorial>(tutorialGo, "_panel", tutorialPanel, "_confirmBtn", Host.Button(tutorialPanel.transform, "OK"));
            canvasGo.SetActive(true);
            return canvas;
        }

        /// <summary>The fields every game manager's scene sets on BaseGameManager.</summary>
        public static object[] Base(Canvas canvas)
        {
            return new object[] { "_UICanvas", canvas, "_pauseButton", canvas.transform.Find("Pause").GetComponent<Button>() };
        }

        /// <summary>An array of a game's private serialized struct, each item's fields given as name, value pairs.</summary>
        public static System.Array Structs(System.Type game, string name, int count, System.Func<int, object[]> fields)
        {
            var type = game.GetNestedType(name, System.Reflection.BindingFlags.NonPublic);
            var items = System.Array.CreateInstance(type, count);
            for (int i = 0; i < count; i++)
            {
                object item = System.Activator.CreateInstance(type);
                var values = fields(i);
                for (int f = 0; f < values.Length; f += 2) type.GetField((string)values[f]).SetValue(item, values[f + 1]);
                items.SetValue(item, i);
            }
            return items;
        }

        public static ScoreToStarConverter Stars(float one, float two, float three)
        {
            return new ScoreToStarConverter { OneStarThresholder = one, TwoStarThresholder = two, ThreeStarThresholder = three };
        }

        public static DefaultScoreView ScoreView(Component parent)
        {
            var go = Host.Child(parent, "Score");
            Host.Add<ScoreView>(go, "_scoreText", Host.Text(go.transform, "Score Text"));
            return Host.Add<DefaultScoreView>(go);
        }

        public static UIStarTracker StarTracker(Component parent)
        {
            var go = Host.Child(parent, "Star Tracker");
            var fill = Host.Child(go.transform, "Fill").GetComponent<RectTransform>();
            fill.sizeDelta = new Vector2(300, 20);
            return Host.Add<UIStarTracker>(go, "_slider", Host.Add<Slider>(Host.Child(go.transform, "Slider")),
                "_starOnExplode", Host.Child(go.transform, "Explode").GetComponent<RectTransform>(), "_fill", fill,
                "_oneStar", Star(go, "One Star"), "_twoStar", Star(go, "Two Star"), "_threeStar", Star(go, "Three Star"));
        }

        private static UIStarOnStarTracker Star(GameObject tracker, string name)
        {
            var go = Host.Child(tracker.transform, name);
            return Host.Add<UIStarOnStarTracker>(go, "_rect", go.GetComponent<RectTransform>(), "_anim", Host.Add<Animator>(go));
        }

        /// <summary>Runs the first frame (Start), then lets the countdown's clip end so play begins.</summary>
        public static void FinishCountDown()
        {
            Engine.Frame();
            Host.AnimationEvent(GameObject.Find("Count Down").GetComponent<Animator>(), "RaiseEvent", "CountDownCompleted");
            Engine.Frame();
        }

        public static StarPanelScoreView Result() { return Object.FindObjectOfType<StarPanelScoreView>(); }
    }
}
