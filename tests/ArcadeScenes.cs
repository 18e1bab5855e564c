using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using UnityEngine;
using UnityEngine.UI;
using Mashing = GARRETRA.MiniGame.ButtonMashing;

namespace Tests
{
    /// <summary>The host's part for the arcade mini-games' scenes: the shared mini-game canvas, then each game's objects.</summary>
    public class ArcadeScene
    {
        public Canvas Canvas;
        public Button PauseButton;

        /// <summary>The canvas every mini-game scene holds (pause button, tutorial), active, with the shared prefabs loaded.</summary>
        protected void BuildCanvas()
        {
            SimonSaysScene.AddResources();
            Host.EventSystem();
            var canvasGo = Host.Root("Canvas");
            Canvas = Host.Add<Canvas>(canvasGo);
            PauseButton = Host.Button(canvasGo.transform, "Pause");
            var tutorialGo = Host.Child(canvasGo.transform, "Tutorial");
            var tutorialPanel = Host.Child(tutorialGo.transform, "Panel");
            Host.Add<UITutorial>(tutorialGo, "_panel", tutorialPanel, "_confirmBtn", Host.Button(tutorialPanel.transform, "OK"));
            canvasGo.SetActive(true);
        }

        protected static AudioDetail Sound(string name) { return new AudioDetail { Clip = AudioClip.Create(name, 0.5f) }; }

        /// <summary>A score view with its text, as the game's HUD holds it.</summary>
        protected T ScoreView<T>(string name) where T : Component
        {
            var go = Host.Child(Canvas, name);
            Host.Add<ScoreView>(go, "_scoreText", Host.Text(go.transform, "Text"), "_fillEmptyDigitWithZero", false);
            return Host.Add<T>(go);
        }

        /// <summary>The countdown's clip ends and the game starts.</summary>
        public void StartPlaying()
        {
            Engine.Frame();
            Host.AnimationEvent(GameObject.Find("Count Down").GetComponent<Animator>(), "RaiseEvent", "CountDownCompleted");
            Engine.Frame();
        }

        /// <summary>The result panel shown, with its star count in its name, and the score it shows.</summary>
        public static (string Name, string Score) Result()
        {
            var result = Object.FindObjectOfType<StarPanelScoreView>();
            if (result == null) return (null, null);
            return (result.name, Host.Get<Text>(result.GetComponent<ScoreView>(), "_scoreText").text);
        }
    }

    public class ButtonMashingScene : ArcadeScene
    {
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
            var scene = new ButtonMashingScene();
            scene.BuildCanvas();
            var world = Host.Root("World");
            var rival = RunnerObject("Rival", true);
            Host.Add<Mashing.ButtonMashRivalInput>(rival, "_rivalType", rivalType == Mashing.RivalType.AI ? Mashing.RivalType.Tentacle : rivalType);
            var config = new Mashing.LevelConfiguration { RivalPrefab = rival, RivalType = rivalType, TiredSFX = Sound("tired"), AdditionalSFX = new AudioDetail[0] };

            var player = RunnerObject("Malik", false);
            player.transform.SetParent(world.transform, false);
            scene.Left = Host.Button(scene.Canvas, "Left");
            scene.Right = Host.Button(scene.Canvas, "Right");
            Host.Add<Animator>(scene.Left.gameObject);
            Host.Add<Animator>(scene.Right.gameObject);
            Host.Add<Mashing.ButtonMashPlayerInput>(player, "LeftButton", scene.Left, "RightButton", scene.Right,
                "OnLeftTapSFX", Sound("left"), "OnRightTapSFX", Sound("right"));
            player.SetActive(true);

            var bar = Host.Child(scene.Canvas, "Progress");
            var progress = Host.Add<Mashing.ProgressBar>(bar, "_playerIcon", (RectTransform)Host.Child(bar.transform, "Player").transform, "_rivalIcon", (RectTransform)Host.Child(bar.transform, "Rival").transform,
                "_progressSlider", Host.Add<Slider>(Host.Child(bar.transform, "Slider")));
            var timerPanel = Host.Child(scene.Canvas, "Timer Panel");

            var game = Host.Root("Game Manager");
            scene.Timer = Host.Add<Timer>(game, "_isCountDown", true);
            Host.Add<TargetTimeScoringSystem>(game, "_scoreToStartConverter",
                new ScoreToStarConverter { OneStarThresholder = 1f, TwoStarThresholder = 3f, ThreeStarThresholder = 6f });
            scene.Game = Host.Add<Mashing.GameManager>(game, "_UICanvas", scene.Canvas, "_pauseButton", scene.PauseButton,
                "_finishFlag", (RectTransform)Host.Child(world.transform, "Finish").transform, "_playerPrefab", player,
                "_backgrounds", new[] { Host.Add<Mashing.ParallaxBackground>(Host.Child(world.transform, "Hills"), "_xRefresh", 1000f) },
                "_score", scene.ScoreView<NoScoreView>("Score"), "_progressBar", progress, "_timerText", Host.Text(timerPanel.transform, "Time"),
                "_defaultConfiguration", config, "_playerContainer", Host.Child(world.transform, "Players"), "_rivalContainer", Host.Child(world.transform, "Rivals"),
                "_VFXContainer", Host.Child(world.transform, "VFX"), "_background", (RectTransform)Host.Child(world.transform, "Background").transform,
                "_kertasTerbang", Host.Child(world.transform, "Kertas Terbang"));
            world.SetActive(true);
            game.SetActive(true);
            return scene;
        }

        /// <summary>Taps left and right in turn, one tap a frame, until the taps are done or the result shows.</summary>
        public void Mash(int taps)
        {
            for (int i = 0; i < taps && Result().Name == null; i++)
            {
                Host.Tap(i % 2 == 0 ? Left : Right);
                Engine.Frame();
            }
        }
    }
}
