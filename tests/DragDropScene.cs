using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>The host's part the drag-and-drop mini-game scenes share: the canvas with its pause button and tutorial, and the start.</summary>
    public static class DragDropScene
    {
        public static AudioDetail Sound(string name, float length = 0.5f) { return new AudioDetail { Clip = AudioClip.Create(name, length) }; }

        /// <summary>The event system and the canvas every mini-game scene holds (inactive until started), with the shared prefabs in Resources.</summary>
        public static Canvas Canvas()
        {
            SimonSaysScene.AddResources();
            Host.EventSystem();
            var canvas = Host.Add<Canvas>(Host.Root("Canvas"));
            var tutorial = Host.Child(canvas, "Tutorial");
            var panel = Host.Child(tutorial.transform, "Panel", false);
            Host.Add<UITutorial>(tutorial, "_panel", panel, "_confirmBtn", Host.Button(panel.transform, "OK"));
            return canvas;
        }

        /// <summary>The game manager's object (inactive) with the base fields every mini-game sets.</summary>
        public static GameObject GameManager<T>(Canvas canvas, out T game, params object[] fields) where T : BaseGameManager
        {
            var go = Host.Root("Game Manager");
            game = Host.Add<T>(go, fields);
            Host.Set(game, "_UICanvas", canvas);
            Host.Set(game, "_pauseButton", Host.Button(canvas, "Pause"));
            return go;
        }

        /// <summary>The scene becomes active, its first frame runs and the countdown ends.</summary>
        public static void Start(Canvas canvas, GameObject game)
        {
            canvas.gameObject.SetActive(true);
            game.SetActive(true);
            Engine.Frame();
            Host.AnimationEvent(GameObject.Find("Count Down").GetComponent<Animator>(), "RaiseEvent", "CountDownCompleted");
            Engine.Frame();
        }

        /// <summary>The star tracker bar: a slider with three stars along it.</summary>
        public static UIStarTracker StarTracker(Canvas canvas)
        {
            var go = Host.Child(canvas, "Star Tracker");
            UIStarOnStarTracker Star(string name)
            {
                var star = Host.Child(go.transform, name);
                return Host.Add<UIStarOnStarTracker>(star, "_rect", star.transform, "_anim", Host.Add<Animator>(star));
            }
            return Host.Add<UIStarTracker>(go, "_oneStar", Star("One"), "_twoStar", Star("Two"), "_threeStar", Star("Three"),
                "_slider", Host.Add<Slider>(Host.Child(go.transform, "Slider")), "_starOnExplode", Host.Child(go.transform, "Explode").transform,
                "_fill", Host.Child(go.transform, "Fill").transform);
        }

        public static Sprite Art(string name) { var sprite = Sprite.Create(null, new Rect(0, 0, 4, 4), Vector2.zero); sprite.name = name; return sprite; }

        public static ScoreToStarConverter Stars() { return new ScoreToStarConverter { OneStarThresholder = 0.3f, TwoStarThresholder = 0.6f, ThreeStarThresholder = 0.9f }; }

        public static StarPanelScoreView Result() { return Object.FindObjectOfType<StarPanelScoreView>(); }
    }
}
