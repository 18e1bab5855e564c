using GARRETRA;
using GARRETRA.PAC;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EpisodeTests : GameTest
    {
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
