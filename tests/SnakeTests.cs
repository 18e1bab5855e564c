/*
 * Plays the snake mini-game from steering to death. Build makes a head with two body parts, a
 * SnakeManager with the points and growth per item, and a SpawnManager that places food, super
 * food, a vitamin, a mushroom, four chilis and three stones inside a 12-unit square. Items finds
 * live items by their PrefabName and enabled collider, Touch raises the head's trigger on an item,
 * and Steer measures the turn by the cross product of the head's up vector before and after. The
 * test adds up growth and points item by item, and the final 70 points gives a two-star result.
 */
using System.Linq;
using Example;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.Snake;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SnakeGame = GARRETRA.MiniGame.Snake.GameManager;

namespace Tests
{
    public class SnakeTests : GameTest
    {
        private SnakeMovement _snake;
        private MiniGameScene _ui;
        private GameObject _game, _field;

        public SnakeTests()
        {
            // The engine is reset for the Snake scene before each test's Build.
            Engine.Reset("Snake");
        }

        /// <summary>
        /// The ObjectName string is what Items searches for; food gets an Animator and a FoodHap,
        /// while body parts and stones do not.
        /// </summary>
        private static GameObject Item(string name, string objectName, bool food = true)
        {
            var item = Engine.Prefab(name);
            Host.Add<PrefabName>(item, "ObjectName", objectName);
            Host.Add<CircleCollider2D>(item);
            if (food)
            {
                Host.Add<Animator>(item);
                Host.Add<FoodHap>(item);
            }
            return item;
        }

        private static Transform At(Transform parent, string name, float x, float y)
        {
            var t = Host.Child(parent, name).transform;
            t.position = new Vector3(x, y, 0);
            return t;
        }

        /// <summary>
        /// Builds the scene: a snake of a head and two parts going 2 units a second, three stones,
        /// food from the start, super food, a vitamin, a mushroom and four chilis from second 1.
        /// </summary>
        private void Build()
        {
            _ui = MiniGameScene.Build("snake");
            var canvas = _ui.Canvas;
            var game = Host.Root("Game Manager");
            // With a maximum of 100, the star marks are 0.25, 0.5 and 0.75 of that score.
            Host.Add<NormalScoringSystem>(game, "_maxScore", 100, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 0.75f));
            var borders = Enumerable.Range(0, 4).Select(i => Host.Add<SpriteRenderer>(Host.Child(game.transform, "Border " + i))).ToArray();
            var baseground = Host.Child(game.transform, "Baseground");
            Host.Add<SpriteRenderer>(baseground);
            var gameManager = Host.Add<SnakeGame>(game, ArcadeScene.With(_ui.BaseFields,
                "_score", ArcadeScene.ScoreView<DefaultScoreView>(canvas, "Score"), "_starTracker", _ui.StarTracker(),
                "_baseground", baseground, "_background", Host.Add<Image>(Host.Child(canvas, "Background")),
                "_defaultConfiguration", new LevelConfiguration(), "_borders", borders));

            var skill = Host.Child(canvas, "Skill");
            var skillEffect = Host.Add<SkillEffect>(skill, "HotImage", Host.Add<Image>(Host.Child(skill.transform, "Hot")),
                "DrugImage", Host.Add<Image>(Host.Child(skill.transform, "Drug")), "HotComboUI", Host.Add<SpriteRenderer>(Host.Child(skill.transform, "Combo")),
                "HotComboGameObject", Host.Child(skill.transform, "Combo Effect"), "HotComboSprite", new[] { new Sprite(), new Sprite() });

            var field = Host.Root("Field");
            var head = Host.Child(field.transform, "Snake");
            // Two body parts at 2 units a second, turning at 90 degrees a second; counting the
            // head, the body list starts at 3.
            _snake = Host.Add<SnakeMovement>(head, "BodyPrefab", Item("Body", "bodypart", false), "BodyLength", 2, "NormalSpeed", 2f, "TurnSpeed", 90f);
            var snakeManager = Host.Add<SnakeManager>(head, "gameManager", gameManager, "skillEffect", skillEffect,
                "SpeedPoints", 5, "SpeedPointsEnhancer", 1f, "MaxSpeedEffectiveness", 5f, "RegularPoints", 10, "RegularGrowthPoints", 1,
                "SuperPoints", 20, "SuperGrowthPoints", 2, "VitaminPoints", 15, "GrowthVitaminPoint", 3, "DrugPoints", 5, "MaxDrugsEffectiveness", 5f);
            var spawn = Host.Child(field.transform, "Spawn Manager");
            // The field spans from (-6, 6) to (6, -6); the 100-second intervals mean only one of
            // each special item appears during the test, while chilis come every 0.2 s up to four.
            snakeManager.spawnManager = Host.Add<SpawnManager>(spawn, "snakeMovement", _snake, "snakeManager", snakeManager,
                "UpperLeftCorner", At(spawn.transform, "Upper Left", -6, 6), "BottomRightCorner", At(spawn.transform, "Bottom Right", 6, -6),
                "timerText", Host.Text(canvas, "Timer"), "EndTime", 300f, "RegularFood", Item("Leaf", "regularfood"),
                "SuperFood", Item("Apple", "superfood"), "SF_StartTime", 1f, "SF_MinTimeInterval", 100f, "SF_MaxTimeInterval", 100f,
                "Vitamin", Item("Vitamin", "vitamin"), "V_StartTime", 1f, "V_MinTimeInterval", 100f, "V_MaxTimeInterval", 100f,
                "Drugs", Item("Mushroom", "drug"), "D_StartTime", 1f, "D_MinTimeInterval", 100f, "D_MaxTimeInterval", 100f, "D_MaxSpawned", 1,
                "SpeedBooster", Item("Chili", "speedbooster"), "SB_StartTime", 1f, "SB_MinTimeInterval", 0.2f, "SB_MaxTimeInterval", 0.2f, "SB_MaxSpawned", 4,
                "Stone", Item("Stone", "obs", false), "S_Transform", Host.Child(field.transform, "Stones").transform, "S_MaxSpawned", 3);

