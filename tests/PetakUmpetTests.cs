/*
 * Plays the hide-and-seek mini-game end to end. Build assembles a stage with two hiding spots, a
 * level of four hidden-object prefabs, a tagged camera and a game manager with its timer and
 * scoring system, then starts the scene. FindOne waits for any unfound object, maps its position
 * to the screen through the saved camera and clicks it with a simulated mouse. The tests count
 * finds and check the result panel's stars and score, both when every object is found and when
 * time runs out.
 */
using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.PetakUmpet;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PetakUmpetGame = GARRETRA.MiniGame.PetakUmpet.GameManager;

namespace Tests
{
    public class PetakUmpetTests : GameTest
    {
        /// <summary>
        /// FindOne uses this camera to turn an object's world position into the screen point it
        /// clicks.
        /// </summary>
        private Camera _camera;

        /// <summary>Four objects to find behind two hiding spots on the stage.</summary>
        private void Build(float duration)
        {
            var scene = MiniGameScene.Build("petak-umpet");
            var stage = Engine.Prefab("Stage");
            stage.AddComponent<SpriteRenderer>();
            // Two spots at x = -3 and x = 3, each tagged Respawn and carrying a SpawnPoint.
            foreach (var x in new[] { -3f, 3f })
            {
                var spot = Host.Child(stage.transform, "Spot " + x);
                spot.tag = "Respawn";
                spot.transform.localPosition = new Vector3(x, 0f);
                // Sorting order 2 draws the bush over sprite renderers left at the default order
                // 0.
                Host.Add<SpriteRenderer>(spot, "_sprite", MiniGameScene.Picture("bush")).sortingOrder = 2;
                spot.AddComponent<SpawnPoint>();
            }
            var level = new LevelConfiguration();
            Host.Set(level, "stage", stage);
            Host.Set(level, "duration", duration);
            // The four prefabs each get a SpriteRenderer and a BoxCollider2D before the
            // HiddenObject is returned.
            Host.Set(level, "hiddenItemPools", new[] { "Kucing", "Ayam", "Kambing", "Bebek" }.Select(n =>
            {
                var hidden = Engine.Prefab(n);
                hidden.AddComponent<SpriteRenderer>();
                hidden.AddComponent<BoxCollider2D>();
                return hidden.AddComponent<HiddenObject>();
            }).ToArray());

            var cameraGo = Host.Root("Main Camera");
            // The MainCamera tag makes this camera the one Camera.main returns.
            cameraGo.tag = "MainCamera";
            _camera = Host.Add<Camera>(cameraGo);
            var go = Host.Root("Game Manager");
            Host.Add<Timer>(go);
            Host.Add<PetakUmpetScoringSystem>(go, "_scoreToStartConverter", new ScoreToStarConverter());
            Host.Add<PetakUmpetGame>(go, scene.BaseFields.Concat(new object[] {
                "_defaultConfiguration", level, "_timeUpSFX", MiniGameScene.Sound("time up"), "_foundSFX", MiniGameScene.Sound("found"),
                "_foundFX", Host.Child(scene.Canvas, "Found FX").AddComponent<ParticleSystem>(),
                "_backgroundHolder", Host.Add<Image>(Host.Child(scene.Canvas, "Background")), "_timerHolder", Host.Add<Image>(Host.Child(scene.Canvas, "Timer Holder")),
                "_UITimer", Host.Text(scene.Canvas, "Timer"), "_gameField", Host.Child(scene.Canvas, "Game Field") }).ToArray());
            scene.Play(cameraGo, go);
        }

        /// <summary>Waits for an object to peek out of its hiding spot and taps it.</summary>
        private void FindOne()
        {
            HiddenObject peeking = null;
            // The predicate stores the first unfound object it sees and succeeds once one exists,
            // within 5 s.
            Assert.True(Engine.RunUntil(() => (peeking = Object.FindObjectsOfType<HiddenObject>().FirstOrDefault(h => !h.HadFound)) != null, 5f));
            // Half a second passes so the object can peek out before it is tapped.
            Engine.Run(0.5f);
            Input.mousePosition = _camera.WorldToScreenPoint(peeking.transform.position);
            // The button stays down for one frame so that frame's input sees the click, then it is
            // released.
            Input.Press(KeyCode.Mouse0);
            Engine.Frame();
            Input.Release(KeyCode.Mouse0);
            Assert.True(peeking.HadFound);
        }

        [Fact]
        public void EachObjectFoundScoresAndFindingAllShowsTheResult()
        {
            Build(30f);
            // Finding all four objects ends the game without waiting for the 30 s timer.
            for (int i = 0; i < 4; i++) FindOne();

            // The result shows 3 stars and a score of 4000 within 2 s, which is 1000 per find.
            MiniGameScene.AssertResult(3, "4000", 2f);
            // After the full duration has also passed, there is still only one star panel.
            Engine.Run(30f);
            Assert.Single(Object.FindObjectsOfType<StarPanelScoreView>());
        }

        [Fact]
        public void TheResultShowsWhenTimeIsUp()
        {
            Build(10f);
            // One find and then the 10 s timeout gives 1 star and 1000 points.
            FindOne();

            MiniGameScene.AssertResult(1, "1000", 11f);
        }
    }
}
