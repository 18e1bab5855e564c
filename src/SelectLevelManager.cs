/*
 * Level selection scene controller that switches to landscape on Start, and whose Back loads the
 * MainMenu scene synchronously without the loading screen or a fade.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GARRETRA
{
    public class SelectLevelManager : MonoBehaviour
    {
        [SerializeField] private AudioDetail _bgm;

        private void Start()
        {
            ScreenManager.ChangeScreenToLandscape();
        }

        private void OnDestroy()
        {
            _bgm = null;
        }

        public void Back()
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
}
