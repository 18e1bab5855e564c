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
        private static T Data<T>(params object[] fields) where T : new()
        {
            var data = new T();
            for (int i = 0; i < fields.Length; i += 2) Host.Set(data, (string)fields[i], fields[i + 1]);
            return data;
        }

        /// <summary>Two foods of each dish type and one character who is not picky.</summary>
        private static LevelConfiguration Level()
        {
            var level = new LevelConfiguration();
            Host.Set(level, "_foods", Enumerable.Range(0, 8).Select(i => Data<FoodData>("_id", i, "_sprite", DragDropScene.Art("food " + i), "_foodType", (FoodType)(i / 2 + 1))).ToArray());
            Host.Set(level, "_characters", new[] { Data<Character>("_characterSprite", DragDropScene.Art("jana")) });
            return level;
        }

        [Fact]
        public void TheAskedFoodOnThePlateScoresWithTheComboAWrongOneBreaksItAndTheTimerEndsTheGame()
        {
            var canvas = DragDropScene.Canvas();
            var options = Host.Child(canvas, "Options");
            HorizontalLayoutGroup Row(string name) { return Host.Add<HorizontalLayoutGroup>(Host.Child(options.transform, name)); }
            var foodPrefab = Engine.Prefab("Food");
            foodPrefab.AddComponent<RectTransform>();
            Host.Add<Image>(foodPrefab);
            Host.Add<OptionHolder>(options, "_mainDishHolder", Row("Main"), "_sideDishHolder", Row("Side"), "_fruitDishHolder", Row("Fruit"),
                "_wateryDishHolder", Row("Watery"), "_columnCount", 2, "_foodPrefab", Host.Add<Food>(foodPrefab));
            var plate = Host.Child(canvas, "Plate");
            Host.Add<FoodDropZone>(plate, "_mainDish", Host.Child(plate.transform, "Main").transform, "_sideDish", Host.Child(plate.transform, "Side").transform,
                "_fruitDish", Host.Child(plate.transform, "Fruit").transform, "_wateryDish", Host.Child(plate.transform, "Watery").transform,
                "_oneTypeDish", Host.Child(plate.transform, "One").transform, "_foodSizeOnPlate", 80f);
            var goal = Host.Add<Image>(Host.Child(canvas, "Goal"));
            Image Picture(string name) { return Host.Add<Image>(Host.Child(canvas, name)); }
            var fx = Engine.Prefab("FX").AddComponent<ParticleSystem>();
            var root = DragDropScene.GameManager(canvas, out PilihMakanGame game, "_scorePerCorrect", 100f, "_comboScore", 50f, "_duration", 20f,
                "_defaultConfiguration", Level(), "_timerText", Host.Text(canvas, "Timer"), "_starTracker", DragDropScene.StarTracker(canvas),
                "_optionHolder", options.GetComponent<OptionHolder>(), "_tutorialHolder", Picture("Tutorial"), "_background", Picture("Background"),
                "_characterHolder", Picture("Character"), "_dishesHolder", Picture("Dishes"), "_tableHolder", Picture("Table"),
                "_plateHolder", Picture("Plate Image"), "_goalHolder", goal, "_plate", plate.GetComponent<FoodDropZone>(), "_onCorrectFX", fx, "_onClearStageFX", fx);
            var scoring = Host.Add<NormalScoringSystem>(root, "_maxScore", 400, "_scoreToStartConverter", DragDropScene.Stars());
            var timer = root.AddComponent<Timer>();
            DragDropScene.Start(canvas, root);

            void Give(bool asked)
            {
                var food = options.GetComponentsInChildren<Food>().First(f => (f.GetComponent<Image>().sprite == goal.sprite) == asked);
                Host.Drag(food, plate.transform);
                Assert.Equal(asked, food.transform.parent.parent == plate.transform);
                Assert.True(Engine.RunUntil(() => timer.IsActive, 2f));
            }
            Give(true);
            Give(true);
            Assert.Equal(250, scoring.Score);
            Give(false);
            Give(true);
            Assert.Equal(350, scoring.Score);

            Assert.True(Engine.RunUntil(() => DragDropScene.Result() != null, 25f));
            Assert.Equal("Star Score Result 2 Star", DragDropScene.Result().name);
            Assert.Equal("0", Host.Get<Text>(game, "_timerText").text);
        }
    }
}
