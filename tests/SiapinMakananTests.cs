/*
 * Plays the food-catching mini-game: one food falls each second for ten seconds into a catcher the
 * player moves with the arrow keys. Build fills a LevelConfiguration with four food kinds, each
 * with its own tag, and wires the manager, scoring, timer and catcher. Catch stands in for physics
 * by spawning a food above the catcher and raising the trigger between them. The test checks
 * movement speed, the four-slot stack, the combo bonus, star and bad foods, and the score at
 * time-up.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.SiapinMakanan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SiapinMakananGame = GARRETRA.MiniGame.SiapinMakanan.GameManager;

namespace Tests
{
    public class SiapinMakananTests : GameTest
    {
        /// <summary>
        /// The catcher GameObject, the level and the score text are set by Build and are read by
        /// Catch and the test.
        /// </summary>
        private GameObject _catcher;
        private LevelConfiguration _level;
        private Text _score;

        /// <summary>
        /// Every food prefab has a body, a collider and a Food component; only the tag sets which
        /// kind it is.
        /// </summary>
        private static GameObject FoodPrefab(string name, string tag)
        {
            var food = Engine.Prefab(name);
            food.tag = tag;
            food.AddComponent<Rigidbody2D>();
            food.AddComponent<BoxCollider2D>();
            food.AddComponent<Food>();
            return food;
        }

        /// <summary>The scene: a food falls every second for ten seconds; normal 10, star 20, bad -5, a full stack of four 50.</summary>
        private MiniGameScene Build()
        {
            var scene = MiniGameScene.Build("siapin-makanan");
            _level = new LevelConfiguration();
            // A 10-second level, so the result should come within the 11 seconds the test waits.
            Host.Set(_level, "duration", 10f);
            Host.Set(_level, "normalFoods", new[] { FoodPrefab("Nasi", "Score Object").GetComponent<Food>() });
            Host.Set(_level, "starFoods", new[] { FoodPrefab("Kurma", "Main Point").GetComponent<Food>() });
            Host.Set(_level, "badFoods", new[] { FoodPrefab("Permen", "Obstacle").GetComponent<Food>() });
            Host.Set(_level, "goodFoods", new[] { FoodPrefab("Susu", "Power Up").GetComponent<Food>() });

            var scoreGo = Host.Child(scene.Canvas, "Score");
            _score = Host.Text(scoreGo.transform, "Score Text");
            // With _fillEmptyDigitWithZero off, the score text shows plain numbers such as "40".
            Host.Add<ScoreView>(scoreGo, "_scoreText", _score, "_fillEmptyDigitWithZero", false);
            // Each example holder is an Image under the canvas for the manager to show a food
            // picture.
            Image Holder(string name) { return Host.Add<Image>(Host.Child(scene.Canvas, name)); }

            var go = Host.Root("Game Manager");
            Host.Add<Timer>(go, "_isCountDown", true);
            Host.Add<NormalScoringSystem>(go, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 1f));
            var renderer = Host.Add<SpriteRenderer>(Host.Root("Player Sprite"));
            Host.Add<SiapinMakananGame>(go, scene.BaseFields.Concat(new object[] {
                "_defaultConfiguration", _level, "_normalExampleHolder", Holder("Normal"), "_goodExampleHolder", Holder("Good"),
                "_starExampleHolder", Holder("Star"), "_badExampleHolder", Holder("Bad"), "_catcherHolder", Holder("Catcher"),
                "_onComboFX", MiniGameScene.Effect("Combo FX"), "_onComboVFX", MiniGameScene.Animated<Image>(scene.Canvas, "Combo"),
                "_badFoodScore", -5, "_goodFoodScore", 0, "_normalFoodScore", 10, "_starFoodScore", 20, "_comboScore", 50,
                "_spawnInterval", 1f, "_foodSpawnPoints", new[] { Host.Root("Spawn").transform },
                "_scoreView", Host.Add<DefaultScoreView>(scoreGo), "_backgroundHolder", Holder("Background"),
                "_UITimer", Host.Text(scene.Canvas, "Timer"), "_timeUpSFX", MiniGameScene.Sound("time up"), "_playerRenderer", renderer }).ToArray());
            go.SetActive(true);

            _catcher = Host.Root("Catcher");
            _catcher.AddComponent<Rigidbody2D>();
            _catcher.AddComponent<Animator>();
            var scorePopup = Engine.Prefab("Score Popup");
            Host.Text(scorePopup.transform, "Text");
            // Speed 4 is the velocity the arrow keys should give the catcher's Rigidbody2D.
            Host.Add<PlayerController>(_catcher, "_minigameCamera", Host.Add<Camera>(Host.Root("Camera")), "_FXCanvas", scene.Canvas,
                "_player", renderer, "_speed", 4f, "_PUDuration", 3f, "_onNormalFoodCaughtFX", MiniGameScene.Effect("Normal FX"),
                "_onComboFX", MiniGameScene.Effect("Combo FX"), "_onBadFoodCaughtFX", MiniGameScene.Effect("Bad FX"),
                "_onGoodFoodCaughtFX", MiniGameScene.Effect("Good FX"), "_onSwipeFX", MiniGameScene.Effect("Swipe FX"),
                "_scoreObjectCaughtPrefab", scorePopup, "_onFoodCaughtSFX", MiniGameScene.Sound("caught"),
                "_onComboSFX", MiniGameScene.Sound("combo"), "_onBadFoodCaughtSFX", MiniGameScene.Sound("bad"),
                "_foodPosition", Enumerable.Range(0, 4).Select(i => Host.Child(_catcher.transform, "Food " + i).transform).ToArray());
            _catcher.SetActive(true);
            return scene;
        }

        /// <summary>A food of the level falls onto the catcher: the engine raises the trigger on both.</summary>
        private void Catch(Food[] foods)
        {
            // The copy is placed one unit above the catcher, as if it had fallen there.
            var food = Object.Instantiate(foods[0].gameObject, _catcher.transform.position + Vector3.up, Quaternion.identity);
            // One frame lets the new food start before the trigger reaches it, and a second frame
            // after the trigger lets the catch take effect.
            Engine.Frame();
            Host.Trigger(_catcher.transform, food.transform);
            Engine.Frame();
        }

        private Vector2 Velocity { get { return _catcher.GetComponent<Rigidbody2D>().velocity; } }

        [Fact]
        public void TheCatcherMovesCatchesStackIntoACombosBadFoodCostsAndTheTimerEndsIt()
        {
            Build().Play();
            Input.Press(KeyCode.LeftArrow);
            Engine.Run(0.1f);
            // Holding Left for 0.1 s should give a velocity of exactly (-4, 0).
            Assert.Equal(Vector2.left * 4f, Velocity);
            Input.Release(KeyCode.LeftArrow);
            Input.Press(KeyCode.RightArrow);
            Engine.Run(0.1f);
            Assert.Equal(Vector2.right * 4f, Velocity);
            Input.Release(KeyCode.RightArrow);
            Engine.Run(0.1f);
            // With no key held, the catcher stops.
            Assert.Equal(Vector2.zero, Velocity);
            // With a one-second spawn interval, exactly one food should be live within 1.5 s.
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Food>().Length == 1, 1.5f));

            for (int i = 0; i < 4; i++) Catch(_level.NormalFoods);
            // Four normal foods at 10 each make 40 and fill the stack.
            Assert.Equal("40", _score.text);
            Assert.Equal(4, _catcher.GetComponentsInChildren<Food>().Length);
            Catch(_level.NormalFoods);
            // The fifth normal food gives 40 + 10 + the 50 combo = 100, and empties the stack.
            Assert.Equal("100", _score.text);
            Assert.Empty(_catcher.GetComponentsInChildren<Food>());

            Catch(_level.StarFoods);
            // A star food adds 20 (100 to 120) and sits alone in the emptied stack.
            Assert.Equal("120", _score.text);
            Assert.Single(_catcher.GetComponentsInChildren<Food>());
            Catch(_level.BadFoods);
            // A bad food takes off 5 (120 to 115) and clears the stack.
            Assert.Equal("115", _score.text);
            Assert.Empty(_catcher.GetComponentsInChildren<Food>());

            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 11f));
            Assert.Equal("115", MiniGameScene.ResultScore);
        }
    }
}
