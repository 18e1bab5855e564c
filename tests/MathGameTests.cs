/*
 * Builds the math bubble game from test-made objects and plays it by tapping bubbles through the
 * camera. Build fills a LevelConfiguration by reflection, makes a bubble prefab, a camera, world
 * points and a game manager wired with the shared MiniGameScene fields, then starts it. The fields
 * _camera, _timer and _waveText keep the parts the tests read. Wave waits for a wave to start and
 * returns its bubbles ordered by value, and Tap clicks one.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.MathGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using MathGame = GARRETRA.MiniGame.MathGame.GameManager;

namespace Tests
{
    public class MathGameTests : GameTest
    {
        private Camera _camera;
        private Timer _timer;
        private Text _waveText;

        /// <summary>Two waves (three bubbles, then two) of sums and plain numbers up to 9.</summary>
        private void Build(float duration)
        {
            // MiniGameScene.Build also sets the played count to 3, so the game starts without its
            // tutorial.
            var scene = MiniGameScene.Build("math-game");
            var level = new LevelConfiguration();
            // Host.Set writes the level's fields by name.
            Host.Set(level, "duration", duration);
            Host.Set(level, "minimumNumber", 1);
            Host.Set(level, "maximumNumber", 9);
            Host.Set(level, "waves", new[] { 3, 2 });
            Host.Set(level, "usePenjumlahan", true);

            var bubble = Engine.Prefab("Bubble");
            bubble.AddComponent<SpriteRenderer>();
            bubble.AddComponent<CircleCollider2D>();
            var item = Host.Add<MathItem>(bubble, "_text", Host.Text(bubble.transform, "Text"), "_maxH", 1f, "_maxS", 1f, "_maxV", 1f);

            var cameraGo = Host.Root("Main Camera");
            _camera = Host.Add<Camera>(cameraGo);
            cameraGo.SetActive(true);
            var world = Host.Root("World");
            // Each named point is placed under World; the corners (-8,-4) and (8,4) and the player
            // spot are passed to the manager below.
            Transform Point(string name, float x, float y) { var t = Host.Child(world.transform, name).transform; t.position = new Vector3(x, y); return t; }
            var player = Host.Add<Animator>(Host.Child(world.transform, "Player"));
            var bubbles = Host.Child(world.transform, "Bubbles").AddComponent<ParticleSystem>();

            var go = Host.Root("Game Manager");
            _timer = Host.Add<Timer>(go);
            Host.Add<MathGameScoringSystem>(go, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 1f));
            _waveText = Host.Text(scene.Canvas, "Wave");
            // The shared base fields come first, then this game's own name, value pairs.
            Host.Add<MathGame>(go, scene.BaseFields.Concat(new object[] {
                "_minigameCamera", _camera, "_rightSFX", MiniGameScene.Sound("right"), "_rightFinishWaveSFX", MiniGameScene.Sound("wave"),
                "_wrongSFX", MiniGameScene.Sound("wrong"), "_injuryTimeSFX", MiniGameScene.Sound("injury"), "_defaultConfiguration", level,
                "_mathItemPrefab", item, "_timerText", Host.Text(scene.Canvas, "Timer"), "_waveText", _waveText,
                "_nextStageContainer", Host.Child(scene.Canvas, "Next Stage"), "_bottomLeftPoint", Point("Bottom Left", -8f, -4f),
                "_topRightPoint", Point("Top Right", 8f, 4f), "_playerPosition", Point("Player Spot", -9f, -4.5f), "_starTracker", scene.StarTracker(),
                "_playerAnim", player, "_bubbles", bubbles, "_onItemClickedFX", Engine.Prefab("Pop FX") }).ToArray());
            // World is woken before the manager, then the first frame and countdown run.
            scene.Play(world, go);
        }

        /// <summary>Waits for the wave's bubbles to be blown and the clock to run; returns them from smallest to largest.</summary>
        private MathItem[] Wave()
        {
            // Waits up to 10 seconds for the wave's clock to start, then half a second more for
            // the bubbles.
            Assert.True(Engine.RunUntil(() => _timer.IsActive, 10f));
            Engine.Run(0.5f);
            // Sorted by Value, so index 0 is the bubble to tap first.
            return Object.FindObjectsOfType<MathItem>().OrderBy(i => i.Value).ToArray();
        }

        private void Tap(MathItem bubble)
        {
            Host.Click(_camera, bubble.transform.position);
        }

        [Fact]
        public void BubblesTappedSmallestFirstWaveByWaveScoreAgainstNinetyPercentAndAWrongTapCostsTwoSeconds()
        {
            Build(60f);
            var wave = Wave();
            Assert.Equal(3, wave.Length);
            Assert.Equal("1 / 2", _waveText.text);

            float left = _timer.GetCurrentTimer();
            // The largest bubble first is a wrong tap; the range allows for frame time around the
            // two-second cost.
            Tap(wave[2]);
            Assert.InRange(_timer.GetCurrentTimer(), left - 2.2f, left - 1.9f);
            // Then all three in order, smallest first, finish the first wave.
            foreach (var bubble in wave) Tap(bubble);

            wave = Wave();
            Assert.Equal(2, wave.Length);
            Assert.Equal("2 / 2", _waveText.text);
            foreach (var bubble in wave) Tap(bubble);

            // Three stars and 9334 after one wrong tap and five right ones over both waves.
            MiniGameScene.AssertResult(3, "9334", 5f);
        }

        [Fact]
        public void TheResultShowsWhenTimeIsUp()
        {
            Build(3f);
            Tap(Wave()[0]);

            // A three-second game with one tap ends with no star and 2000.
            MiniGameScene.AssertResult(0, "2000", 5f);
        }
    }
}
