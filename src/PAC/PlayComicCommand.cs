/*
 * Fungus command that loads a comic by id and switches to its scene. OnEnter sets
 * GameManager.Exit, disables the reminder and starts a coroutine. The coroutine shows the loading
 * panel, waits a frame and looks up the comic in ContentDataManager. Online comics are downloaded
 * through AssetBundleManager first; offline ones go straight to the success path. The success path
 * unlocks the comic, stores the resume scene and block in GameData, records the player's position
 * and loads the comic scene. The not-found and download-failure paths undo the flags, close the
 * panel and continue.
 */
using System.Collections;
using System.Collections.Generic;
using Fungus;
using UnityEngine;
using com.kleberswf.lib.core;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using GARRETRA.AssetBundleSystem;
using GARRETRA.Data;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick",
                 "PlayComic",
                 "Load Comic")]
    public class PlayComicCommand : Command
    {
        public string _title;
        [BlockName]
        public string _onDoneBlock;
        public string NextSceneCurrentBlock;
        public string _nextScene;
        /// <summary>
        /// True resumes in the current scene at _onDoneBlock; false resumes in _nextScene at
        /// NextSceneCurrentBlock.
        /// </summary>
        public bool _backToPreviousScene = true;

        public PlayComicCommand()
        {
        }

        public override void OnEnter()
        {
            GameManager.Instance.Exit = true;
            UIGeneral.Instance.Reminder.CanOpenReminder = false;
            StartCoroutine(LoadComic());
        }

        IEnumerator LoadComic()
        {
            UIGeneral.Instance.Loading.ShowLoadingPanel(true);
            // Waiting one frame gives Unity a chance to draw the loading panel before the lookup
            // and any download start.
            yield return null;

            ComicData selectedComic = ContentDataManager.Instance.GetComicById(_title);
            if(selectedComic != null)
            {
                if (selectedComic.Online)
                {
                    AssetBundleManager.Instance.LoadComic(selectedComic, true, false);
                    AssetBundleManager.Instance.StartDownload(() =>
                    {
                        OnLoadAssetBundleSuccess(selectedComic);
                    },
                    OnLoadAssetBundleFail);
                }
                else
                {
                    OnLoadAssetBundleSuccess(selectedComic);
                }
            }
            else
            {
                Debug.LogErrorFormat("Selected Mini Game : {0}", selectedComic);
                UIGeneral.Instance.Loading.CloseLoadingPanel();
                GameManager.Instance.Exit = false;
                UIGeneral.Instance.Reminder.CanOpenReminder = true;
                Continue();
            }
        }

        void OnLoadAssetBundleSuccess(ComicData selectedComic)
        {
            // Unlock and save happen only while IsFound is false; once the comic is found, this
            // step changes nothing.
            if (!GameData.Instance.TempProgress.EpisodeProgress.Comic.IsFound)
            {
                GameData.Instance.TempProgress.EpisodeProgress.Comic.IsLock = false;             
                PlayerDataManager.Instance.SaveComicUnlocked(GameData.Instance.TempProgress.ArcProgress.MongoId, GameData.Instance.TempProgress.EpisodeProgress.Id);
            }
            GameData.Instance.CurrentComic = selectedComic;
            // Example: with _backToPreviousScene true in a scene named "Town", NextSceneLoaded
            // becomes "Town" and OnMiniGameDoneBlock becomes _onDoneBlock.
            GameData.Instance.NextSceneLoaded = _backToPreviousScene ? SceneManager.GetActiveScene().name : _nextScene;
            GameData.Instance.OnMiniGameDoneBlock = _backToPreviousScene ? _onDoneBlock : NextSceneCurrentBlock;
            GameData.Instance.TempProgress.RecordCharacterData(PlayerController.Instance.gameObject.name, SceneManager.GetActiveScene().name, PlayerController.Instance.transform.position, PlayerController.Instance.FaceDirectionIsRight);
            // The success path does not call Continue; the block stays on this command while the
            // scene changes.
            UIGeneral.Instance.Loading.LoadScene(selectedComic.SceneName, true);
        }

        void OnLoadAssetBundleFail()
        {
            Debug.LogError("Load Mini Game Error");
            // Stops any coroutine still running on this command before handing control back to the
            // block.
            StopAllCoroutines();
            UIGeneral.Instance.Loading.CloseLoadingPanel();
            GameManager.Instance.Exit = false;
            UIGeneral.Instance.Reminder.CanOpenReminder = true;
            Continue();
        }

        public override string GetSummary()
        {
            return string.Format("Play Comic : {0}, Back To Previous : {1}", _title, _backToPreviousScene);
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
