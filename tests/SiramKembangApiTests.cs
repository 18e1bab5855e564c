/*
 * Plays the firework mini-game: three fireworks light up over time and the sprayer must put each
 * one out before it bursts. Build places the fireworks at x -2, 0 and 2, then wires the manager
 * with a life display, a win or lose pop-up and the sprayer. SprayNextLit waits for any firework
 * to be lit, then sends one particle hit while the water plays. The two tests cover putting out
 * three fireworks to win and letting bursts use up the lives until the game is lost.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.SiramKembangApi;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SiramKembangApiGame = GARRETRA.MiniGame.SiramKembangApi.GameManager;

namespace Tests
{
    public class SiramKembangApiTests : GameTest
    {
        private KembangApi[] _fireworks;
        private Camera _camera;
        private ParticleSystem _water;
        private Image _lives;
        private Image _popUp;

        /// <summary>The scene: three fireworks that burst 3 to 4 seconds after they are lit; three put out (10 each) win.</summary>
        private MiniGameScene Build()
        {
            var scene = MiniGameScene.Build("siram-kembang-api");
            // Each firework has a collider, a fuse particle system, a burst particle system and a
            // _litDelay of 4.
            _fireworks = new[] { -2f, 0f, 2f }.Select(x =>
            {
                var go = Host.Root("Kembang Api");
                go.transform.position = new Vector3(x, 0, 0);
                go.AddComponent<BoxCollider2D>();
                var firework = Host.Add<KembangApi>(go, "_apiParticle", Host.Child(go.transform, "Fuse").AddComponent<ParticleSystem>(),
                    "_kembangApiParticles", Host.Child(go.transform, "Burst").AddComponent<ParticleSystem>(), "_litDelay", 4f);
                // A firework is activated as soon as it is built, while the manager is not yet
                // active.
                go.SetActive(true);
                return firework;
            }).ToArray();
            _lives = Host.Add<Image>(Host.Child(scene.Canvas, "Lives"));
            _popUp = Host.Add<Image>(Host.Child(scene.Canvas, "Pop Up"));

            var go = Host.Root("Game Manager");
            Host.Add<Timer>(go, "_isCountDown", true);
            Host.Add<NormalScoringSystem>(go, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 1f));
            Host.Add<SiramKembangApiGame>(go, scene.BaseFields.Concat(new object[] {
                "_timesUpSFX", MiniGameScene.Sound("time up"), "_kembangApis", _fireworks,
                "_lifeSprite", Host.Add<LifeSprite>(_lives.gameObject, "_lifeSprites", new[] { "1 life", "2 lives", "3 lives" }.Select(MiniGameScene.Picture).ToArray()),
                "_timerHolder", MiniGameScene.Animated<Image>(scene.Canvas, "Timer Holder"), "_UITimer", Host.Text(scene.Canvas, "Timer"),
                "_duration", 60f, "_extinguishCount", 3, "_scorePerExtinguish", 10f, "_delay", 1f,
                "_popUpHolder", MiniGameScene.Animated<Image>(scene.Canvas, "Pop Up Holder"), "_popUpImage", _popUp,
                "_winSprite", MiniGameScene.Picture("win"), "_lostSprite", MiniGameScene.Picture("lost") }).ToArray());
            go.SetActive(true);

            _camera = Host.Add<Camera>(Host.Root("Camera"));
            var sprayer = Host.Root("Sprayer");
            sprayer.AddComponent<Rigidbody2D>();
            sprayer.AddComponent<BoxCollider2D>();
            var waterGo = Host.Child(sprayer.transform, "Water");
            _water = waterGo.AddComponent<ParticleSystem>();
            waterGo.AddComponent<WaterController>();
            Host.Add<PlayerController>(sprayer, "_minigameCamera", _camera, "_swipeFX", MiniGameScene.Effect("Swipe"), "_waterFX", _water,
                "_lowerLeft", Host.Root("Lower Left").transform, "_upperRight", Host.Root("Upper Right").transform);
            sprayer.SetActive(true);
            return scene;
        }

        /// <summary>Waits for a firework to be lit, then sprays it: the water's particles hit it.</summary>
        private void SprayNextLit()
        {
            // Waits up to 6 seconds for any firework to light, then takes the first lit one in
            // array order.
            Assert.True(Engine.RunUntil(() => _fireworks.Any(f => f.IsLit), 6f));
            var lit = _fireworks.First(f => f.IsLit);
            Input.mousePosition = _camera.WorldToScreenPoint(lit.transform.position);
            Input.Press(KeyCode.Mouse0);
            // One pressed frame starts the water; the hit is sent only if the water is playing.
            Engine.Frame();
            if (_water.isPlaying) _water.SendMessage("OnParticleCollision", lit.gameObject);
            Input.Release(KeyCode.Mouse0);
            Engine.Frame();
            // A single hit while playing is enough to put the firework out.
            Assert.False(lit.IsLit);
        }

        [Fact]
        public void PuttingOutEnoughLitFireworksWins()
        {
            Build().Play();
            for (int i = 0; i < 3; i++) SprayNextLit();

            // After the third hit, the win pop-up and result should follow within 3 seconds.
            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 3f));
            Assert.Equal("win", _popUp.sprite.name);
            Assert.Equal("Star Score Result 3 Star", MiniGameScene.Result.name);
            Assert.Equal("30", MiniGameScene.ResultScore);
        }

        [Fact]
        public void ThreeBurstsLose()
        {
            Build().Play();
            // One firework is put out for 10 points, and the test then waits for the others to
            // burst.
            SprayNextLit();
            // After the first burst the life sprite shows two lives; the result should follow once
            // enough bursts use up the rest.
            Assert.True(Engine.RunUntil(() => _lives.sprite.name == "2 lives", 20f));
            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 30f));
            Assert.Equal("lost", _popUp.sprite.name);
            Assert.Equal("Star Score Result 1 Star", MiniGameScene.Result.name);
            // A loss keeps the points earned: 10 points gives the one-star result.
            Assert.Equal("10", MiniGameScene.ResultScore);
        }
    }
}
