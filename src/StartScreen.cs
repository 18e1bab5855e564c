/*
 * Switches the screen to landscape on start; StartGame replaces the current scene with the Story
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GARRETRA.Story;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    public class StartScreen : MonoBehaviour
    {
        [SerializeField] private AudioDetail _bgm;

        void Start()
        {
            ScreenManager.ChangeScreenToLandscape();
        }

        public void StartGame()
        {
            SceneManager.LoadScene("Story");
        }
    }
}
