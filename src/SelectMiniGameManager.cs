/*
 * Mini game selection scene controller. It forces landscape in Awake, calls FadeScreen.FadeOut on
 * Start, and returns to the MainMenu2 scene after the FadeIn delay, either on Escape or through
 * BackToMainMenu.
 */
using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GARRETRA
{
    public class SelectMiniGameManager : MonoBehaviour
    {
        [SerializeField] private Button[] _buttonList;

        private void Awake()
        {
            ScreenManager.ChangeScreenToLandscape();
            Init();
        }

        private void Start()
        {
            Singleton<FadeScreen>.Instance.FadeOut();
        }

        private void Update()
        {
            // On Android, Unity reports the back button as Escape, so it also triggers the return.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                BackToMainMenu();
            }
        }

        private void OnDestroy()
        {
            _buttonList = null;
        }

        private void Init()
        {
            LoadData();
        }

        private void LoadData()
        {
            
        }

        public void LoadGame(int id)
        {
            
        }

        public void BackToMainMenu()
        {
            StartCoroutine(DoBackToMainMenu());
        }

        private IEnumerator DoBackToMainMenu()
        {
            // The value returned by FadeIn is used as the wait in seconds, so the scene only
            // switches after that delay.
            yield return new WaitForSeconds(Singleton<FadeScreen>.Instance.FadeIn());
            SceneManager.LoadScene("MainMenu2");
        }
    }
}
