/*
 * Tests a mini-game where hammers and food fly toward a character. Build makes hammer and food
 * prefabs with Flying, a tagged character with three life sprites, twelve spawn points and the
 * scoring values. Next waits for a spawned object by name prefix. Tap clicks its world position
 * through the test camera, and Reach fires the trigger between it and the character. The single
 * fact walks through tapping hammers, feeding and tapping food, and letting hammers hit until the
 * game ends. Score text, slider value and the character's sprite name are the observed state.
 */
using System;
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.WhackAHammer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using WhackAHammerGame = GARRETRA.MiniGame.WhackAHammer.GameManager;

namespace Tests
{
    public class WhackAHammerTests : GameTest
    {
        private Camera _camera;
        private Text _score;

        /// <summary>A hammer of type A to E (B takes two taps) or, without a type, the food.</summary>
        private static GameObject Flying(string name, int hammerType = -1)
        {
            var go = Engine.Prefab(name);
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<BoxCollider2D>();
            // _isHammer is true only when a hammer type was given, so "Food" (type -1) is the one
            // pickable that is not a hammer.
            var pickable = Host.Add<Pickables>(go, "_isHammer", hammerType >= 0, "_renderer", go.AddComponent<SpriteRenderer>(),
                "_slider", Host.Add<Slider>(Host.Child(go.transform, "Life")), "_hammerSprites", new Sprite[0]);
            // The enum type of _hammerType is read from the field itself so an int can be
            // converted with Enum.ToObject. Food's -1 is clamped to 0 by Math.Max.
            var typeField = typeof(Pickables).GetField("_hammerType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Host.Set(pickable, "_hammerType", Enum.ToObject(typeField.FieldType, Math.Max(0, hammerType)));
            return go;
        }

        /// <summary>
        /// The scene: hammers A (10 points) every 3 s and B (20) every 4 s, food (5, tapped -5) every
        /// 3.5 s, from twelve spawn points; the character has three lives.
        /// </summary>
        private MiniGameScene Build()
        {
            var scene = MiniGameScene.Build("whack-a-hammer");
            var character = Engine.Prefab("Character");
            // Reach and Character both find the character through this tag.
            character.tag = "Player";
            character.AddComponent<BoxCollider2D>();
            character.AddComponent<Timer>();
            // The sprites are ordered dying, hurt, healthy. The fact sees "healthy" before any hit
            // and "hurt" after the first.
            Host.Add<Player>(character, "_playerLifeSprites", new[] { "dying", "hurt", "healthy" }.Select(MiniGameScene.Picture).ToArray(),
                "_renderer", character.AddComponent<SpriteRenderer>());
            var level = new LevelConfiguration();
            Host.Set(level, "duration", 30f);
            Host.Set(level, "playerPrefab", character);
            Host.Set(level, "foodPrefab", new[] { Flying("Food") });
            // Five hammer prefabs named Hammer A to Hammer E, with type index 0 to 4 matching
            // their letter.
            Host.Set(level, "hammerPrefab", Enumerable.Range(0, 5).Select(i => Flying("Hammer " + (char)('A' + i), i)).ToArray());

            var scoreGo = Host.Child(scene.Canvas, "Score");
            _score = Host.Text(scoreGo.transform, "Score Text");
            Host.Add<ScoreView>(scoreGo, "_scoreText", _score, "_fillEmptyDigitWithZero", false);
            _camera = Host.Add<Camera>(Host.Root("Camera"));
            var spawnPoints = Enumerable.Range(0, 12).Select(i => Host.Root("Spawn " + i).transform).ToArray();
            // Spawn points sit at y = 3, with x = i * 1.5 - 8, which runs from -8 for point 0 to
            // 8.5 for point 11.
            for (int i = 0; i < spawnPoints.Length; i++) spawnPoints[i].position = new Vector3(i * 1.5f - 8f, 3f, 0);

            var go = Host.Root("Game Manager");
            Host.Add<Timer>(go, "_isCountDown", true);
            // Points per hammer type: A gives 10 and B gives 20. Food gives 5 and costs 5 when
            // tapped, so the score goes 30 → 35 → 30 in the fact.
            Host.Add<WhackAHammerScoringSystem>(go, "hammerScore", new[] { 10, 20, 30, 40, 50 }, "foodSwatPenalty", 5, "foodScore", 5,
                "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 1f));
            Host.Add<WhackAHammerGame>(go, scene.BaseFields.Concat(new object[] {
                "_defaultConfiguration", level, "_minigameCamera", _camera, "_spawnPoints", spawnPoints,
                "_playerPosition", Host.Root("Player Position").transform, "_hammerSpawnTimer", new[] { 3f, 4f, 100f, 100f, 100f },
                "_foodSpawnTimer", 3.5f, "_gameWorldCanvas", scene.Canvas, "_scoreView", Host.Add<DefaultScoreView>(scoreGo),
                "_UITimer", Host.Text(scene.Canvas, "Timer"), "_backgroundHolder", Host.Add<Image>(Host.Child(scene.Canvas, "Background")),
                "_tutorialHolder", Host.Add<Image>(Host.Child(scene.Canvas, "Tutorial Picture")), "_VFXHolder", Host.Child(scene.Canvas, "VFX") }).ToArray());
            // Activates the manager only. The caller starts the scene with Play on the returned
            // scene.
            go.SetActive(true);
            return scene;
        }

        private static Pickables Next(string name)
        {
            // Spawned copies carry the prefab name as a prefix, so "Hammer" matches any type.
            // After the wait, one extra frame passes before the object is returned.
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Pickables>().Any(p => p.name.StartsWith(name)), 5f));
            Engine.Frame();
            return Object.FindObjectsOfType<Pickables>().First(p => p.name.StartsWith(name));
        }

