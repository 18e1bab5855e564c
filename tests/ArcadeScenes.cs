/*
 * Builders for the four arcade mini-game scenes that ArcadeGameTests drives, plus the helpers that
 * play them. Each Build starts from MiniGameScene.Build for the shared canvas. It creates objects
 * with Host.Root and Host.Child and fills private serialized fields from name, value pairs through
 * Host.Add, with ArcadeScene.With putting the base manager fields first. The game manager object
 * is the last one each Build activates, after every object its fields point to exists. The
 * per-scene helpers do the work of the player and the physics step: they tap, press and touch,
 * raise trigger callbacks by hand, and in Runner and Maze move a body by its velocity each frame.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using UnityEngine;
using UnityEngine.UI;
using GARRETRA.MiniGame.AntarBarang;
using GARRETRA.MiniGame.Crane;
using GARRETRA.MiniGame.Crane.Classes;
using GARRETRA.MiniGame.Maze;
using GARRETRA.MiniGame.Maze.Class;
using GARRETRA.MiniGame.Runner;
using Spine.Unity;
using Mashing = GARRETRA.MiniGame.ButtonMashing;
using RunnerGame = GARRETRA.MiniGame.Runner.GameManager;
using RunnerPlayer = GARRETRA.MiniGame.Runner.PlayerController;
using RunnerConfiguration = GARRETRA.MiniGame.Runner.LevelConfiguration;
using CraneConfiguration = GARRETRA.MiniGame.Crane.LevelConfiguration;
using CraneRotator = GARRETRA.MiniGame.Crane.Utility.Rotator;
using MazeConfiguration = GARRETRA.MiniGame.Maze.LevelConfiguration;
using MazeProgressBar = GARRETRA.MiniGame.Maze.ProgressBar;

namespace Tests
{
    /// <summary>The host's part for the arcade mini-games' scenes (Button Mashing, Runner, Crane, Maze), on the shared mini-game canvas.</summary>
    public static class ArcadeScene
    {
        /// <summary>A score view with its text, as the game's HUD holds it.</summary>
        public static T ScoreView<T>(Component parent, string name) where T : Component
        {
            // ScoreView and the game's own view type T are put on the same child object, so
            // ScoreText can later find ScoreView from whatever the game field holds. Digits are
            // not padded with zeros.
            var go = Host.Child(parent, name);
            Host.Add<ScoreView>(go, "_scoreText", Host.Text(go.transform, "Text"), "_fillEmptyDigitWithZero", false);
            return Host.Add<T>(go);
        }

        /// <summary>The base game manager's fields followed by the game's own, as name, value pairs.</summary>
        public static object[] With(object[] baseFields, params object[] fields) { return baseFields.Concat(fields).ToArray(); }

        /// <summary>The text of the game's score view held in the given field.</summary>
        public static string ScoreText(Component game, string field)
        {
            // The chain is: the component stored in the game's field, then the ScoreView on its
            // object, then that view's private _scoreText Text.
            return Host.Get<Text>(Host.Get<Component>(game, field).GetComponent<ScoreView>(), "_scoreText").text;
        }

        /// <summary>The result panel's name (with its stars) and the score it shows, once shown.</summary>
        public static (string Name, string Score) Result()
        {
            // Until the result panel shows, both parts are null. Tests poll Result().Name to wait
            // for a game to end.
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

        /// <summary>
        /// The rival is made as a prefab for the game to instantiate, while the player is a scene
        /// object. Both get a RectTransform, a Runner and an Animator on an "Avatar" child.
        /// </summary>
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
            // For an AI race the rival input is given the Tentacle type while the configuration
            // keeps AI. Any other rival type is passed through unchanged.
            Host.Add<Mashing.ButtonMashRivalInput>(rival, "_rivalType", rivalType == Mashing.RivalType.AI ? Mashing.RivalType.Tentacle : rivalType);
            var config = new Mashing.LevelConfiguration { RivalPrefab = rival, RivalType = rivalType, TiredSFX = MiniGameScene.Sound("tired"), AdditionalSFX = new AudioDetail[0] };

            var player = RunnerObject("Malik", false);
            // Passing false keeps the player's local values as they are under the world object.
            player.transform.SetParent(world.transform, false);
            scene.Left = Host.Button(canvas, "Left");
            scene.Right = Host.Button(canvas, "Right");
            Host.Add<Animator>(scene.Left.gameObject);
            Host.Add<Animator>(scene.Right.gameObject);
            Host.Add<Mashing.ButtonMashPlayerInput>(player, "LeftButton", scene.Left, "RightButton", scene.Right,
                "OnLeftTapSFX", MiniGameScene.Sound("left"), "OnRightTapSFX", MiniGameScene.Sound("right"));
            // The player is active before the game object is, so it is live when the manager
            // starts.
            player.SetActive(true);

            var bar = Host.Child(canvas, "Progress");
            var progress = Host.Add<Mashing.ProgressBar>(bar, "_playerIcon", (RectTransform)Host.Child(bar.transform, "Player").transform, "_rivalIcon", (RectTransform)Host.Child(bar.transform, "Rival").transform,
                "_progressSlider", Host.Add<Slider>(Host.Child(bar.transform, "Slider")));
            var timerPanel = Host.Child(canvas, "Timer Panel");

            var game = Host.Root("Game Manager");
            // The timer counts down, and its time left at the finish drives the star score.
            scene.Timer = Host.Add<Timer>(game, "_isCountDown", true);
            Host.Add<TargetTimeScoringSystem>(game, "_scoreToStartConverter",
                MiniGameScene.Stars(1f, 3f, 6f));
            // The manager's own fields follow the base fields from Ui.BaseFields. The parallax
            // background repeats every 1000 units on x.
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
            // The loop ends early once the result shows. Even taps hit Left and odd taps hit
            // Right, so five taps are L, R, L, R, L, each followed by one frame.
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

        /// <summary>
        /// The sprite rect is width × 100 pixels by 100, so at Sprite.Create's default of 100
        /// pixels per unit a width of 10 gives a 10-unit-wide picture, placed at x on its parent.
        /// </summary>
        private static SpriteRenderer Picture(Component parent, string name, float width, float x)
        {
            var go = Host.Child(parent, name);
            go.transform.localPosition = new Vector3(x, 0, 0);
            return Host.Add<SpriteRenderer>(go, "_sprite", Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, width * 100, 100), new Vector2(0.5f, 0.5f)));
        }

        /// <summary>
        /// Every obstacle prefab is tagged "Obstacle" with a box collider. Only coins get the Coin
        /// component, which tests use to find a spawned coin.
        /// </summary>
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
            // The three 10-unit track pieces sit at x 0, 10 and 20, so they join end to end.
            for (int i = 0; i < 3; i++) Picture(tracks.transform, "Track " + i, 10f, 10f * i);
            scene.Lanes = new Transform[3];
            // Lane i is at y 2 − 2i, giving 2, 0 and −2 for lanes 0, 1 and 2.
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
            // This is the only pattern, and with a chance of 1 it is the one always chosen.
            patterns.Add(new SpawnPattern { TileValues = new[] { 0, 0, 0 }, SelectedChance = 1f });
            // The crash prefab is kept on the scene so a test can instantiate a rock and touch it
            // directly.
            scene.Crash = Obstacle("Rock", RunnerObstacle.ObstacleType.ObstacleCrash);

            var game = Host.Root("Game Manager");
            Host.Add<NormalScoringSystem>(game, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 0.9f));
            // The scroll speed is 10 units a second, and rows of 4 obstacles are spread over
            // 5-unit tiles. The coin is listed first in the obstacle prefabs, with the rock after
            // it.
            scene.Game = Host.Add<RunnerGame>(game, ArcadeScene.With(scene.Ui.BaseFields, "_screenWidth", 9f, "_rowObstacle", 4, "_tileWidth", 5f, "_scrollSpeed", 10f,
                "_canvasRect", (RectTransform)Host.Child(canvas, "Runner Area").transform, "_coinHitHolder", (RectTransform)Host.Child(canvas, "Coin Hits").transform,
                "_obstaclePrefabs", new[] { Obstacle("Coin", RunnerObstacle.ObstacleType.Coin), scene.Crash }, "_spawnPatternCollection", patterns,
                "_starTracker", scene.Ui.StarTracker(), "_distanceText", Host.Text(canvas, "Distance"), "_backgroundSprites", new[] { MiniGameScene.Picture("Sky") },
                "_score", ArcadeScene.ScoreView<DefaultScoreView>(canvas, "Score"), "_defaultConfiguration", config));
            world.SetActive(true);
            game.SetActive(true);
            return scene;
        }

        /// <summary>
        /// The score comes from the manager's private scoring system, not from the text the score
        /// view shows.
        /// </summary>
        public int Score { get { return Host.Get<NormalScoringSystem>(Game, "_scoringSystem").Score; } }

        /// <summary>The player touches the object, as the engine raises the trigger.</summary>
        public void Touch(GameObject obstacle) { Host.Trigger(Player, obstacle.transform); }

        /// <summary>Runs frames, moving the player's body by its velocity as the physics step would, until the condition holds.</summary>
        public bool RunUntil(System.Func<bool> condition, float seconds)
        {
            // No physics step runs, so each frame first moves the body by velocity × deltaTime and
            // then checks the condition against the moved position.
            var body = Player.GetComponent<Rigidbody2D>();
            return Engine.RunUntil(() =>
            {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                return condition();
            }, seconds);
        }
    }

    public class MazeScene
    {
        public MiniGameScene Ui;
        public MazeGameManager Game;
        public Timer Timer;
        public Camera Camera;

        /// <summary>
        /// Every item prefab gets its tag, a sprite named after it and a circle collider. Only
        /// items whose component is a Pickables also get a pickup effect prefab and a sound.
        /// </summary>
        private static GameObject Item<T>(string name, string tag, params object[] fields) where T : Component
        {
            var go = Engine.Prefab(name);
            go.tag = tag;
            Host.Add<SpriteRenderer>(go, "_sprite", MiniGameScene.Picture(name));
            Host.Add<CircleCollider2D>(go);
            var item = Host.Add<T>(go, fields);
            if (item is Pickables) { Host.Set(item, "_onPickupEffect", Engine.Prefab(name + " Effect")); Host.Set(item, "_onPickupSFX", MiniGameScene.Sound(name)); }
            return go;
        }

        /// <summary>
        /// A bounded field with three goals; a space cat, an expand power-up and an asteroid come
        /// every second, two and three seconds of play; stars at one, two and three goals.
        /// </summary>
        public static MazeScene Build(float duration)
        {
            var scene = new MazeScene { Ui = MiniGameScene.Build("maze") };
            var canvas = scene.Ui.Canvas;
            var cameraGo = Host.Root("Main Camera");
            cameraGo.tag = "MainCamera";
            // The camera sits 10 units back on z, the usual distance for looking at a 2D field at
            // z 0.
            cameraGo.transform.position = new Vector3(0, 0, -10);
            scene.Camera = Host.Add<Camera>(cameraGo);
            Host.Add<CameraController>(cameraGo);
            cameraGo.SetActive(true);

            var arrow = Engine.Prefab("Arrow");
            Host.Add<SpriteRenderer>(arrow);
            Host.Add<Animator>(arrow);
            var player = Engine.Prefab("Malik");
            player.tag = "Player";
            Host.Add<Rigidbody2D>(player);
            Host.Add<CircleCollider2D>(player);
            Host.Add<Animator>(player);
            Host.Add<Malik>(player, "_minigameCamera", scene.Camera, "_swipeFX", MiniGameScene.Effect("Swipe"), "_slideDistance", 4f, "_speed", 10f);
            // The tracker's arrow looks for the "Goal" tag, which the star goal prefab below
            // carries.
            Host.Add<Tracker>(player, "_trackerObject", arrow, "_targetTag", "Goal");
            var wall = Engine.Prefab("Wall");
            wall.tag = "Obstacle";
            Host.Add<BoxCollider2D>(wall);
            // Three target items are needed. The cat, expand power-up and asteroid spawn every 1,
            // 2 and 3 seconds, and the cat and power-up effects last 10 and 5 seconds.
            var config = new MazeConfiguration
            {
                TargetItemCount = 3, Player = player, Background = Engine.Prefab("Space"), Tutorial = Engine.Prefab("Maze Tutorial"),
                Walls = new[] { Host.Add<StageWall>(wall) }, Goal = Item<GoalItem>("Star", "Goal"),
                Bonus = new SpawnedItem { Prefab = Item<SpaceCat>("Space Cat", "Untagged", "_duration", 10f), SpawnInterval = 1f },
                Expand = new SpawnedItem { Prefab = Item<PowerUp>("Expand", "Untagged", "_buffDuration", 5f), SpawnInterval = 2f },
                MovingObstacle = new SpawnedItem { Prefab = Item<Asteroid>("Asteroid", "Obstacle"), SpawnInterval = 3f },
            };
            // The power-up's sprite field is set only after the configuration is built, pointing
            // at the Expand prefab's own SpriteRenderer.
            Host.Set(config.Expand.Prefab.GetComponent<PowerUp>(), "_powerUpSprite", config.Expand.Prefab.GetComponent<SpriteRenderer>());

            var field = Host.Root("Field");
            // No quadrant centres are given, so the generator gets an empty array rather than
            // null.
            var generator = Host.Add<LevelGenerator>(field, "_quadrantCenters", new Transform[0]);
            var spawner = Host.Add<SpawnManager>(field, "_levelGenerator", generator);
            field.SetActive(true);

            // GoalEffect is a non-public nested type of MazeGameManager, so the array of three is
            // made by reflection, with its elements left at their default values.
            var effectType = typeof(MazeGameManager).GetNestedType("GoalEffect", System.Reflection.BindingFlags.NonPublic);
            var hud = Host.Child(canvas, "HUD");
            var progress = Host.Child(hud.transform, "Progress");
            Host.Add<Slider>(progress);
            var game = Host.Root("Game Manager");
            scene.Timer = Host.Add<Timer>(game, "_isCountDown", true);
            // Thresholds of 0.33, 0.66 and 1 of the goal count give one, two and three stars for
            // one, two and three goals.
            Host.Add<MazeScoringSystem>(game, "_scoreToStartConverter", MiniGameScene.Stars(0.33f, 0.66f, 1f));
            scene.Game = Host.Add<MazeGameManager>(game, ArcadeScene.With(scene.Ui.BaseFields, "_camera", cameraGo.transform, "_duration", duration, "_timer", scene.Timer,
                "_UITimer", Host.Text(hud.transform, "Timer"), "_UIProgress", Host.Text(hud.transform, "Progress Text"), "_progressBar", Host.Add<MazeProgressBar>(progress),
                "_defaultConfiguration", config, "_onGoalPickup", Host.Add<Image>(Host.Child(hud.transform, "Goal Pickup")),
                "_onGoalParticleEffect", Host.Child(hud.transform, "Goal Effect").AddComponent<ParticleSystem>(),
                "_onGoalPickupEffects", System.Array.CreateInstance(effectType, 3), "_tutorialHolder", Host.Child(canvas, "Tutorial Holder"),
                "_levelGenerator", generator, "_spawnManager", spawner,
                "_firstBuffSlotActive", Host.Add<Image>(Host.Child(hud.transform, "Size Buff")), "_firstBuffSlotInactive", Host.Add<Image>(Host.Child(hud.transform, "Size Buff Off")),
                "_secondBuffSlotActive", Host.Add<Image>(Host.Child(hud.transform, "Speed Buff")), "_secondBuffSlotInactive", Host.Add<Image>(Host.Child(hud.transform, "Speed Buff Off"))));
            game.SetActive(true);
            return scene;
        }

        /// <summary>
        /// The player is looked up on each call rather than kept from Build.
        /// </summary>
        public Malik Player { get { return Object.FindObjectOfType<Malik>(); } }

        /// <summary>The player presses and holds at the given screen point for a few frames, then lets go.</summary>
        public Vector2 Press(Vector2 screenPoint)
        {
            // The velocity is read after 0.1 seconds of holding and before the release, so it is
            // the push the press gave, not any change after letting go.
            Input.mousePosition = screenPoint;
            Input.Press(KeyCode.Mouse0);
            Engine.Run(0.1f);
            var velocity = Player.GetComponent<Rigidbody2D>().velocity;
            Input.Release(KeyCode.Mouse0);
            Engine.Frame();
            return velocity;
        }

        /// <summary>The player touches the item, as the engine raises the item's trigger.</summary>
        public void Collect(Component item) { Host.Trigger(item, Player); }
    }

    public class CraneScene
    {
        public MiniGameScene Ui;
        public CraneGameManager Game;
        public CraneGameTimer Timer;
        public PendulumController Pendulum;
        public ClawController Claw;
        public GameObject Base;
        public Vector3 ClawStart;

        /// <summary>
        /// Each pickup gets the shared base fields, then its own fields appended by With, so a
        /// later duplicate name can override a base one. Each pickup also gets its own timer-text
        /// effect prefab.
        /// </summary>
        private static GameObject Pickup(string name, string tag, params object[] fields)
        {
            var go = Engine.Prefab(name);
            go.tag = tag;
            Host.Add<SpriteRenderer>(go);
            Host.Add<CircleCollider2D>(go);
            Host.Add<Animator>(go);
            var timerEffect = Engine.Prefab("Timer Text");
            Host.Add<TextMesh>(timerEffect);
            Host.Add<ModifierText>(timerEffect);
            Host.Add<PickupController>(go, ArcadeScene.With(new object[] { "_objectSprite", new[] { MiniGameScene.Picture(name) }, "_additionalSFX", new AudioDetail[0],
                "_starParticle", Engine.Prefab("Stars"), "_onCaughtEffect", Engine.Prefab("Caught"), "_timerEffect", timerEffect, "_maxSecondsInField", 60f, "_fadeDuration", 1f }, fields));
            return go;
        }

        /// <summary>
        /// The swinging crane over a field of apples (10), pears (20), a claw and a pendulum
        /// power-up and rocks (-5 s); every kind spawns each second; 30 seconds; stars at 90, 180
        /// and 270 points.
        /// </summary>
        public static CraneScene Build()
        {
            var scene = new CraneScene { Ui = MiniGameScene.Build("crane") };
            var canvas = scene.Ui.Canvas;
            // There are six spawn intervals, one for each of the six pickable kinds. The spawner's
            // item array below also has six slots.
            var config = new CraneConfiguration
            {
                Background = MiniGameScene.Picture("Sea"), SFX = new PickupSFX(), Duration = 30f, PendulumSpeed = 1f,
                SpawnInterval = new[] { 1f, 1f, 1f, 1f, 1f, 1f },
                PickableObjects = new[]
                {
                    Pickup("Apple", "Score Object", "_score", 10), Pickup("Pear", "Score Object", "_score", 20, "_isAged", true),
                    Pickup("Claw Up", "Power Up", "_isAged", true, "_powerUpType", PowerupType.ClawUp),
                    Pickup("Pendulum Up", "Power Up", "_isAged", true, "_powerUpType", PowerupType.PendulumUp),
                    Pickup("Rock", "Obstacle", "_isAged", true, "_isAnimated", true, "_timeChanged", -5f),
                    Pickup("Shell", "Obstacle", "_isAged", true, "_isAnimated", true, "_timeChanged", -5f),
                },
            };

            var crane = Host.Root("Crane");
            scene.Base = Host.Child(crane.transform, "Base");
            // The base is tagged "Player" and has a box collider, and BringBack raises its
            // contacts with the returning claw and item.
            scene.Base.tag = "Player";
            Host.Add<BoxCollider2D>(scene.Base);
            var pendulumGo = Host.Child(crane.transform, "Pendulum");
            Host.Add<CircleCollider2D>(pendulumGo);
            scene.Pendulum = Host.Add<PendulumController>(pendulumGo);
            var claw = Host.Child(pendulumGo.transform, "Claw");
            claw.tag = "Claw";
            // The claw starts 1 unit below the pendulum and the target 14 units below, so the claw
            // is fired along that line.
            claw.transform.localPosition = new Vector3(0, -1, 0);
            Host.Add<CircleCollider2D>(claw);
            Host.Add<Animator>(claw);
            var target = Host.Child(pendulumGo.transform, "Target");
            target.transform.localPosition = new Vector3(0, -14, 0);
            scene.Claw = Host.Add<ClawController>(claw, "_target", target.transform, "_ropeLine", Host.Add<LineRenderer>(Host.Child(crane.transform, "Rope")),
                "_helperLine", Host.Add<LineRenderer>(Host.Child(crane.transform, "Helper")), "_clawTap", MiniGameScene.Sound("tap"));
            crane.SetActive(true);

            var area = Host.Root("SpawnArea");
            var checker = Engine.Prefab("Path Checker");
            Host.Add<BoxCollider2D>(checker);
            // At most 5 items are spawned at a time, inside the box between the two corner points,
            // which are moved to (-12,-16) and (12,-5) before the area is activated.
            Host.Add<ObjectSpawner>(area, "_spawnedItem", new PickupController[6], "_maxASpawnAmount", 5,
                "_bottomLeftPoint", Host.Child(area.transform, "Bottom Left").transform, "_topRightPoint", Host.Child(area.transform, "Top Right").transform,
                "_collisionChecker", Host.Add<PositionChecker>(checker));
            area.transform.Find("Bottom Left").position = new Vector3(-12, -16, 0);
            area.transform.Find("Top Right").position = new Vector3(12, -5, 0);
            area.SetActive(true);

            var game = Host.Root("Game Manager");
            scene.Timer = Host.Add<CraneGameTimer>(Host.Child(canvas, "Timer"));
            Host.Add<CraneRotator>(Host.Child(canvas, "Sun"));
            // A maximum of 300 with fractions 0.3, 0.6 and 0.9 gives the 90, 180 and 270 point
            // thresholds.
            Host.Add<NormalScoringSystem>(game, "_maxScore", 300, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 0.9f));
            scene.Game = Host.Add<CraneGameManager>(game, ArcadeScene.With(scene.Ui.BaseFields, "_fieldBackground", Host.Add<Image>(Host.Child(canvas, "Field")),
                "_timer", scene.Timer, "_score", ArcadeScene.ScoreView<DefaultScoreView>(canvas, "Score"), "_starTracker", scene.Ui.StarTracker(),
                "_UITimer", Host.Text(canvas, "Time"), "_defaultConfiguration", config, "_clawHolder", crane,
                "_objectA", Host.Add<Image>(Host.Child(canvas, "A")), "_objectB", Host.Add<Image>(Host.Child(canvas, "B")),
                "_objectPenaltyA", Host.Add<Image>(Host.Child(canvas, "Penalty A")), "_objectPenaltyB", Host.Add<Image>(Host.Child(canvas, "Penalty B")),
                "_injuryTime", MiniGameScene.Sound("tick")));
            game.SetActive(true);
            scene.ClawStart = claw.transform.position;
            return scene;
        }

        /// <summary>Both objects get OnTriggerEnter2D with the other's collider, as the engine raises a contact.</summary>
        public static void Contact(Component a, Component b)
        {
            // The contact is raised both ways, as each side handles its own OnTriggerEnter2D.
            Host.Trigger(a, b);
            Host.Trigger(b, a);
        }

        /// <summary>
        /// The player taps once the swing points the claw at the item (the item is put on the
        /// claw's line); the claw leaves the pendulum and reaches the item; true when it touched it.
        /// </summary>
        public bool FireAt(PickupController item)
        {
            // Half a second of swing runs before the tap, a touch lasts exactly one frame, and the
            // pendulum's trigger exit is raised by hand as the claw leaves.
            Engine.Run(0.5f);
            Input.SetTouches(new Touch { phase = TouchPhase.Began });
            Engine.Frame();
            Input.SetTouches();
            Host.Trigger(Pendulum, Claw, "OnTriggerExit2D");
            var from = Claw.transform.position;
            // The item is placed 4 units from the claw toward the target. With the claw at (0,-1)
            // and the target at (0,-14) it goes to (0,-5).
            item.transform.position = from + (Host.Get<Transform>(Claw, "_target").position - from).normalized * 4f;
            // The claw has 1 second to come within 0.7 units, or FireAt returns false with no
            // contact raised.
            if (!Engine.RunUntil(() => Vector3.Distance(Claw.transform.position, item.transform.position) < 0.7f, 1f)) return false;
            Contact(Claw, item);
            return true;
        }

        /// <summary>The claw comes back into the crane: it, and what it holds, touch the base and the pendulum.</summary>
        public bool BringBack()
        {
            // The claw's own private start position is the mark, and it has 3 seconds to come
            // within 0.4 units of it.
            var start = Host.Get<Vector3>(Claw, "_initialPosition");
            if (!Engine.RunUntil(() => Vector3.Distance(Claw.transform.position, start) < 0.4f, 3f)) return false;
            var held = Claw.GetComponentInChildren<PickupController>();
            // A held item is a child of the claw, and it touches the base and the pendulum before
            // the claw itself does. One frame then lets the game act on the contacts.
            if (held != null) { Contact(held, Base.transform); Contact(Pendulum, held); }
            Contact(Claw, Base.transform);
            Contact(Pendulum, Claw);
            Engine.Frame();
            return true;
        }

        public PickupController Spawned(string name)
        {
            // The method waits up to 3 seconds for a spawned copy named with the "(Clone)" suffix,
            // then returns the PickupController of the first one found.
            Engine.RunUntil(() => GameObject.Find(name + "(Clone)") != null, 3f);
            return GameObject.Find(name + "(Clone)").GetComponent<PickupController>();
        }
    }
}
