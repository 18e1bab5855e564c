using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using UnityEngine;
using UnityEngine.UI;
using Mashing = GARRETRA.MiniGame.ButtonMashing;

namespace Tests
{
    /// <summary>The host's part for the arcade mini-games' scenes (Button Mashing, Runner, Crane, Maze), on the shared mini-game canvas.</summary>
    public static class ArcadeScene
    {
        /// <summary>A score view with its text, as the game's HUD holds it.</summary>
        public static T ScoreView<T>(Component parent, string name) where T : Component
        {
            var go = Host.Child(parent, name);
            Host.Add<ScoreView>(go, "_scoreText", Host.Text(go.transform, "Text"), "_fillEmptyDigitWithZero", false);
            return Host.Add<T>(go);
        }

        /// <summary>The base game manager's fields followed by the game's own, as name, value pairs.</summary>
        public static object[] With(object[] baseFields, params object[] fields) { return baseFields.Concat(fields).ToArray(); }

        /// <summary>The result panel's name (with its stars) and the score it shows, once shown.</summary>
        public static (string Name, string Score) Result()
        {
            var result = MiniGameScene.Result;
            return result == null ? (null, null) : (result.name, MiniGameScene.ResultScore);
        }
    }

    public class ButtonMashingScene
    {
        public MiniGameScene Ui;
        public Mashing.GameManager Game;
        public Timer Timer;
        public Button Left, Right;

        private static GameObject RunnerObject(string name, bool prefab)
        {
            var go = prefab ? Engine.Prefab(name) : Host.Root(name);
            go.AddComponent<RectTransform>();
            Host.Add<Mashing.Runner>(go);
            Host.Add<Animator>(Host.Child(go.transform, "Avatar"));
            return go;
        }

        /// <summary>The race scene with the given rival; 50 taps of 50 units finish, the race lasts 20 seconds.</summary>
        public static ButtonMashingScene Build(Mashing.RivalType rivalType)
        {
            var scene = new ButtonMashingScene { Ui = MiniGameScene.Build("button-mashing") };
            var canvas = scene.Ui.Canvas;
            var world = Host.Root("World");
            var rival = RunnerObject("Rival", true);
            Host.Add<Mashing.ButtonMashRivalInput>(rival, "_rivalType", rivalType == Mashing.RivalType.AI ? Mashing.RivalType.Tentacle : rivalType);
            var config = new Mashing.LevelConfiguration { RivalPrefab = rival, RivalType = rivalType, TiredSFX = MiniGameScene.Sound("tired"), AdditionalSFX = new AudioDetail[0] };

            var player = RunnerObject("Malik", false);
            player.transform.SetParent(world.transform, false);
            scene.Left = Host.Button(canvas, "Left");
            scene.Right = Host.Button(canvas, "Right");
            Host.Add<Animator>(scene.Left.gameObject);
            Host.Add<Animator>(scene.Right.gameObject);
            Host.Add<Mashing.ButtonMashPlayerInput>(player, "LeftButton", scene.Left, "RightButton", scene.Right,
                "OnLeftTapSFX", MiniGameScene.Sound("left"), "OnRightTapSFX", MiniGameScene.Sound("right"));
            player.SetActive(true);

            var bar = Host.Child(canvas, "Progress");
            var progress = Host.Add<Mashing.ProgressBar>(bar, "_playerIcon", (RectTransform)Host.Child(bar.transform, "Player").transform, "_rivalIcon", (RectTransform)Host.Child(bar.transform, "Rival").transform,
                "_progressSlider", Host.Add<Slider>(Host.Child(bar.transform, "Slider")));
            var timerPanel = Host.Child(canvas, "Timer Panel");

            var game = Host.Root("Game Manager");
            scene.Timer = Host.Add<Timer>(game, "_isCountDown", true);
            Host.Add<TargetTimeScoringSystem>(game, "_scoreToStartConverter",
                new ScoreToStarConverter { OneStarThresholder = 1f, TwoStarThresholder = 3f, ThreeStarThresholder = 6f });
            scene.Game = Host.Add<Mashing.GameManager>(game, ArcadeScene.With(scene.Ui.BaseFields,
                "_finishFlag", (RectTransform)Host.Child(world.transform, "Finish").transform, "_playerPrefab", player,
                "_backgrounds", new[] { Host.Add<Mashing.ParallaxBackground>(Host.Child(world.transform, "Hills"), "_xRefresh", 1000f) },
                "_score", ArcadeScene.ScoreView<NoScoreView>(canvas, "Score"), "_progressBar", progress, "_timerText", Host.Text(timerPanel.transform, "Time"),
                "_defaultConfiguration", config, "_playerContainer", Host.Child(world.transform, "Players"), "_rivalContainer", Host.Child(world.transform, "Rivals"),
                "_VFXContainer", Host.Child(world.transform, "VFX"), "_background", (RectTransform)Host.Child(world.transform, "Background").transform,
                "_kertasTerbang", Host.Child(world.transform, "Kertas Terbang")));
            world.SetActive(true);
            game.SetActive(true);
            return scene;
        }

        /// <summary>Taps left and right in turn, one tap a frame, until the taps are done or the result shows.</summary>
        public void Mash(int taps)
        {
            for (int i = 0; i < taps && ArcadeScene.Result().Name == null; i++)
            {
                Host.Tap(i % 2 == 0 ? Left : Right);
                Engine.Frame();
            }
        }
    }
}
