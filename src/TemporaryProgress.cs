using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// Progress of the episode being played, kept while the player leaves it for a mini-game or a
    /// comic and returns.
    /// </summary>
    public class TemporaryProgress
    {
        public EpisodeData EpisodeData { get; set; }
        public bool HasCompletedEpisode { get; set; }

        /// <summary>
        /// The episode scene a mini-game or comic was started from.
        /// </summary>
        public string LastSceneLoaded { get; set; }

        /// <summary>
        /// The block the episode's flowchart resumes at when the scene loads again.
        /// </summary>
        public void RecordCurrentBlockData(string sceneName, string block)
        {
            PlayerPrefs.SetString(PlayerPrefsKey.CurrentBlock(sceneName), block);
        }
    }
}
