using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// Runs an episode scene: loads the saved state of its objects, runs its flowchart from the
    /// saved or first block and routes the clicks on mission objects and doors.
    /// </summary>
    public class GameManager : Singleton<GameManager>
    {
        /// <summary>
        /// Forgets the progress kept in the episode's scenes, so the next start begins at the
        /// first block with every object as the scene holds it.
        /// </summary>
        public static void ResetTemporaryProgressInEpisode(EpisodeData episode)
        {
            foreach (string sceneName in episode.SceneNames)
            {
                PlayerPrefs.DeleteKey(PlayerPrefsKey.HasResetState(sceneName));
                PlayerPrefs.DeleteKey(PlayerPrefsKey.CurrentBlock(sceneName));
                PlayerPrefs.DeleteKey(PlayerPrefsKey.CameraOrthographicSize(sceneName));
                PlayerPrefs.DeleteKey(PlayerPrefsKey.CameraTarget(sceneName));
            }
            PlayerPrefs.Save();
        }
    }
}
