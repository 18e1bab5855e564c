/*
 * Checks the food-picking mini-game's scoring, combo and timeout. The test builds an option holder
 * with one row per dish type and a plate drop zone with a slot per type. It also builds a goal
 * image showing the asked food, and a game manager scoring 100 per correct food and 50 more for a
 * combo over 20 s. Give drags a food that does or does not match the goal sprite onto the plate
 * and asserts whether it stays there. It then waits for the timer to run again before the next
 * pick. Score totals and the final star result come from NormalScoringSystem against a maximum of
 * 400.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.PilihMakan2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PilihMakanGame = GARRETRA.MiniGame.PilihMakan2.GameManager;

namespace Tests
{
    public class PilihMakan2Tests : GameTest
    {
        /// <summary>Two foods of each dish type and one character who is not picky.</summary>
        private static LevelConfiguration Level()
        {
            var level = new LevelConfiguration();
            // The cast (FoodType)(i / 2 + 1) gives two foods per type: i = 0 and 1 map to type 1,
            // and i = 6 and 7 map to type 4.
            Host.Set(level, "_foods", Enumerable.Range(0, 8).Select(i => Host.New<FoodData>("_id", i, "_sprite", MiniGameScene.Picture("food " + i), "_foodType", (FoodType)(i / 2 + 1))).ToArray());
            Host.Set(level, "_characters", new[] { Host.New<Character>("_characterSprite", MiniGameScene.Picture("jana")) });
            return level;
        }

        [Fact]
        public void TheAskedFoodOnThePlateScoresWithTheComboAWrongOneBreaksItAndTheTimerEndsTheGame()
        {
            var scene = MiniGameScene.Build("pilih-makan-2");
            var field = Host.Root("Game Field");
            field.transform.SetParent(scene.Canvas.transform, false);
            var options = Host.Child(field.transform, "Options");
            // Each row is a named child of Options with a horizontal layout, one per dish holder
            // field.
            HorizontalLayoutGroup Row(string name) { return Host.Add<HorizontalLayoutGroup>(Host.Child(options.transform, name)); }
            var foodPrefab = Host.Prefab("Food");
            Host.Add<Image>(foodPrefab);
            Host.Add<OptionHolder>(options, "_mainDishHolder", Row("Main"), "_sideDishHolder", Row("Side"), "_fruitDishHolder", Row("Fruit"),
                "_wateryDishHolder", Row("Watery"), "_columnCount", 2, "_foodPrefab", Host.Add<Food>(foodPrefab));
            var plate = Host.Child(field.transform, "Plate");
            Host.Add<FoodDropZone>(plate, "_mainDish", Host.Child(plate.transform, "Main").transform, "_sideDish", Host.Child(plate.transform, "Side").transform,
                "_fruitDish", Host.Child(plate.transform, "Fruit").transform, "_wateryDish", Host.Child(plate.transform, "Watery").transform,
                "_oneTypeDish", Host.Child(plate.transform, "One").transform, "_foodSizeOnPlate", 80f);
            var goal = Host.Add<Image>(Host.Child(field.transform, "Goal"));
            Image Picture(string name) { return Host.Add<Image>(Host.Child(field.transform, name)); }
            // The same effect object serves as both the correct-answer and the stage-clear effect.
            var fx = MiniGameScene.Effect("FX");
            var root = Host.Root("Game Manager");
            var game = Host.Add<PilihMakanGame>(root, scene.BaseFields.Concat(new object[] { "_scorePerCorrect", 100f, "_comboScore", 50f, "_duration", 20f,
                "_defaultConfiguration", Level(), "_timerText", Host.Text(field.transform, "Timer"), "_starTracker", scene.StarTracker(),
                "_optionHolder", options.GetComponent<OptionHolder>(), "_tutorialHolder", Picture("Tutorial"), "_background", Picture("Background"),
                "_characterHolder", Picture("Character"), "_dishesHolder", Picture("Dishes"), "_tableHolder", Picture("Table"),
                "_plateHolder", Picture("Plate Image"), "_goalHolder", goal, "_plate", plate.GetComponent<FoodDropZone>(), "_onCorrectFX", fx, "_onClearStageFX", fx }).ToArray());
            // Thresholds 0.3, 0.6 and 0.9 of the maximum score 400 give 120, 240 and 360 points
            // for one, two and three stars.
            var scoring = Host.Add<NormalScoringSystem>(root, "_maxScore", 400, "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 0.9f));
            var timer = root.AddComponent<Timer>();
            scene.Play(field, root);

            void Give(bool asked)
            {
                // Picks the first food whose sprite equals the goal's sprite when asked is true,
                // otherwise the first that differs.
                var food = options.GetComponentsInChildren<Food>().First(f => (f.GetComponent<Image>().sprite == goal.sprite) == asked);
                Host.Drag(food, plate.transform);
                // A food that is accepted sits under one of the plate's slot children, so its
                // grandparent is the plate.
                Assert.Equal(asked, food.transform.parent.parent == plate.transform);
                // The timer running again marks the start of the next round.
                Assert.True(Engine.RunUntil(() => timer.IsActive, 2f));
            }
            Give(true);
            Give(true);
            // 250 is 100 for the first correct food plus 100 + 50 combo for the second.
            Assert.Equal(250, scoring.Score);
            Give(false);
            Give(true);
            // The wrong food adds nothing and breaks the combo, so the next correct one adds only
            // 100, for 350.
            Assert.Equal(350, scoring.Score);

            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 25f));
            // 350 / 400 = 0.875 is at least 0.6 but under 0.9, so 2 stars.
            Assert.Equal("Star Score Result 2 Star", MiniGameScene.Result.name);
            // The game ended on the timer, which reads 0.
            Assert.Equal("0", Host.Get<Text>(game, "_timerText").text);
        }
    }
}
