/*
 * Plays the watering mini-game: a sprayer follows the pointer and sprays a plant that grows
 * through three stages, pebbles set the plant back, and a fully grown plant that is watered again
 * finishes the level. Build tags three plots and two pebble spawns, fills a LevelConfiguration
 * with one plant and one pebble, and wires the manager and the sprayer. Since particles do not
 * collide here, Water raises OnParticleCollision on the water by hand while it plays. Stage reads
 * the sprite name, which is how the test tells the stages apart.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.SiramBarang;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SiramBarangGame = GARRETRA.MiniGame.SiramBarang.GameManager;

namespace Tests
{
    public class SiramBarangTests : GameTest
    {
        private Camera _camera;
        private GameObject _sprayer;
        private ParticleSystem _water;
        private GameObject _pebble;

        /// <summary>A plant of three stages, each grown by one second of water.</summary>
        private static Barang Plant()
        {
            // Each stage takes one second of water; the plant also has a fade of 0.5 s, a dry
            // duration of 2 s and a dry limit of 1.
            var plant = Engine.Prefab("Bunga");
            var renderer = plant.AddComponent<SpriteRenderer>();
            var bar = Host.Child(plant.transform, "Bar");
            // The sprite array is in growth order (seed, bud, flower), and _timeToEvolve gives one
            // time per stage.
            return Host.Add<Barang>(plant, "_itemSprites", new[] { "seed", "bud", "flower" }.Select(MiniGameScene.Picture).ToArray(),
                "_renderer", renderer, "_timeToEvolve", new[] { 1f, 1f, 1f }, "_evolveBar", Host.Add<Slider>(bar),
                "_evolveBarFill", Host.Add<Image>(Host.Child(bar.transform, "Fill")), "_evolveBarBorder", Host.Add<Image>(Host.Child(bar.transform, "Border")),
                "_fadeDuration", 0.5f, "_dryDuration", 2f, "_dryLimit", 1f);
        }

        /// <summary>The scene: three plots, the sprayer between x -4 and 4; one grown plant (10 points) reaches the target.</summary>
        private MiniGameScene Build()
        {
            var scene = MiniGameScene.Build("siram-barang");
            // Three "Respawn" children serve as plots, and two "Drop Zone" children as pebble
            // spawns.
            for (int i = 0; i < 3; i++) Host.Child(scene.Canvas, "Plot").tag = "Respawn";
            for (int i = 0; i < 2; i++) Host.Child(scene.Canvas, "Pebble Spawn").tag = "Drop Zone";
            _pebble = Engine.Prefab("Kerikil");
            _pebble.tag = "Obstacle";
            _pebble.AddComponent<BoxCollider2D>();
            var level = new LevelConfiguration();
            Host.Set(level, "backgroundPrefab", Engine.Prefab("Background"));
            Host.Set(level, "itemPrefabs", new[] { Plant() });
            Host.Set(level, "obstaclePrefabs", new[] { _pebble });

            var go = Host.Root("Game Manager");
            Host.Add<Timer>(go, "_isCountDown", true);
            Host.Add<NormalScoringSystem>(go, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 1f));
            Host.Add<SiramBarangGame>(go, scene.BaseFields.Concat(new object[] {
                "_defaultConfiguration", level, "_waterCount", 1, "_scorePerCount", 10f, "_duration", 20f,
                "_timeUpSFX", MiniGameScene.Sound("time up"), "_UITimer", Host.Text(scene.Canvas, "Timer"), "_gameWorldCanvas", scene.Canvas,
                "_starTracker", scene.StarTracker(), "_tutorialHolder", Host.Add<Image>(Host.Child(scene.Canvas, "Tutorial Picture")) }).ToArray());
            go.SetActive(true);

            _camera = Host.Add<Camera>(Host.Root("Camera"));
            _sprayer = Host.Root("Sprayer");
            _sprayer.AddComponent<Rigidbody2D>();
            var waterGo = Host.Child(_sprayer.transform, "Water");
            _water = waterGo.AddComponent<ParticleSystem>();
            waterGo.AddComponent<WaterController>();
            var lowerLeft = Host.Root("Lower Left").transform;
            // The sprayer's movement is bounded between these two corners, from (-4, -3) to (4,
            // 3).
            lowerLeft.position = new Vector3(-4, -3, 0);
            var upperRight = Host.Root("Upper Right").transform;
            upperRight.position = new Vector3(4, 3, 0);
            Host.Add<PlayerController>(_sprayer, "_minigameCamera", _camera, "_waterFX", _water, "_lowerLeft", lowerLeft, "_upperRight", upperRight);
            _sprayer.SetActive(true);
            return scene;
        }

        /// <summary>Holds the pointer over the plant; while the water plays its particles hit the plant.</summary>
        private void Water(Barang plant, float seconds)
        {
            // The pointer is placed over the plant before the press, so the sprayer moves there
            // while the button is held.
            Input.mousePosition = _camera.WorldToScreenPoint(plant.transform.position);
            Input.Press(KeyCode.Mouse0);
            // Steps 1/30 s a frame; 1.2 s gives about 36 frames, enough for one second of water
            // plus the time for the sprayer to start.
            for (float t = 0; t < seconds; t += 1f / 30f)
            {
                Engine.Frame();
                // The plant check uses Unity's null test, so the loop stops sending once the plant
                // has been destroyed.
                if (_water.isPlaying && plant) _water.SendMessage("OnParticleCollision", plant.gameObject);
            }
            // Releasing on its own frame lets the water stop before the next assertion.
            Input.Release(KeyCode.Mouse0);
            Engine.Frame();
        }

        private static string Stage(Barang plant) { return plant.GetComponent<SpriteRenderer>().sprite.name; }

        [Fact]
        public void WateringGrowsAPlantPebblesSetItBackAGrownPlantScoresAndTheTimerEndsIt()
        {
            Build().Play();
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Barang>() != null, 6f));
            var plant = Object.FindObjectOfType<Barang>();

            Water(plant, 1.2f);
            // The sprayer ends at the plant's x, to three decimal places.
            Assert.Equal(plant.transform.position.x, _sprayer.transform.position.x, 3);
            Assert.False(_water.isPlaying);
            Assert.Equal("bud", Stage(plant));

            // The pebble touching the plant sends it back one stage, from bud to seed.
            Host.Trigger(plant, Object.Instantiate(_pebble).transform);
            Engine.Frame();
            Assert.Equal("seed", Stage(plant));

            // 2.5 s covers the two seconds needed to go from seed to flower.
            Water(plant, 2.5f);
            Assert.Equal("flower", Stage(plant));
            Water(plant, 1f);
            // Watering the flower again completes the level.
            Assert.True(SiramBarangGame.Instance.GameCompleted);

            // The 20-second game ends with a three-star result worth 10 points.
            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 20f));
            Assert.Equal("Star Score Result 3 Star", MiniGameScene.Result.name);
            Assert.Equal("10", MiniGameScene.ResultScore);
        }
    }
}
