using Example;
using GARRETRA.MiniGame.ButtonMashing;
using GARRETRA.MiniGame.Runner;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ArcadeGameTests : GameTest
    {
        [Fact]
        public void ButtonMashingTappingPastTheAIRivalScoresTheTimeLeft()
        {
            var scene = ButtonMashingScene.Build(RivalType.AI);
            scene.Ui.Play();
            scene.Mash(100);
            float left = scene.Timer.GetCurrentTimer();
            Assert.InRange(left, 17f, 19f);
            Assert.Equal(("Star Score Result 3 Star", ((int)(left * 10000f / 2.25f)).ToString()), ArcadeScene.Result());
        }

        [Fact]
        public void ButtonMashingCatchingThePaperScoresAndLettingItGoGivesNoStar()
        {
            var scene = ButtonMashingScene.Build(RivalType.Paper);
            scene.Ui.Play();
            scene.Mash(56);
            Assert.True(Engine.RunUntil(() => ArcadeScene.Result().Name != null, 15f));
            Assert.Equal("Star Score Result 3 Star", ArcadeScene.Result().Name);

            Engine.Reset();
            scene = ButtonMashingScene.Build(RivalType.Paper);
            scene.Ui.Play();
            scene.Mash(20);
            Assert.True(Engine.RunUntil(() => ArcadeScene.Result().Name != null, 30f));
            Assert.Equal(("Star Score Result 0 Star", "0"), ArcadeScene.Result());
        }
    
        [Fact]
        public void RunnerChangesLanesScoresTimeAndCoinsAndRunsTheGoalInPastTheFinishScore()
        {
            var scene = RunnerScene.Build();
            scene.Ui.Play();
            Host.Tap(scene.Down);
            Assert.Equal(scene.Lanes[2].position.y, scene.Player.transform.position.y);
            Input.Release(KeyCode.UpArrow);
            Engine.Frame();
            Assert.Equal(scene.Lanes[1].position.y, scene.Player.transform.position.y);

            int before = scene.Score;
            Engine.Run(1f);
            Assert.InRange(scene.Score - before, 195, 205);
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Coin>() != null, 5f));
            before = scene.Score;
            scene.Touch(Object.FindObjectOfType<Coin>().gameObject);
            Assert.Equal(before + 50, scene.Score);

            Assert.True(scene.RunUntil(() => ArcadeScene.Result().Name != null, 20f));
            Assert.True(GameObject.Find("Goal").activeSelf);
            Assert.True(scene.Player.transform.position.x > 9f);
            Assert.True(scene.Score > 1000);
            Assert.Equal(("Star Score Result 3 Star", scene.Score.ToString()), ArcadeScene.Result());
        }

        [Fact]
        public void RunnerHittingAnObstacleEndsTheRun()
        {
            var scene = RunnerScene.Build();
            scene.Ui.Play();
            Engine.Run(2f);
            scene.Touch(Object.Instantiate(scene.Crash));
            int score = scene.Score;
            Engine.Run(1f);
            Assert.Equal(score, scene.Score);
            Assert.Equal(("Star Score Result 1 Star", score.ToString()), ArcadeScene.Result());
        }
    }
}