            _game = game;
            _field = field;
        }

        private static GameObject[] Items(string objectName)
        {
            // An eaten item lingers for a moment with its collider off; filtering on enabled
            // colliders keeps Single from seeing it next to its replacement.
            return Object.FindObjectsOfType<PrefabName>().Where(p => p.ObjectName == objectName && p.GetComponent<CircleCollider2D>().enabled)
                .Select(p => p.gameObject).ToArray();
        }

        /// <summary>The engine raises the head's trigger when it touches the item.</summary>
        private void Touch(GameObject item) { Host.Trigger(_snake, item.transform); }

        /// <summary>Holds a finger on the given side of the screen for the given seconds; returns how far the head turned, counterclockwise positive.</summary>
        private float Steer(bool right, float seconds)
        {
            Vector3 before = _snake.transform.up;
            // Presses 10 pixels in from the left or right edge, which the snake reads as the side
            // to turn to.
            Input.mousePosition = new Vector3(right ? Screen.width - 10 : 10, 100, 0);
            Input.Press(KeyCode.Mouse0);
            Engine.Run(seconds);
            Input.Release(KeyCode.Mouse0);
            Engine.Frame();
            Vector3 after = _snake.transform.up;
            // The z of the cross product is the sine of the turn angle, so 90 degrees to the right
            // gives about -1 and 45 degrees to the left about 0.71.
            return before.x * after.y - before.y * after.x;
        }

        [Fact]
        public void TheSnakeSteersEatsGrowsGetsHotAndConfusedAndDiesOnAStoneWithStarsFromTheScore()
        {
            Build();
            _ui.Play(_game, _field);
            // The head plus its two parts make 3, and all three stones are already placed.
            Assert.Equal(3, _snake.BodyList.Count);
            Assert.Equal(3, Items("obs").Length);

            // One second at 90 degrees a second to the right turns the snake clockwise by about 90
            // degrees, so the result is near -1.
            Assert.True(Steer(right: true, seconds: 1f) < -0.9f);
            Assert.True(_snake.transform.position.x > 1f);
            // Neighbouring body entries keep a spacing of one unit.
            Assert.Equal(1f, Vector3.Distance(_snake.BodyList[0].position, _snake.BodyList[1].position), 2);

            var leaf = Items("regularfood").Single();
            Touch(leaf);
            Engine.Frame();
            // A leaf adds one segment (3 to 4) and a new leaf spawns right away; the old one is
            // gone within a second.
            Assert.Equal(4, _snake.BodyList.Count);
            Assert.NotEqual(leaf, Items("regularfood").Single());
            Engine.Run(1f);
            Assert.True(leaf == null);

            Touch(Items("superfood").Single());
            Touch(Items("vitamin").Single());
            Engine.Frame();
            // Super food adds 2 and the vitamin adds 3, so 4 + 5 = 9 segments.
            Assert.Equal(9, _snake.BodyList.Count);

            foreach (var chili in Items("speedbooster")) Touch(chili);
            Engine.Frame();
            Assert.True(_snake.IsHot);
            // Four chilis make the snake hot, and its speed is then 5.
            Assert.Equal(5f, _snake.CurrentSpeed);

            Touch(Items("drug").Single());
            Engine.Frame();
            Assert.True(_snake.IsConfusing);
            // While confused, holding right turns the snake counterclockwise; half a second gives
            // about 45 degrees, a sine of about 0.71.
            Assert.True(Steer(right: true, seconds: 0.5f) > 0.5f);

            Touch(Items("obs").First());
            Engine.Frame();
            Vector3 diedAt = _snake.transform.position;
            Engine.Run(1f);
            // After hitting a stone the snake no longer moves.
            Assert.Equal(diedAt, _snake.transform.position);
            // Points 10 + 20 + 15 + 4 × 5 + 5 = 70 of the 100 maximum, which passes the 0.5 mark
            // but not 0.75, so two stars.
            MiniGameScene.AssertResult(2, "70", 0f);
        }
    }
}
