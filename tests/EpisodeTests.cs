using GARRETRA;
using GARRETRA.PAC;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EpisodeTests : GameTest
    {
        [Fact]
        public void TappingTheGroundWalksThePlayerThereShowingTheMarkUntilArrival()
        {
            var scene = EpisodeScene.Build();
            Engine.Frame();

            scene.Tap(new Vector3(4, 2, 0));
            Engine.Frame();

            Assert.True(scene.Mark.activeSelf);
            Assert.Equal(new Vector2(4, 2), (Vector2)scene.Mark.transform.position);
            Assert.True(Engine.RunUntil(() => !scene.Mark.activeSelf, 5f));
            Assert.Equal(new Vector2(4, 2), (Vector2)scene.Player.transform.position);
        }

        [Fact]
        public void TappingAMissionBalloonWalksThePlayerThereAndCompletingTheMissionRunsItsSuccessBlock()
        {
            var scene = EpisodeScene.Build();
            scene.Block("Lamp Clicked", scene.Command<SetCompleteMainMissionCommand>("_missionId", "Light", "_missionObjectIndex", 0));
            scene.Block("Lit", scene.Noted());
            Engine.Frame();

            scene.Tap(scene.Lamp.transform.Find("Balloon").position);
            var walkTarget = scene.Lamp.transform.Find("Walk Target").position;
            Assert.True(Engine.RunUntil(() => (Vector2)scene.Player.transform.position == (Vector2)walkTarget, 5f));
            Assert.Empty(scene.Ran);

            scene.PlayerReaches(scene.Lamp);
            Engine.Run(0.5f);

            Assert.Equal(new[] { "Lit" }, scene.Ran);
            Assert.False(scene.Lamp.Active);
            Assert.True(scene.Mission.MissionObjects[0].Complete);
        }

        [Fact]
        public void StartingAnEpisodeAgainForgetsTheBlockSavedInEachOfItsScenes()
        {
            var episode = new EpisodeData { Id = "Ep", SceneNames = new[] { "Room A", "Room B" } };
            GameData.Instance.TempProgress.RecordCurrentBlockData("Room A", "Talk");
            GameData.Instance.TempProgress.RecordCurrentBlockData("Room B", "Leave");

            GameManager.ResetTemporaryProgressInEpisode(episode);

            Assert.False(PlayerPrefs.HasKey(PlayerPrefsKey.CurrentBlock("Room A")));
            Assert.False(PlayerPrefs.HasKey(PlayerPrefsKey.CurrentBlock("Room B")));
        }
    }
}