        private void Tap(Pickables pickable)
        {
            // Clicks the screen point under the pickable's current world position, as seen by the
            // test camera.
            Host.Click(_camera, pickable.transform.position);
        }

        /// <summary>It flies into the character: the engine raises the trigger on both.</summary>
        private static void Reach(Pickables pickable)
        {
            var character = GameObject.FindGameObjectWithTag("Player");
            // Raises the trigger between the pickable and the character, then lets a frame pass so
            // both sides react.
            Host.Trigger(pickable, character.transform);
            Engine.Frame();
        }

        /// <summary>
        /// The name of the character's current sprite, which tracks its remaining lives.
        /// </summary>
        private static string Character { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<SpriteRenderer>().sprite.name; } }

        [Fact]
        public void TappedHammersScoreFoodFeedsTheCharacterAndHammersThatHitTakeItsLives()
        {
            Build().Play();
            var hammer = Next("Hammer A");
            Assert.True(hammer.GetComponent<Rigidbody2D>().velocity.magnitude > 0);
            Tap(hammer);
            // Unity's bool conversion is false for a destroyed object, so this checks the hammer
            // was removed by the single tap.
            Assert.False(hammer);
            Assert.Equal("10", _score.text);

            hammer = Next("Hammer B");
            Tap(hammer);
            Engine.Run(0.5f);
            Assert.True(hammer);
            // A type B hammer survives one tap with its life slider at half, and the second tap
            // removes it: 10 + 20 = "30".
            Assert.Equal(0.5f, hammer.GetComponentInChildren<Slider>().value, 3);
            Tap(hammer);
            Assert.False(hammer);
            Assert.Equal("30", _score.text);

            Reach(Next("Food"));
            Assert.Equal("35", _score.text);
            Tap(Next("Food"));
            Assert.Equal("30", _score.text);

            Engine.Run(1.5f);
            Assert.Equal("healthy", Character);
            // Three hammers reaching the character end the game, and the result keeps the score of
            // 30 from before the hits.
            Reach(Next("Hammer"));
            Engine.Run(0.1f);
            Assert.Equal("hurt", Character);
            Reach(Next("Hammer"));
            Reach(Next("Hammer"));
            Assert.NotNull(MiniGameScene.Result);
            Assert.Equal("30", MiniGameScene.ResultScore);
        }
    }
}
