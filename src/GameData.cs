using com.kleberswf.lib.core;
using GARRETRA.Data;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// State shared by every scene for the length of a session.
    /// </summary>
    public class GameData : Singleton<GameData>
    {
        private readonly TemporaryProgress _tempProgress = new TemporaryProgress();

        public bool AutoDialog { get; set; }

        /// <summary>
        /// Scene the loading screen goes to when a scene asks for its main panel; empty means the
        /// active scene.
        /// </summary>
        public string NextSceneLoaded { get; set; }

        public SceneType CurrentSceneType { get; set; }

        /// <summary>
        /// Kind of scene the player came from, read by the main menu to pick its first screen.
        /// </summary>
        public SceneType LastSceneType { get; set; }

        public TemporaryProgress TempProgress { get { return _tempProgress; } }

        public MiniGameData CurrentMiniGame { get; set; }

        /// <summary>
        /// Level configuration of the mini-game being started.
        /// </summary>
        public ScriptableObject LevelConfiguration { get; set; }

        /// <summary>
        /// Block the episode resumes at once the mini-game started from it is done.
        /// </summary>
        public string OnMiniGameDoneBlock { get; set; }

        /// <summary>
        /// True while the mini-game is played inside an episode rather than replayed from the menu.
        /// </summary>
        public bool IsMiniGamePAC
        {
            get { return TempProgress.EpisodeData != null && !string.IsNullOrEmpty(TempProgress.EpisodeData.Title); }
        }

        public int MinigamePlayCount { get; set; }
        public bool ShowReviewOnLoad { get; set; }
        public int LastMiniGameStar { get; set; }

        public PlayerProgress.MiniGameGrindingProgress CurrentMiniGameGrindingProgress
        {
            get { return Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetMiniGameGrindingProgress(CurrentMiniGame.MongoId); }
        }
    }
}
