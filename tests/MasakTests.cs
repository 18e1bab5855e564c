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
            if (name == "Goal") return Host.Add<T>(go, "_foodIngredient", food, "_quantity", Host.Text(go.transform, "Quantity"));
            return Host.Add<T>(go, "_foodIngredientItem", food);
        }

        [Fact]
        public void AskedIngredientsInTheirQuantitiesFillThePotRoundByRoundToTheResult()
        {
            var scene = MiniGameScene.Build("masak");
            var field = Host.Root("Game Field");
            field.transform.SetParent(scene.Canvas.transform, false);
            var level = new LevelConfigurations();
            Host.Set(level, "_foodItemImage", new[] { MiniGameScene.Picture("nasi"), MiniGameScene.Picture("telur"), MiniGameScene.Picture("wortel") });
            Host.Set(level, "_countSet", 2);
            Host.Set(level, "_countFoodGoal", 2);
            Host.Set(level, "_countFoodOption", 3);
            Host.Set(level, "_maximumGoalQuantity", 2);
            var pot = Host.Child(field.transform, "Panci");
            var goals = Host.Add<HorizontalLayoutGroup>(Host.Child(field.transform, "Goals"));
            var options = Host.Add<HorizontalLayoutGroup>(Host.Child(field.transform, "Options"));
            var root = Host.Root("Game Manager");
            var game = Host.Add<MasakGameManager>(root, scene.BaseFields.Concat(new object[] { "_defaultConfiguration", level, "_duration", 60,
                "_backgroundImage", Host.Add<Image>(Host.Child(field.transform, "Background")), "_panci", pot,
                "_optionIngredientsPanel", new[] { options }, "_goalIngredientsPanel", goals, "_timerText", Host.Text(field.transform, "Timer"),
                "_masakScoreStarTracker", scene.StarTracker(), "_emptyFoodIngredientPrefab", Ingredient().GetComponent<FoodIngredient>(),
                "_foodIngredientOptionPrefab", Holder<FoodIngredientOption>("Option"),
                "_foodIngredientGoalPrefab", Holder<FoodIngredientGoal>("Goal"),
                "_setCompletedParticleFX", MiniGameScene.Effect("FX"), "_onFoodIntoPotFX", Host.Child(field.transform, "Into Pot FX").AddComponent<ParticleSystem>(),
                "_tutupPanciAnimator", Host.Add<Animator>(Host.Child(field.transform, "Tutup Panci")) }).ToArray());
            root.AddComponent<Animator>();
            root.AddComponent<Timer>();
            var scoring = Host.Add<MasakScoringSystem>(root, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 0.9f));
            scene.Play(field, root);

            FoodIngredient Option(Sprite art) { return options.GetComponentsInChildren<FoodIngredient>().First(f => f.GetComponent<Image>().sprite == art); }
            var goalFoods = goals.GetComponentsInChildren<FoodIngredientGoal>().Select(g => g.Food.GetComponent<Image>().sprite).ToArray();
            var other = options.GetComponentsInChildren<FoodIngredient>().First(f => !goalFoods.Contains(f.GetComponent<Image>().sprite));
            Host.Drag(other, pot.transform);
            Assert.Equal(0, scoring.Score);
            Assert.True(other.IsInteractable);

            for (int round = 0; round < 2; round++)
            {
                Assert.True(Engine.RunUntil(() => game.CurrentSet == round, 5f));
                foreach (var goal in goals.GetComponentsInChildren<FoodIngredientGoal>())
                {
                    var food = Option(goal.Food.GetComponent<Image>().sprite);
                    for (int n = int.Parse(Host.Get<Text>(goal, "_quantity").text.Substring(1)); n > 0; n--) Host.Drag(food, pot.transform);
                    Assert.False(food.IsInteractable);
                    Assert.True(Host.Get<Image>(goal.Food, "TickImage").gameObject.activeSelf);
                }
                Engine.Frame();
            }
            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 1f));
            Assert.Equal("Star Score Result 3 Star", MiniGameScene.Result.name);
            Assert.InRange(scoring.Score, 10000 + 50 * 50, 10000 + 60 * 50);
        }
    }
}
