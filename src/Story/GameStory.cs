/*
 * Story step that leaves the sequence by loading the scene named by _sceneName's ToString.
 */
using UnityEngine.SceneManagement;

namespace GARRETRA.Story
{
    public class GameStory : Story
    {
        [UnityEngine.SerializeField] private SceneDictionary _sceneName = null;

        public override void StartStory()
        {
            SceneManager.LoadScene(_sceneName.ToString());
        }
    }
}
