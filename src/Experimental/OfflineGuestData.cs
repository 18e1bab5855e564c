using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.Experimental
{
    /// <summary>
    /// The guest's progress, kept on the device without an account: the first arc only, the one
    /// a guest may play (the menu opens it for the guest).
    /// </summary>
    public class OfflineGuestData
    {
        private static OfflineGuestData _instance;

        public static OfflineGuestData Instance { get { return _instance ?? (_instance = new OfflineGuestData()); } }

        /// <summary>
        /// The progress of the content's first arc.
        /// </summary>
        public PlayerProgress.ArcProgress guestArcProgress
        {
            get { return Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcDataOnIndex(0); }
        }

        /// <summary>
        /// Logs that the guest plays when no account is logged on.
        /// </summary>
        public void Test()
        {
            if (!Singleton<PlayerDataManager>.Instance.IsLogOn)
                Debug.Log("Offline guest data: the guest plays");
        }

        public PlayerProgress.EpisodeProgress GetEpisodeById(string episodeId)
        {
            PlayerProgress.ArcProgress progress = guestArcProgress;
            return progress == null ? null : progress.GetEpisodeProgress(episodeId);
        }
    }
}
