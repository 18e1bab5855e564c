/*
 * Plays the Masak cooking mini-game end to end. Play builds the scene with its game field, a level
 * configuration and hand-made prefabs, and keeps the pot and the goal and option rows in fields
 * that the tests then read. Each test waits for a set to begin, reads each goal's art and
 * quantity, and drags that many matching options into the pot. It then advances a frame so the
 * next set can start, until the star result appears.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame.Masak;
using GARRETRA.MiniGame.PilihMakan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using MasakScoringSystem = GARRETRA.MiniGame.Masak.MasakScoringSystem;

namespace Tests
{
    public class MasakTests : GameTest
    {
        /// <summary>An ingredient as its prefab holds it: image, canvas group, animator, name text and tick.</summary>
        private static GameObject Ingredient(Transform parent = null)
        {
            // With no parent the ingredient is made as a prefab, which serves as the
            // empty-ingredient prefab; with a parent it becomes that holder's child.
            var go = parent == null ? Host.Prefab("Ingredient") : Host.Child(parent, "Ingredient");
            Host.Add<Image>(go);
            Host.Add<CanvasGroup>(go);
            Host.Add<Animator>(go);
            Host.Text(go.transform, "Name");
            Host.Add<FoodIngredient>(go, "TickImage", Host.Add<Image>(Host.Child(go.transform, "Tick", false)), "TransparentImage", MiniGameScene.Picture("transparent"));
            return go;
        }

        /// <summary>An option or goal holder as its prefab holds it, with its own ingredient (and a goal's quantity text).</summary>
        private static T Holder<T>(string name) where T : Component
        {
            var go = Host.Prefab(name);
            Host.Add<Image>(go);
            var food = Ingredient(go.transform).GetComponent<FoodIngredient>();
            // Goals and options keep their ingredient under different field names, and only a goal
            // gets a quantity text.
            if (name == "Goal") return Host.Add<T>(go, "_foodIngredient", food, "_quantity", Host.Text(go.transform, "Quantity"));
            return Host.Add<T>(go, "_foodIngredientItem", food);
        }

        /// <summary>
        /// Set by Play and read by the tests and by Option, so Play must run first in each test.
        /// </summary>
        private GameObject _pot;
        private HorizontalLayoutGroup _goals, _options;

        /// <summary>Builds the scene with a level of these foods and counts (at most two of each goal) and plays it past the countdown.</summary>
        private MasakGameManager Play(string[] foods, int sets, int goalCount, int optionCount, out MasakScoringSystem scoring)
        {
            var scene = MiniGameScene.Build("masak");
            var field = Host.Root("Game Field");
            field.transform.SetParent(scene.Canvas.transform, false);
            var level = new LevelConfigurations();
            Host.Set(level, "_foodItemImage", foods.Select(MiniGameScene.Picture).ToArray());
            Host.Set(level, "_countSet", sets);
            Host.Set(level, "_countFoodGoal", goalCount);
            Host.Set(level, "_countFoodOption", optionCount);
            // Caps a goal's quantity at two, so the drag loops below run at most twice per goal.
            Host.Set(level, "_maximumGoalQuantity", 2);
            _pot = Host.Child(field.transform, "Panci");
            _goals = Host.Add<HorizontalLayoutGroup>(Host.Child(field.transform, "Goals"));
            _options = Host.Add<HorizontalLayoutGroup>(Host.Child(field.transform, "Options"));
            var root = Host.Root("Game Manager");
            var game = Host.Add<MasakGameManager>(root, scene.BaseFields.Concat(new object[] { "_defaultConfiguration", level, "_duration", 60,
                "_backgroundImage", Host.Add<Image>(Host.Child(field.transform, "Background")), "_panci", _pot,
                "_optionIngredientsPanel", new[] { _options }, "_goalIngredientsPanel", _goals, "_timerText", Host.Text(field.transform, "Timer"),
                "_masakScoreStarTracker", scene.StarTracker(), "_emptyFoodIngredientPrefab", Ingredient().GetComponent<FoodIngredient>(),
                "_foodIngredientOptionPrefab", Holder<FoodIngredientOption>("Option"),
                "_foodIngredientGoalPrefab", Holder<FoodIngredientGoal>("Goal"),
                "_setCompletedParticleFX", MiniGameScene.Effect("FX"), "_onFoodIntoPotFX", Host.Child(field.transform, "Into Pot FX").AddComponent<ParticleSystem>(),
                "_tutupPanciAnimator", Host.Add<Animator>(Host.Child(field.transform, "Tutup Panci")) }).ToArray());
            // The manager's root also carries an Animator and a Timer, added before play starts.
            root.AddComponent<Animator>();
            root.AddComponent<Timer>();
            // Star thresholds of 0.3, 0.6 and 0.9 feed the scoring system that the tests read
            // back.
            scoring = Host.Add<MasakScoringSystem>(root, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 0.9f));
            scene.Play(field, root);
            return game;
        }

        /// <summary>
        /// Finds the option whose image shows that art; First throws if no option shows it, which
        /// fails the test.
        /// </summary>
        private FoodIngredient Option(Sprite art) { return _options.GetComponentsInChildren<FoodIngredient>().First(f => f.GetComponent<Image>().sprite == art); }

        [Fact]
        public void AskedIngredientsInTheirQuantitiesFillThePotRoundByRoundToTheResult()
        {
            var game = Play(new[] { "nasi", "telur", "wortel" }, 2, 2, 3, out var scoring);
            var goalFoods = _goals.GetComponentsInChildren<FoodIngredientGoal>().Select(g => g.Food.GetComponent<Image>().sprite).ToArray();
            // Picks an option whose art no goal asks for; dragging it in must leave the score at 0
            // and keep the option usable.
            var other = _options.GetComponentsInChildren<FoodIngredient>().First(f => !goalFoods.Contains(f.GetComponent<Image>().sprite));
            Host.Drag(other, _pot.transform);
            Assert.Equal(0, scoring.Score);
            Assert.True(other.IsInteractable);

            for (int round = 0; round < 2; round++)
            {
                Assert.True(Engine.RunUntil(() => game.CurrentSet == round, 5f));
                foreach (var goal in _goals.GetComponentsInChildren<FoodIngredientGoal>())
                {
                    var food = Option(goal.Food.GetComponent<Image>().sprite);
                    // Skips the quantity text's first character and parses the rest as the count,
                    // then drags the same option that many times; afterwards the option must be
                    // disabled and the goal's tick shown.
                    for (int n = int.Parse(Host.Get<Text>(goal, "_quantity").text.Substring(1)); n > 0; n--) Host.Drag(food, _pot.transform);
                    Assert.False(food.IsInteractable);
                    Assert.True(Host.Get<Image>(goal.Food, "TickImage").gameObject.activeSelf);
                }
                // One frame lets the game move on to the next set before the loop waits for it.
                Engine.Frame();
            }
            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 1f));
            Assert.Equal("Star Score Result 3 Star", MiniGameScene.Result.name);
            // The bounds are 10000 + 50 × 50 = 12,500 and 10000 + 60 × 50 = 13,000; the 60 matches
            // the duration that Play gives.
            Assert.InRange(scoring.Score, 10000 + 50 * 50, 10000 + 60 * 50);
        }

        [Fact]
        public void WithMoreFoodsThanOptionsEveryAskedIngredientIsOfferedAndEachRoundCanBeFinished()
        {
            // Eight foods, but only two options and two goals per set over four sets, so every
            // option slot has to hold an asked ingredient for the test to pass.
            var game = Play(new[] { "nasi", "telur", "wortel", "ayam", "ikan", "tahu", "tempe", "bayam" }, 4, 2, 2, out _);

            for (int round = 0; round < 4; round++)
            {
                Assert.True(Engine.RunUntil(() => game.CurrentSet == round, 5f));
                var offered = _options.GetComponentsInChildren<FoodIngredient>().Select(f => f.GetComponent<Image>().sprite).ToArray();
                foreach (var goal in _goals.GetComponentsInChildren<FoodIngredientGoal>())
                {
                    var art = goal.Food.GetComponent<Image>().sprite;
                    Assert.Contains(art, offered);
                    // Each goal's art must be among the options; its quantity is then dragged in,
                    // as in the first test.
                    for (int n = int.Parse(Host.Get<Text>(goal, "_quantity").text.Substring(1)); n > 0; n--) Host.Drag(Option(art), _pot.transform);
                }
                Engine.Frame();
            }
            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 1f));
        }
    }
}
