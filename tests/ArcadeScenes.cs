using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using UnityEngine;
using UnityEngine.UI;
using GARRETRA.MiniGame.Runner;
using Spine.Unity;
using Mashing = GARRETRA.MiniGame.ButtonMashing;
using RunnerGame = GARRETRA.MiniGame.Runner.GameManager;
using RunnerPlayer = GARRETRA.MiniGame.Runner.PlayerController;
using RunnerConfiguration = GARRETRA.MiniGame.Runner.LevelConfiguration;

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

    public class RunnerScene
    {
        public MiniGameScene Ui;
        public RunnerGame Game;
        public RunnerPlayer Player;
        public Button Up, Down;
        public Transform[] Lanes;
        public GameObject Crash;

        private static SpriteRenderer Picture(Component parent, string name, float width, float x)
        {
            var go = Host.Child(parent, name);
            go.transform.localPosition = new Vector3(x, 0, 0);
            return Host.Add<SpriteRenderer>(go, "_sprite", Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, width * 100, 100), new Vector2(0.5f, 0.5f)));
        }

        private static GameObject Obstacle(string name, RunnerObstacle.ObstacleType type)
        {
            var go = Engine.Prefab(name);
            go.tag = "Obstacle";
            Host.Add<BoxCollider2D>(go);
            Host.Add<RunnerObstacle>(go, "Type", type, "_audio", MiniGameScene.Sound(name));
            if (type == RunnerObstacle.ObstacleType.Coin) Host.Add<Coin>(go);
            return go;
        }

        /// <summary>
        /// Three lanes, a track of three 10-unit pieces scrolling at 10 units a second, rows of
        /// coins on every lane; 1000 points finish the run; stars at 30%, 60% and 90% of it.
        /// </summary>
        public static RunnerScene Build()
        {
            var scene = new RunnerScene { Ui = MiniGameScene.Build("runner") };
            var canvas = scene.Ui.Canvas;
            var camera = Host.Root("Main Camera");
            camera.tag = "MainCamera";
            Host.Add<Camera>(camera);
            camera.SetActive(true);

            var world = Host.Root("World");
            var tracks = Host.Child(world.transform, "Tracks");
            for (int i = 0; i < 3; i++) Picture(tracks.transform, "Track " + i, 10f, 10f * i);
            scene.Lanes = new Transform[3];
            for (int i = 0; i < 3; i++) { scene.Lanes[i] = Host.Child(world.transform, "Lane " + i).transform; scene.Lanes[i].position = new Vector3(0, 2 - 2 * i, 0); }
            Host.Add<RunnerTrack>(world, "_tracksHolder", tracks.transform, "_lineHolders", scene.Lanes, "_goalObject", Picture(world.transform, "Goal", 2f, 0f), "_goalOffset", 0f);

            var player = Host.Child(world.transform, "Player");
            Host.Add<Rigidbody2D>(player);
            scene.Up = Host.Button(canvas, "Up");
            scene.Down = Host.Button(canvas, "Down");
            scene.Player = Host.Add<RunnerPlayer>(player, "_renderer", Host.Child(player.transform, "Renderer"), "_dustParticle", Host.Add<ParticleSystemRenderer>(Host.Child(player.transform, "Dust")),
                "_upBtn", scene.Up, "_downBtn", scene.Down, "_runSFX", MiniGameScene.Sound("run"), "_moveUpSFX", MiniGameScene.Sound("up"), "_moveDownSFX", MiniGameScene.Sound("down"), "_finishSFX", MiniGameScene.Sound("finish"));

            var skin = Engine.Prefab("Malik Runner");
            Host.Add<SkeletonAnimation>(skin);
            var config = new RunnerConfiguration { RunnerRenderer = skin, RunAnimName = "run", IdleAnimName = "idle" };
            var patterns = new SpawnPatternCollection();
            patterns.Add(new SpawnPattern { TileValues = new[] { 0, 0, 0 }, SelectedChance = 1f });
            scene.Crash = Obstacle("Rock", RunnerObstacle.ObstacleType.ObstacleCrash);

            var game = Host.Root("Game Manager");
            Host.Add<NormalScoringSystem>(game, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 0.9f));
            scene.Game = Host.Add<RunnerGame>(game, ArcadeScene.With(scene.Ui.BaseFields, "_screenWidth", 9f, "_rowObstacle", 4, "_tileWidth", 5f, "_scrollSpeed", 10f,
                "_canvasRect", (RectTransform)Host.Child(canvas, "Runner Area").transform, "_coinHitHolder", (RectTransform)Host.Child(canvas, "Coin Hits").transform,
                "_obstaclePrefabs", new[] { Obstacle("Coin", RunnerObstacle.ObstacleType.Coin), scene.Crash }, "_spawnPatternCollection", patterns,
                "_starTracker", scene.Ui.StarTracker(), "_distanceText", Host.Text(canvas, "Distance"), "_backgroundSprites", new[] { MiniGameScene.Picture("Sky") },
                "_score", ArcadeScene.ScoreView<DefaultScoreView>(canvas, "Score"), "_defaultConfiguration", config));
            world.SetActive(true);
            game.SetActive(true);
            return scene;
        }

        public int Score { get { return Host.Get<NormalScoringSystem>(Game, "_scoringSystem").Score; } }

        /// <summary>The player touches the object, as the engine raises the trigger.</summary>
        public void Touch(GameObject obstacle) { Host.AnimationEvent(Player, "OnTriggerEnter2D", obstacle.GetComponent<Collider2D>()); }

        /// <summary>Runs frames, moving the player's body by its velocity as the physics step would, until the condition holds.</summary>
        public bool RunUntil(System.Func<bool> condition, float seconds)
        {
            var body = Player.GetComponent<Rigidbody2D>();
            return Engine.RunUntil(() =>
            {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                return condition();
            }, seconds);
        }
    }
}
