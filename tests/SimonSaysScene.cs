/*
 * Assembles the Simon Says mini-game for tests and drives it through its private fields.
 * AddResources registers the shared count-down prefab and the 0 to 3 star result prefabs under
 * "MiniGames/" paths. Build then makes the canvas, four character buttons, the timer and the
 * manager, with very short show timings. Press waits until the manager's _inputEnabled flag is set
 * before tapping buttons, and RepeatSequence and PressWrong read the manager's _bleeps and
 * _playerBleeps lists to pick what to tap.
 */
using System.Collections.Generic;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using SimonSaysGame = GARRETRA.MiniGame.SimonSays.GameManager;

namespace Tests
{
    /// <summary>The host's part for the SimonSays scene and the shared mini-game prefabs it loads.</summary>
    public class SimonSaysScene
    {
        public const string Name = "SimonSays";

        /// <summary>
        /// Handles filled in by Build, for tests to tap the pause button, watch the tutorial or
        /// find the character buttons under GameField.
        /// </summary>
        public SimonSaysGame Game;
        public UITutorial Tutorial;
        public Button PauseButton;
        public Transform GameField;

        public static void AddResources()
        {
            // Boot resources are added first, then the mini-game ones on top of them.
            BootScene.AddResources();
            var countDown = Host.Prefab("Count Down");
            Host.Add<Animator>(countDown);
            Host.Add<AnimationEventBroadcaster>(countDown);
            Host.Button(countDown.transform, "Tutorial Button");
            Resources.Add("MiniGames/Count Down", countDown);
            // Four result prefabs, for 0 to 3 stars, each under a path made from its star count.
            for (int star = 0; star <= 3; star++)
                Resources.Add("MiniGames/Star Score Result " + star + " Star", ResultPrefab("Star Score Result " + star + " Star"));
        }

        /// <summary>
        /// The result prefab's panel starts inactive; the star view shows it and plays one sound
        /// per star earned.
        /// </summary>
        private static GameObject ResultPrefab(string name)
        {
            var root = Host.Prefab(name);
            var panel = Host.Child(root.transform, "Panel", false);
            Host.Add<ScoreView>(root, "_scoreText", Host.Text(panel.transform, "Score"), "_fillEmptyDigitWithZero", false);
            Host.Add<StarPanelScoreView>(root, "_panel", panel, "_animationEventBroadcaster", Host.Add<AnimationEventBroadcaster>(root),
                "_nextButton", Host.Button(panel.transform, "Next"), "_retryButton", Host.Button(panel.transform, "Retry"),
                "_openingAudio", MiniGameScene.Sound("opening"), "_starsAudio", new[] { MiniGameScene.Sound("star 1"), MiniGameScene.Sound("star 2"), MiniGameScene.Sound("star 3") });
            return root;
        }

        /// <summary>
        /// A character is a Button whose target graphic is its own Image, with a Spine
        /// SkeletonGraphic child for its look.
        /// </summary>
        private static GameObject CharacterPrefab(string name)
        {
            var root = Host.Prefab(name);
            Host.Add<Button>(root, "m_TargetGraphic", Host.Add<Image>(root));
            Host.Add<SkeletonGraphic>(Host.Child(root.transform, "Skeleton"));
            return root;
        }

        /// <summary>Builds the scene's objects; stars come at 10, 30 and 60 points (one, two or three rounds repeated).</summary>
        public static SimonSaysScene Build()
        {
            AddResources();
            var scene = new SimonSaysScene();
            var ui = MiniGameScene.BuildCanvas();
            var canvas = ui.Canvas;
            var canvasGo = canvas.gameObject;
            scene.PauseButton = ui.PauseButton;
            scene.Tutorial = ui.Tutorial;
            scene.GameField = Host.Child(canvasGo.transform, "Game Field").transform;
            var scoreView = Host.Add<ScoreView>(Host.Child(canvasGo.transform, "Score"), "_scoreText", Host.Text(canvasGo.transform, "Score Text"));

            var game = Host.Root("Game Manager");
            var timer = Host.Add<Timer>(game, "_isCountDown", true);
            // Each show phase lasts 0.1 s so sequences play fast, and _duration 10 with the
            // countdown timer bounds a round.
            scene.Game = Host.Add<SimonSaysGame>(game, "_UICanvas", canvas, "_pauseButton", scene.PauseButton, "_bgm", MiniGameScene.Sound("bgm"),
                "_trueButtonAudio", MiniGameScene.Sound("true"), "_falseAudio", MiniGameScene.Sound("false"),
                "_janaPrefab", CharacterPrefab("Jana"), "_malikPrefab", CharacterPrefab("Malik"),
                "_gotaPrefab", CharacterPrefab("Gota"), "_danisPrefab", CharacterPrefab("Danis"),
                "_scoreView", scoreView, "_UITimer", Host.Text(canvasGo.transform, "Timer"), "_UISteps", Host.Text(canvasGo.transform, "Steps"),
                "_UILifes", Host.Text(canvasGo.transform, "Lifes"), "_UINotification", Host.Text(canvasGo.transform, "Notification"),
                "_gameField", scene.GameField, "_soundJana", MiniGameScene.Sound("jana"), "_soundMalik", MiniGameScene.Sound("malik"),
                "_soundGota", MiniGameScene.Sound("gota"), "_soundDanis", MiniGameScene.Sound("danis"),
                "_durationIn", 0.1f, "_durationStay", 0.1f, "_durationExit", 0.1f, "_duration", 10, "_timer", timer,
                "_star1", 10, "_star2", 30, "_star3", 60);

            // Both objects are activated only after every field has been set, so the components
            // start fully wired.
            canvasGo.SetActive(true);
            game.SetActive(true);
            return scene;
        }

        /// <summary>
        /// Returns null when no active object is named "Count Down", because GameObject.Find only
        /// sees active objects.
        /// </summary>
        public Animator CountDown { get { return GameObject.Find("Count Down")?.GetComponent<Animator>(); } }

        /// <summary>Waits for the sequence to be shown, then presses the character buttons.</summary>
        public void Press(params int[] characters)
        {
            // Gives the manager up to 10 seconds to finish showing the sequence; the taps run
            // after that whether or not input was enabled.
            Engine.RunUntil(() => Host.Get<bool>(Game, "_inputEnabled"), 10f);
            // Each value is used as the index of a GameField child, whose Button is then tapped.
            foreach (var c in characters) Host.Tap(GameField.GetChild(c).GetComponent<Button>());
        }

        /// <summary>Repeats the shown sequence correctly.</summary>
        public void RepeatSequence() { Press(Host.Get<List<int>>(Game, "_bleeps").ToArray()); }

        /// <summary>Presses a wrong character for the next step.</summary>
        public void PressWrong()
        {
            var bleeps = Host.Get<List<int>>(Game, "_bleeps");
            // The number of presses made so far is the index of the step the player must match
            // next.
            int next = Host.Get<List<int>>(Game, "_playerBleeps").Count;
            // Adding one modulo four always picks a different one of the four characters, e.g. an
            // expected 3 gives 0.
            Press((bleeps[next] + 1) % 4);
        }
    }
}
