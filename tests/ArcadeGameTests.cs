/*
 * Play tests for the Button Mashing, Runner, Maze and Crane mini-games. Each test builds its scene
 * with the matching builder from ArcadeScenes, starts it through Ui.Play, then drives taps,
 * presses, touches and frames. Most tests end by checking the result panel's name and shown score
 * through ArcadeScene.Result. The expected numbers follow from the settings each builder fixes,
 * such as race length, scroll speed, item scores and star thresholds.
 */
using Example;
using GARRETRA.MiniGame.ButtonMashing;
using GARRETRA.MiniGame.Crane;
using GARRETRA.MiniGame.Maze.Class;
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
            // Against the AI rival, Mash stops as soon as the result shows, so only as many of the
            // 100 taps as the race needs are used.
            var scene = ButtonMashingScene.Build(RivalType.AI);
            scene.Ui.Play();
            scene.Mash(100);
            float left = scene.Timer.GetCurrentTimer();
            // The race lasts 20 seconds, and the range allows for the frames the finishing taps
            // took.
            Assert.InRange(left, 17f, 19f);
            // The expected score is the time left times 10000 / 2.25, truncated: 18 seconds left
            // gives 80000.
            Assert.Equal(("Star Score Result 3 Star", ((int)(left * 10000f / 2.25f)).ToString()), ArcadeScene.Result());
        }

        [Fact]
        public void ButtonMashingCatchingThePaperScoresAndLettingItGoGivesNoStar()
        {
            var scene = ButtonMashingScene.Build(RivalType.Paper);
            scene.Ui.Play();
            // With the paper rival, 56 taps are past the 50 that finish, so the result should
            // appear within 15 seconds of play.
            scene.Mash(56);
            Assert.True(Engine.RunUntil(() => ArcadeScene.Result().Name != null, 15f));
            Assert.Equal("Star Score Result 3 Star", ArcadeScene.Result().Name);

            // The engine is reset and the scene rebuilt, so the second run starts from nothing
            // left over by the first.
            Engine.Reset();
            scene = ButtonMashingScene.Build(RivalType.Paper);
            scene.Ui.Play();
            // Twenty taps fall short of the finish, so the race runs out and shows zero stars and
            // a score of "0".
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
            // Lane 2 sits at y -2, because the builder places lanes at y 2, 0 and -2.
            Assert.Equal(scene.Lanes[2].position.y, scene.Player.transform.position.y);
            // Releasing the up arrow key, followed by one frame, should bring the player back up
            // to lane 1 at y 0.
            Input.Release(KeyCode.UpArrow);
            Engine.Frame();
            Assert.Equal(scene.Lanes[1].position.y, scene.Player.transform.position.y);

            int before = scene.Score;
            Engine.Run(1f);
            // One second of running is expected to add about 200 points. The range allows for
            // frame timing.
            Assert.InRange(scene.Score - before, 195, 205);
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Coin>() != null, 5f));
            before = scene.Score;
            // Touching a coin by hand raises the player's trigger and should add exactly 50
            // points.
            scene.Touch(Object.FindObjectOfType<Coin>().gameObject);
            Assert.Equal(before + 50, scene.Score);

            // RunnerScene.RunUntil moves the player's body by its velocity each frame, so the run
            // can carry on to the goal past the 1000-point finish.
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
            // The test spawns its own rock from the crash prefab instead of waiting for one.
            scene.Touch(Object.Instantiate(scene.Crash));
            int score = scene.Score;
            Engine.Run(1f);
            // After the crash the score must stay frozen for a further second.
            Assert.Equal(score, scene.Score);
            // About 2 seconds at roughly 200 points a second is about 400, which lies between the
            // 30% (300) and 60% (600) thresholds, hence one star.
            Assert.Equal(("Star Score Result 1 Star", score.ToString()), ArcadeScene.Result());
        }
    
        [Fact]
        public void MazePressingPushesThePlayerAndCollectingEveryGoalScoresTimeCatsAndGoals()
        {
            var scene = MazeScene.Build(60f);
            scene.Ui.Play();
            Assert.Equal(3, Object.FindObjectsOfType<GoalItem>().Length);
            // A press at the right screen edge, at mid height, should push the player right with
            // no vertical speed.
            var push = scene.Press(new Vector2(Screen.width, Screen.height / 2f));
            Assert.True(push.x > 5f && Mathf.Abs(push.y) < 0.01f);

            var goals = Object.FindObjectsOfType<GoalItem>();
            scene.Collect(goals[0]);
            scene.Collect(goals[1]);
            // Cats come every second and expand power-ups every two seconds, so 3 seconds of play
            // is enough for one of each.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<SpaceCat>() != null && Object.FindObjectOfType<PowerUp>() != null, 3f));
            scene.Collect(Object.FindObjectOfType<SpaceCat>());
            scene.Collect(Object.FindObjectOfType<PowerUp>());
            Engine.Frame();
            Assert.True(scene.Player.IsExpanded);
            // Two of the three goals are caught, so no result yet.
            Assert.Null(ArcadeScene.Result().Name);

            scene.Collect(goals[2]);
            Engine.Frame();
            int timeLeft = (int)scene.Timer.GetCurrentTimer();
            Assert.InRange(timeLeft, 55, 59);
            // 8000 / 3 is integer division, giving 2666, so three goals add 7998. With 57 seconds
            // left the expected score is 570 + 150 + 7998 = 8718.
            Assert.Equal(("Star Score Result 3 Star", (timeLeft * 10 + 150 + 3 * (8000 / 3)).ToString()), ArcadeScene.Result());
        }

        [Fact]
        public void MazePressingBesideThePlayerAwayFromTheMiddlePushesItThatWay()
        {
            var scene = MazeScene.Build(60f);
            scene.Ui.Play();
            var body = scene.Player.GetComponent<Rigidbody2D>();
            scene.Press(new Vector2(Screen.width, Screen.height / 2f));
            // The engine moves the body by its velocity until it stops, the camera following it.
            Assert.True(Engine.RunUntil(() => { body.transform.position += (Vector3)(body.velocity * Time.deltaTime); return body.velocity == Vector2.zero; }, 3f));
            Assert.True(body.transform.position.x > 3f);

            // Just left of the player on screen, still right of where the field's middle shows.
            var push = scene.Press(new Vector2(Screen.width / 2f - 100f, Screen.height / 2f));
            Assert.True(push.x < -5f && Mathf.Abs(push.y) < 0.01f);
        }

        [Fact]
        public void MazeTimeRunningOutScoresOnlyTheGoalsCaught()
        {
            var scene = MazeScene.Build(5f);
            scene.Ui.Play();
            scene.Collect(Object.FindObjectOfType<GoalItem>());
            // The 5-second timer runs out with one goal caught, giving one star and a score of
            // 2666.
            Assert.True(Engine.RunUntil(() => ArcadeScene.Result().Name != null, 6f));
            Assert.Equal(("Star Score Result 1 Star", (8000 / 3).ToString()), ArcadeScene.Result());
        }
    
        [Fact]
        public void CraneBringsBackWhatTheClawGrabsBouncesOffObstaclesAndShowsTheResultAtTimeUp()
        {
            var scene = CraneScene.Build();
            scene.Ui.Play();
            Assert.True(scene.FireAt(scene.Spawned("Apple")));
            Assert.True(scene.Claw.IsOnReverse);
            // BringBack raises the contacts of the claw and the apple it holds with the crane's
            // base and pendulum.
            Assert.True(scene.BringBack());
            Assert.Equal("90", ArcadeScene.ScoreText(scene.Game, "_score"));

            float before = scene.Timer.GetCurrentTimer();
            var rock = scene.Spawned("Rock");
            Assert.True(scene.FireAt(rock));
            Assert.True(scene.Claw.IsOnReverse);
            // The rock's -5 seconds, plus FireAt's 0.5-second wait and its up to 1 second of
            // reach, make a drop of between 5 and 6.5 seconds.
            Assert.InRange(before - scene.Timer.GetCurrentTimer(), 5f, 6.5f);
            Assert.True(scene.BringBack());
            // After the rock bounce the claw comes back holding nothing, and the score stays at
            // "90".
            Assert.Null(scene.Claw.GetComponentInChildren<PickupController>());
            Assert.Equal("90", ArcadeScene.ScoreText(scene.Game, "_score"));

            Assert.True(Engine.RunUntil(() => ArcadeScene.Result().Name != null, 30f));
            // Thresholds of 90, 180 and 270 come from a maximum of 300, so 90 points is one star.
            Assert.Equal(("Star Score Result 1 Star", "90"), ArcadeScene.Result());
        }

        [Theory]
        [InlineData("Claw Up", 15f, 1f)]
        [InlineData("Pendulum Up", 10f, 3f)]
        public void CranePowerUpBroughtBackSpeedsUpTheClawOrTheSwing(string powerUp, float clawSpeed, float swingSpeed)
        {
            var scene = CraneScene.Build();
            scene.Ui.Play();
            var item = scene.Spawned(powerUp);
            Assert.True(scene.FireAt(item));
            Assert.True(scene.BringBack());
            // The claw-up power-up should set the claw speed to 15 and leave the swing at 1. The
            // pendulum-up power-up should leave the claw at 10 and set the swing to 3.
            Assert.Equal(clawSpeed, Host.Get<float>(scene.Claw, "_speed"));
            Assert.Equal(swingSpeed, scene.Pendulum.RotationSpeed);
            // The brought-back power-up is expected to be destroyed, which Unity's == reports as
            // null.
            Assert.True(item == null);
        }
    }
}
