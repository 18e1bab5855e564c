/*
 * Two helpers that use the UIGeneral loading screen to load the scene stored in
 * GameData.NextSceneLoaded, or to reload the current scene when none is set; both methods have
 * identical bodies.
 */
using com.kleberswf.lib.core;
using UnityEngine.SceneManagement;

namespace GARRETRA
{
    public static class SceneManagerExtensionMethods
    {
        public static void GoToMainPanel()
        {
            // Null and empty both count as unset and fall back to the active scene's name.
            if (string.IsNullOrEmpty(Singleton<GameData>.Instance.NextSceneLoaded))
            {
                Singleton<UIGeneral>.Instance.Loading.LoadScene(SceneManager.GetActiveScene().name);
            }
            else
            {
                Singleton<UIGeneral>.Instance.Loading.LoadScene(Singleton<GameData>.Instance.NextSceneLoaded);
            }
        }

        public static void GoToStory()
        {
            if (string.IsNullOrEmpty(Singleton<GameData>.Instance.NextSceneLoaded))
            {
                Singleton<UIGeneral>.Instance.Loading.LoadScene(SceneManager.GetActiveScene().name);
            }
            else
            {
                Singleton<UIGeneral>.Instance.Loading.LoadScene(Singleton<GameData>.Instance.NextSceneLoaded);
            }
        }
    }
}
