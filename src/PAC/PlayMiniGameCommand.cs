/*
 * Fungus command that loads a mini game by id and switches to its scene. OnEnter sets
 * GameManager.Exit and disables the reminder before loading. Online mini games are downloaded
 * through AssetBundleManager first; offline ones go straight to the success path. The success path
 * sets GameData's level configuration, current mini game and resume scene and block, records the
 * player's position and loads the mini game scene. Only a download failure undoes the flags,
 * closes the loading panel and continues the block. Unlike the comic command, loading starts in
 * the same frame with no coroutine.
 */
using com.kleberswf.lib.core;
using Fungus;
using GARRETRA.AssetBundleSystem;
using GARRETRA.Content;
using GARRETRA.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick",
                 "PlayMiniGame",
                 "Load Mini Game")]
    public class PlayMiniGameCommand : Command
    {
        public string _title;
        [BlockName]
        public string _onDoneBlock;
        public string NextSceneCurrentBlock;
        public string _nextScene;
        public bool _backToPreviousScene = true;

        public PlayMiniGameCommand()
        {
        }

        public override void OnEnter()
        {
            Debug.LogFormat("PlayMiniGameCommand");
            GameManager.Instance.Exit = true;
            UIGeneral.Instance.Reminder.CanOpenReminder = false;      
            LoadMiniGame();
        }

        void LoadMiniGame()
        {
            UIGeneral.Instance.Loading.ShowLoadingPanel(true);
            MiniGameData selectedMiniGame = null;
            selectedMiniGame = ContentDataManager.Instance.GetMiniGameById(_title);

            // An unknown id is logged and replaced by the mini game at index 0, so a bad id does
            // not end the command early.
            if (selectedMiniGame == null)
            {
                Debug.LogErrorFormat("Failed Play Mini Game, {0} Is Not Found, System Will Play Default Mini Game", _title);
                selectedMiniGame = ContentDataManager.Instance.GetMiniGame(0);
            }

            if (selectedMiniGame.Online)
            {
                AssetBundleManager.Instance.LoadMiniGame(selectedMiniGame, true, false);
                AssetBundleManager.Instance.StartDownload(() =>
                {
                    OnLoadMiniGameSuccess(selectedMiniGame);
                },
                OnLoadAssetBundleFail);
            }
            else
            {  
                OnLoadMiniGameSuccess(selectedMiniGame);
            }
        }

        void OnLoadMiniGameSuccess(MiniGameData selectedMiniGame)
        {
            // An online mini game with an empty ConfigurationIdentifier leaves
            // GameData.LevelConfiguration holding whatever value it had before.
            if (selectedMiniGame.Online)
            {
                if (!string.IsNullOrEmpty(selectedMiniGame.ConfigurationIdentifier))
                {
                    AssetBundle _levelConfigAssetBundle = AssetBundleManager.Instance.GetAssetBundle(selectedMiniGame.AssetBundleNameForLevelConfiguration.Name);
                    // Gets the level-configuration bundle from AssetBundleManager by name, then
                    // loads the asset named "LevelConfiguration" from it as a ScriptableObject.
                    GameData.Instance.LevelConfiguration = _levelConfigAssetBundle.LoadAsset<ScriptableObject>("LevelConfiguration");
                }
            }
            else
            {
                GameData.Instance.LevelConfiguration = ContentDataManager.Instance.GetMiniGameLevelConfiguration(selectedMiniGame);
            }

            GameData.Instance.CurrentMiniGame = selectedMiniGame;
            // True resumes in the current scene at _onDoneBlock; false resumes in _nextScene at
            // NextSceneCurrentBlock.
            GameData.Instance.NextSceneLoaded = _backToPreviousScene ? SceneManager.GetActiveScene().name : _nextScene;
            GameData.Instance.OnMiniGameDoneBlock = _backToPreviousScene ? _onDoneBlock : NextSceneCurrentBlock;
            GameData.Instance.TempProgress.RecordCharacterData(PlayerController.Instance.gameObject.name, SceneManager.GetActiveScene().name, PlayerController.Instance.transform.position, PlayerController.Instance.FaceDirectionIsRight);

            // No Continue here; the block stays on this command while the scene changes.
            UIGeneral.Instance.Loading.LoadScene(selectedMiniGame.SceneName, true);
        }

        void OnLoadAssetBundleFail()
        {
            Debug.LogError("Load Mini Game Error");
            // Stops any coroutine running on this command before handing control back.
            StopAllCoroutines();     
            UIGeneral.Instance.Loading.CloseLoadingPanel();
            GameManager.Instance.Exit = false;
            UIGeneral.Instance.Reminder.CanOpenReminder = true;
            Continue();
        }

        public override string GetSummary()
        {
            return string.Format("Play Mini Game : {0}, Back To Previous : {1}", _title, _backToPreviousScene);
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
