using System.Collections.Generic;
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

        public ComicData CurrentComic { get; set; }

        /// <summary>
        /// 1 while no account is logged in (the guest plays offline), 0 once one is; kept under
        /// "GuestMode".
        /// </summary>
        public int GuestMode { get; set; }

        /// <summary>
        /// 1 once the player was asked for a review; kept under "ReviewStatus".
        /// </summary>
        public int ReviewStatus { get; set; }

        public bool TrialVersion { get; set; }

        /// <summary>
        /// True while the first episode is played as the tutorial.
        /// </summary>
        public bool Tutorial { get; set; }

        public bool LogoutMode { get; set; }
        public bool IsDoingGoogleLogin { get; set; }
        public bool IsDoingPurchase { get; set; }

        /// <summary>
        /// Set when a guest is sent to log in first; the store or the voucher opens after login.
        /// </summary>
        public bool OpenIAPAfterLogin { get; set; }
        public bool OpenVoucherAfterLogin { get; set; }

        public int UnlockedPaidSeasonCount { get; set; }

        /// <summary>
        /// Addresses the announcements link to, as the server's announcement list gives them.
        /// </summary>
        public string HomePageURL { get; set; }
        public List<string> WAAddressURL { get; set; } = new List<string>();
        public List<string> OnlineShopAddressURL { get; set; } = new List<string>();

        public PlayerProgress.MiniGameGrindingProgress CurrentMiniGameGrindingProgress
        {
            get { return Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetMiniGameGrindingProgress(CurrentMiniGame.MongoId); }
        }
    }
}
