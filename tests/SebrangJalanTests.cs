/*
 * Drives one full round of the street-crossing mini-game through the test host: a child is dragged
 * onto an obstacle and sent back, then dragged to the far side to score, and the test then waits
 * out the game clock. Zone builds tagged trigger areas. Press and Release simulate a mouse drag
 * one frame at a time, and each Host.Trigger call stands in for the physics contact that the drag
 * would cause. The managers are wired to the game after it is added, and only then activated, so
 * their references are set before they run.
 */
using System.Linq;
using System.Collections.Generic;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.SebrangJalan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SebrangJalanGame = GARRETRA.MiniGame.SebrangJalan.GameManager;

namespace Tests
{
    public class SebrangJalanTests : GameTest
    {
        /// <summary>
        /// Builds a 2 by 1 collider at a world point, tagged with the given name, which the drag
        /// handler reacts to; the tag must be one the project defines.
        /// </summary>
        private static GameObject Zone(string tag, Vector2 position)
        {
            var go = new GameObject(tag) { tag = tag };
            go.transform.position = position;
            go.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
            return go;
        }

        /// <summary>The finger goes down on a world point, moves to another over a frame each, and stays down.</summary>
        private static void Press(Vector2 from, Vector2 to)
        {
            // The mouse is moved before the press so that the pickup frame sees the finger already
            // over the child.
            Input.mousePosition = Camera.main.WorldToScreenPoint(from);
            Input.Press(KeyCode.Mouse0);
            Engine.Frame();
            // The second frame moves the held finger, so the drag handler has a pressed frame to
            // start from and then a moved frame to follow.
            Input.mousePosition = Camera.main.WorldToScreenPoint(to);
            Engine.Frame();
        }

        private static void Release()
        {
            // Releasing on its own frame lets the drop logic run after the final trigger has been
            // raised.
            Input.Release(KeyCode.Mouse0);
            Engine.Frame();
        }

        [Fact]
        public void AChildDraggedOverTheCrossingScoresAnObstacleSendsItBackAndTheTwoMinutesEndTheGame()
        {
            // The camera is tagged MainCamera because Press converts points through Camera.main.
            Host.Add<Camera>(new GameObject("Main Camera") { tag = "MainCamera" });
            var scene = MiniGameScene.Build("sebrang-jalan");
            var field = Host.Root("Game Field");
            field.transform.SetParent(scene.Canvas.transform, false);
            var child = Engine.Prefab("Child");
            // The child goes on the Ground layer and gets a collider so the drag handler's pointer
            // checks can hit it.
            child.layer = LayerMask.NameToLayer("Ground");
            child.AddComponent<BoxCollider2D>();
            Host.Add<SebrangJalanDragHandler>(child, "_objClearEffect", Engine.Prefab("Clear FX"));
            var car = Engine.Prefab("Car");
            car.AddComponent<Rigidbody2D>();
            // A car pushed left with a force of 5, so the car managers have a prefab to spawn.
            Host.Add<CarBehavior>(car, "_force", new Vector2(-5, 0), "_isLeft", true);
            var zebra = Host.Child(field.transform, "Zebra Cross", false);
            var spawner = Host.Root("Spawner");
            // The spawner's y of -3.5 is where a child starts, and also where the obstacle sends
            // it back to.
            spawner.transform.position = new Vector2(3.8f, -3.5f);
            var cars = Host.Root("Cars");
            cars.transform.position = new Vector2(12, 0);
            var scoreView = Host.Add<ScoreView>(Host.Child(field.transform, "Score"), "_scoreText", Host.Text(field.transform, "Score Text"));
            var root = Host.Root("Game Manager");
            // Base scene fields plus the game's own UI, the character spawner and one car manager
            // are passed as one name-value list.
            var game = Host.Add<SebrangJalanGame>(root, scene.BaseFields.Concat(new object[] { "_scoreView", scoreView, "_scoreUI", scoreView.gameObject,
                "_UITimer", Host.Child(field.transform, "Timer"), "_timerUI", Host.Text(field.transform, "Timer Text"), "_redLightText", Host.Child(field.transform, "Red Light", false),
                "_characterSpawner", Host.Add<CharacterSpawner>(spawner, "_characterPrefabs", child, "_zebraCrossText", zebra,
                    "_greenLightText", Host.Child(field.transform, "Green Light", false), "_carWarningText", Host.Child(field.transform, "Car Warning", false)),
                "ListOfCarManager", new List<CarManager> { Host.Add<CarManager>(cars, "_carPrefabs", car) } }).ToArray());
            var timer = root.AddComponent<Timer>();
            // The back-references are set after the game is added because the game component only
            // exists from that call on.
            Host.Set(spawner.GetComponent<CharacterSpawner>(), "_gameManager", game);
            Host.Set(cars.GetComponent<CarManager>(), "GameMgr", game);
            spawner.SetActive(true);
            cars.SetActive(true);
            // The obstacle sits 2 units above the start and the drop zone 7 units above it, both
            // on the spawner's x of 3.8.
            var obstacle = Zone("Obstacle", new Vector2(3.8f, -1.5f));
            var farSide = Zone("Drop Zone", new Vector2(3.8f, 3.5f));
            scene.Play(field, root);

            // The first spawned child is the spawner's first child.
            var walker = spawner.transform.GetChild(0);
            Press(walker.position, obstacle.transform.position);
            // A y of -1.5 shows the held child follows the finger onto the obstacle.
            Assert.Equal(-1.5f, walker.position.y, 1);
            Host.Trigger(walker, obstacle.transform);
            // Touching the obstacle puts the child back at y -3.5 even while the finger is still
            // down, and shows the zebra-crossing hint.
            Assert.Equal(-3.5f, walker.position.y, 1);
            Assert.True(zebra.activeSelf);
            Release();

            Press(walker.position, farSide.transform.position);
            Host.Trigger(walker, farSide.transform);
            Release();
            // A dropped child is destroyed, which is why it compares equal to null, and one
            // crossing is worth 10 points.
            Assert.True(walker == null);
            Assert.Equal(10, scoreView.Score);
            // A new child should appear within 6 seconds.
            Assert.True(Engine.RunUntil(() => spawner.transform.childCount == 1, 6f));

            Assert.True(timer.IsActive);
            // Runs in quarter-second steps for up to 125 seconds until the two-minute clock ends
            // and a result prefab appears; with 10 points, the result is the one-star prefab.
            Assert.True(Engine.RunUntil(() => MiniGameScene.Result != null, 125f, 0.25f));
            Assert.Equal("Star Score Result 1 Star", MiniGameScene.Result.name);
            Assert.InRange(Time.time, 120f, 125f);
        }
    }
}
