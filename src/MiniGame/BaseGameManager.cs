/*
 * Shared flow for a minigame scene that subclasses customise through the OnStart,
 * OnTutorialClosed, OnCountDownCompleted and OnExit hooks. Awake marks the scene type, builds the
 * countdown UI and wires the tutorial, exit and pause buttons. Start sends analytics, plays the
 * music and freezes time. It then shows the tutorial or goes straight to the countdown, and
 * gameplay begins when OnCountDownCompleted runs. A subclass ends a round by calling
 * ShowResultPanel. From there the Next, Retry and Exit buttons lead through one _enableAction
 * guard to a scene change. Time.timeScale acts as the pause gate: it is 0 during the tutorial, the
 * countdown and the pause dialog.
 */
using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using com.kleberswf.lib.pattern.factory;
using GARRETRA.AssetBundleSystem;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GARRETRA.MiniGame
{
    public abstract class BaseGameManager : MonoBehaviour
    {
        [Header ("Base Game Manager")]
        [SerializeField]
        protected bool _isShowTutorial;
        [SerializeField]
        protected bool _isSkipCountDown;
        [SerializeField]
        protected AudioDetail _bgm;
        [SerializeField]
        protected Canvas _UICanvas;
        [SerializeField]
        private Button _pauseButton;

        protected UITutorial _tutorial;
        protected Animator _countDownAnim;
        protected StarPanelScoreView _result;
        protected bool _isGamePaused;
        protected FadeScreen _fadeScreen;
        protected bool _isNext;
        protected bool _isFinished;
        /// <summary>
        /// Set to false while a scene change or result reward is in progress; it blocks Escape
        /// pausing and repeated Retry, Next or Exit calls.
        /// </summary>
        protected bool _enableAction;

        private bool _hasTutorialClosed;
        private AnimationEventBroadcaster _countDownBroadcaster;

        public Canvas UICanvas
        {
            get { return _UICanvas; }
            set { _UICanvas = value; }
        }

        #region UNITY CALLBACKS

        protected virtual void Awake()
        {
            _enableAction = true;
            _hasTutorialClosed = false;

            // A Comic marker from the previous scene is kept; any other value is replaced with
            // MiniGame.
            if (Singleton<GameData>.Instance.LastSceneType != SceneType.Comic)
            {
                Singleton<GameData>.Instance.LastSceneType = SceneType.MiniGame;
            }

            Singleton<UIGeneral>.Instance.Touch();

            // The scene must contain a StandaloneInputModule, because its forceModuleActive is set
            // without a null check.
            StandaloneInputModule inputModule = FindObjectOfType<StandaloneInputModule> ();
            inputModule.forceModuleActive = true;

            // InitUI must run before SetActionButtons, which uses the _tutorial it finds.
            InitUI ();
            SetActionButtons ();

			Singleton<ContentDataManager>.Instance.UnloadUnusedResources();

            // Clearing the listeners first means a click triggers OnPaused exactly once.
            _pauseButton.onClick.RemoveAllListeners ();
            _pauseButton.onClick.AddListener (() => {
            	OnPaused();
            });
        }

        private void Start()
        {
            // An episode with a title means the minigame is part of a story; otherwise it is
            // played from the menu, and the exit dialog text and analytics event differ between
            // the two.
            if (Singleton<GameData>.Instance.TempProgress.EpisodeData != null && !string.IsNullOrEmpty(Singleton<GameData>.Instance.TempProgress.EpisodeData.Title))
            {
                Singleton<UIGeneral>.Instance.Exit.InitView("Lewati minigame?", "Kamu tidak akan mendapat bintang jika melewati minigame");
                Singleton<AnalyticsManager>.Instance.StoryProgress(Singleton<GameData>.Instance.TempProgress.EpisodeData.Id, SceneManager.GetActiveScene().name);
            }
            else
            {
                Debug.Log("Grinding");
                Singleton<UIGeneral>.Instance.Exit.InitView("Kembali ke menu?", string.Empty);
                if (Singleton<GameData>.Instance.CurrentMiniGame != null)
                {
                    Singleton<AnalyticsManager>.Instance.PlayMiniGameGrinding(Singleton<GameData>.Instance.CurrentMiniGame.Id);
                }
                else
                {
                    Debug.LogError("Failed send play mini game event, curret mini game data is null");
                }
            }

            // A one-shot flag: it is cleared as soon as the event is sent, so the event fires only
            // in the first minigame after finishing an episode.
            if ( Singleton<GameData>.Instance.TempProgress.HasCompletedEpisode )
            {
                Singleton<GameData>.Instance.TempProgress.HasCompletedEpisode = false;
                Singleton<AnalyticsManager>.Instance.AfterEpisode("MiniGames");
            }

            // Every Reporter object found in the scene is destroyed.
            Reporter[] index = FindObjectsOfType<Reporter> ();
            if (index != null && index.Length > 0)
            {
                foreach (Reporter go in index)
                {
                    Destroy (go.gameObject);
                }
            }

            Singleton<AudioManager>.Instance.PlayBGM(_bgm);
            _isGamePaused = false;
            OnStart();
            // Time is frozen after OnStart, so subclass setup runs before gameplay is held until
            // the countdown ends.
            Time.timeScale = 0f;

            if (Singleton<GameData>.Instance.CurrentMiniGame != null
                && !string.IsNullOrEmpty(Singleton<GameData>.Instance.CurrentMiniGame.Id))
            {
                // Plays are counted per child and per minigame. The tutorial shows while the
                // stored count is below 3, and each such play adds one. For example, a stored 2
                // shows the tutorial and stores 3, and the next play skips it. Skipping the
                // tutorial also forces the countdown on. Without a current minigame, the inspector
                // flags are used as they are.
                int gameCount = PlayerPrefs.GetInt(
                    PlayerPrefsKey.HasMiniGamePlayed(
                        Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id, 
                        Singleton<GameData>.Instance.CurrentMiniGame.Id
                    ), 0);
                _isShowTutorial = gameCount < 3;
                if (_isShowTutorial)
                {
                    gameCount++;
                    PlayerPrefs.SetInt(
                        PlayerPrefsKey.HasMiniGamePlayed(
                            Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id, 
                            Singleton<GameData>.Instance.CurrentMiniGame.Id
                        ), gameCount);
                }
                else
                {
                    _isSkipCountDown = false;
                }
            }

            if (_isShowTutorial)
            {
                OpenTutorial();
            }
            else
            {
                _hasTutorialClosed = true;
                OnTutorialClosed();
                // The no-countdown path does by hand what the countdown's completion event would
                // do: it restores time, removes the countdown and starts play.
                if (_isSkipCountDown)
                {
                    Time.timeScale = 1;
                    if (_countDownAnim != null)
                    {
                        Destroy(_countDownAnim.gameObject);
                    }
                    OnCountDownCompleted();
                }
                else
                {
                    // The countdown animation reports its end through the broadcaster event
                    // handled in OnAnimEventRaises.
                    _countDownAnim.SetTrigger("Play");
                }
            }

            Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
            Singleton<GameData>.Instance.CurrentSceneType = SceneType.MiniGame;
        }

        protected virtual void OnStart() { }

        protected virtual void OnCountDownCompleted() { }

        protected virtual void OnTutorialClosed() { }

        protected virtual void Update()
        {
            // Escape toggles pause only while actions are enabled and no result panel exists.
            if (_enableAction && Input.GetKeyUp(KeyCode.Escape) && _result == null)
            {
                if (!_isGamePaused)
                {
                    OnPaused();
                }
                else
                {
                    OnResumed();
                }
            }

            // Keypad 0 to 3 show the result panel at once with score 0 and that many stars.
            if (Input.GetKeyUp(KeyCode.Keypad0))
            {
                ShowResultPanel(0, 0);
            }
            else if (Input.GetKeyUp(KeyCode.Keypad1))
            {
                ShowResultPanel(0, 1);
            }
            else if (Input.GetKeyUp(KeyCode.Keypad2))
            {
                ShowResultPanel(0, 2);
            }
            else if (Input.GetKeyUp(KeyCode.Keypad3))
            {
                ShowResultPanel(0, 3);
            }
        }

        protected virtual void OnPaused()
        {
            _isGamePaused = true;

            Singleton<UIGeneral>.Instance.Exit.Open();
            Singleton<AudioManager>.Instance.Pause();
            Singleton<AudioManager>.Instance.PlaySFX("select");
            Time.timeScale = 0f;
            // Disabling the animator freezes a running countdown until OnResumed enables it again.
            if (_countDownAnim != null && _countDownAnim.enabled)
            {
                _countDownAnim.enabled = false;
            }
        }

        protected virtual void OnResumed()
        {
            _isGamePaused = false;
            Singleton<UIGeneral>.Instance.Exit.Close();
            Singleton<AudioManager>.Instance.UnPause();
            Singleton<AudioManager>.Instance.PlaySFX("select");
            // Time resumes only when the tutorial is hidden and the countdown object is gone,
            // which happens after it completes or is skipped. Otherwise time stays at 0 and the
            // re-enabled countdown carries on.
            if (!_tutorial.Panel.activeInHierarchy && _countDownAnim == null)
            {
                Time.timeScale = 1f;
            }

            if (_countDownAnim != null && !_countDownAnim.enabled)
            {
                _countDownAnim.enabled = true;
            }
        }

        private void OnAnimEventRaises(string key)
        {
            Debug.LogFormat("OnAnimEventRaises : {0}", key);
            // Only the CountDownCompleted key is acted on; other keys are just logged.
            if (key == "CountDownCompleted")
            {
                Time.timeScale = 1f;
                OnCountDownCompleted();
                if (_countDownAnim != null)
                {
                    Destroy (_countDownAnim.gameObject);
                }
            }
        }

        protected virtual void OnDestroy()
        {
            _bgm = null;
            _UICanvas = null;
            _pauseButton = null;
        }
        #endregion

        #region LOCAL METHODS
        protected virtual void OnExit() { }
        #endregion

        #region UTILITIES

        private void InitUI()
        {
            _tutorial = FindObjectOfType<UITutorial>();
            // The countdown prefab comes from Resources and is parented to the UI canvas without
            // keeping its world position. Its button reopens the tutorial.
            GameObject countDown = Resources.Load("MiniGames/Count Down") as GameObject;
            GameObject countDownInstance = Instantiate(countDown);
            countDownInstance.name = countDown.name;
            countDownInstance.transform.SetParent (_UICanvas.transform, false);
            countDownInstance.transform.localScale = Vector3.one;
            _countDownAnim = countDownInstance.GetComponent<Animator>();
            _countDownAnim.GetComponent<AnimationEventBroadcaster>().OnEventRaises = OnAnimEventRaises;

            UIUtility.SetButtonAction(_countDownAnim.GetComponentInChildren<Button>(), OpenTutorialAgain);
        }

        private void SetActionButtons()
        {
            // The tutorial's confirm button closes the tutorial; the exit dialog's confirm button
            // leaves the minigame and its cancel button resumes play.
            _tutorial.SetConfirmTutorialBtn(CloseTutorial);
            Singleton<UIGeneral>.Instance.Exit.SetConfirmExitBtnAction(Exit);
            Singleton<UIGeneral>.Instance.Exit.SetCancelExitBtnAction(ResumeGame);
        }
        #endregion

        #region STATE METHODS

        private void SetCurrentSceneBlock()
        {
            Debug.LogFormat("LastScene : {0}, Block : {1}", Singleton<GameData>.Instance.TempProgress.LastSceneLoaded, Singleton<GameData>.Instance.OnMiniGameDoneBlock);
            Singleton<GameData>.Instance.TempProgress.RecordCurrentBlockData(Singleton<GameData>.Instance.TempProgress.LastSceneLoaded, Singleton<GameData>.Instance.OnMiniGameDoneBlock);
            // Clearing the block after recording it stops it from being recorded again on a later
            // exit.
            Singleton<GameData>.Instance.OnMiniGameDoneBlock = string.Empty;
            PlayerPrefs.Save();
        }

        private void ResumeGame()
        {
            OnResumed();
        }

        private void Retry()
        {
            if (!_enableAction)
            {
                return;
            }
            // Turning the guard off before the 0.5 second delay stops a second tap from starting
            // another reload.
            _enableAction = false;
            OnExit();
            StartCoroutine(DoRetry());
        }

        private void Next()
        {
            if (!_enableAction)
            {
                return;
            }
            _enableAction = false;
            OnExit();
            // _isNext makes the scene change go to the story; Exit leaves it false, so the scene
            // change goes to the main panel.
            _isNext = true;
            // WaitForSeconds in the scene-change coroutines runs on scaled time, so time has to be
            // unfrozen or the delay would never end when leaving from the paused dialog.
            Time.timeScale = 1;
            LoadNext();
        }

        private void Exit()
        {
            if (!_enableAction)
            {
                return;
            }
            _enableAction = false;
            OnExit();
            Time.timeScale = 1;
            LoadNext();
        }

        private void LoadNext()
        {
            Singleton<AssetBundleManager>.Instance.UnloadMiniGame(Singleton<GameData>.Instance.CurrentMiniGame);

            // A minigame that belongs to an episode records the block and reloads the episode
            // data. Other minigames update the play counter and change scene directly.
            if (Singleton<GameData>.Instance.IsMiniGamePAC)
            {
                SetCurrentSceneBlock();
                StartCoroutine(LoadEpisodeData ());
            }

            else
            {
                // The count goes 0, 1, 2, and each step is skipped while a review request is
                // pending. The call after reaching 2 resets the count to 0 and sets
                // ShowReviewOnLoad.
                if (Singleton<GameData>.Instance.MinigamePlayCount < 2)
                {
                    if (!Singleton<GameData>.Instance.ShowReviewOnLoad)
                    {
                        Singleton<GameData>.Instance.MinigamePlayCount++;
                    }
                }
                else
                {
                    Singleton<GameData>.Instance.MinigamePlayCount = 0;
                    if (!Singleton<GameData>.Instance.ShowReviewOnLoad)
                    {
                        Singleton<GameData>.Instance.ShowReviewOnLoad = true;
                    }
                }
                StartCoroutine(GoToNextScene());
            }
        }

        private IEnumerator LoadEpisodeData()
        {
            yield return new WaitForSeconds (.5f);
            Singleton<UIGeneral>.Instance.Exit.Close();
            Singleton<UIGeneral>.Instance.Loading.ShowLoadingPanel ();

            // Online episodes are loaded and downloaded first, and OnLoadEpisodeSuccess runs as
            // the download's success callback. Offline episodes skip straight to it.
            if (Singleton<GameData>.Instance.TempProgress.EpisodeData.Online)
            {
                Singleton<AssetBundleManager>.Instance.LoadEpisode(Singleton<GameData>.Instance.TempProgress.EpisodeData, true, true);
                Singleton<AssetBundleManager>.Instance.StartDownload (OnLoadEpisodeSuccess, null, null, true);
            }

            else
            {
                OnLoadEpisodeSuccess ();
            }
        }

        private void OnLoadEpisodeSuccess()
        {
            if (_isNext)
            {
                SceneManagerExtensionMethods.GoToStory();
            }
            else
            {
                SceneManagerExtensionMethods.GoToMainPanel();
            }
        }

        private IEnumerator GoToNextScene()
        {
            yield return new WaitForSeconds (.5f);
            Singleton<UIGeneral>.Instance.Exit.Close();

            if (_isNext)
                SceneManagerExtensionMethods.GoToStory ();
            else
            {
                SceneManagerExtensionMethods.GoToMainPanel();
            }
        }

        private IEnumerator DoRetry()
        {
            yield return new WaitForSeconds (.5f);
            Singleton<UIGeneral>.Instance.Exit.Close ();
            // Retry reloads the active scene by name through the loading panel.
            Singleton<UIGeneral>.Instance.Loading.LoadScene (SceneManager.GetActiveScene().name);
        }

        #region TUTORIAL METHODS

        private void OpenTutorial()
        {
            _tutorial.Panel.SetActive(true);
        }

        private void OpenTutorialAgain()
        {
            OpenTutorial();
            // Reopening the tutorial also sends the countdown its Close trigger. CloseTutorial
            // later replays the countdown with Play.
            _countDownAnim.SetTrigger("Close");
        }

        private void CloseTutorial()
        {
            _tutorial.Panel.SetActive(false);

            // The first close runs OnTutorialClosed once and then starts or skips the countdown.
            // Any later close only replays the countdown.
            if (!_hasTutorialClosed)
            {
                _hasTutorialClosed = true;
                OnTutorialClosed();
                if (_isSkipCountDown)
                {
                    Time.timeScale = 1;
                    if (_countDownAnim != null)
                    {
                        Destroy(_countDownAnim.gameObject);
                    }
                    OnCountDownCompleted();
                }
                else
                {
                    _countDownAnim.SetTrigger("Play");
                }
            }
            else
            {
                _countDownAnim.SetTrigger("Play");
            }
        }

        #endregion

        #region RESULT

        protected void ShowResultPanel(int score, int star)
        {
            // Actions stay disabled until the reward popup closes, or until the end of this method
            // when no reward is given.
            _enableAction = false;
            Singleton<GameData>.Instance.LastMiniGameStar = star;

            GameObject starScore;
            // Star values 1 to 3 pick their own prefab. Any other value, including negatives or
            // values above 3, uses the 0-star prefab but is still stored and shown as given.
            if (star == 1)
            {
                starScore = Resources.Load("MiniGames/Star Score Result 1 Star") as GameObject;
            }
            else if (star == 2)
            {
                starScore = Resources.Load("MiniGames/Star Score Result 2 Star") as GameObject;
            }
            else if (star == 3)
            {
                starScore = Resources.Load("MiniGames/Star Score Result 3 Star") as GameObject;
            }
            else
            {
                starScore = Resources.Load("MiniGames/Star Score Result 0 Star") as GameObject;
            }

            GameObject scoreInstance = Instantiate(starScore);
            scoreInstance.name = starScore.name;
            scoreInstance.transform.SetParent(_UICanvas.transform, false);
            scoreInstance.transform.localScale = Vector3.one;
            _result = scoreInstance.GetComponent<StarPanelScoreView>();

            _result.Panel.SetActive(true);
            _result.SetSortingLayer();
            _result.SetNextBtnAction(Next);
            _result.SetRetryBtnAction(Retry);
            _result.Score = score;
            _result.Star = star;
            _result.UpdateView();

            // Grinding rewards apply only to minigames outside an episode that are not the quiz
            // and that earned at least one star.
            if (!Singleton<GameData>.Instance.IsMiniGamePAC
                && Singleton<GameData>.Instance.CurrentMiniGame != null
                && Singleton<GameData>.Instance.CurrentMiniGame != Singleton<ContentDataManager>.Instance.Quiz
                && star > 0)
            {
                // Only the first grinded minigame id is stored, while the star total keeps adding
                // up. For example, a stored 4 plus 2 stars becomes 6.
                if (!PlayerPrefs.HasKey (PlayerPrefsKey.MiniGameBeingGrindedId ()))
                {
                    PlayerPrefs.SetString (
                        PlayerPrefsKey.MiniGameBeingGrindedId (),
                        Singleton<GameData>.Instance.CurrentMiniGame.MongoId);
                }
                PlayerPrefs.SetInt (PlayerPrefsKey.MiniGameBeingGrindedStar (), PlayerPrefs.GetInt(PlayerPrefsKey.MiniGameBeingGrindedStar(), 0) + star);

                // The reward is computed from the grinding counter before it is incremented below.
                int energiKebaikan = Utility.Utility.CalculateEnergiKebaikanFromGrindingMiniGame (
                    Singleton<GameData>.Instance.CurrentMiniGameGrindingProgress.GrindingCounter, star);

                Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.EnergiKebaikan += energiKebaikan;
                Singleton<PlayerDataManager>.Instance.SaveEnergiKebaikan (energiKebaikan);
                Singleton<PlayerDataManager>.Instance.SaveGrindingMiniGameStar (
                    Singleton<GameData>.Instance.CurrentMiniGameGrindingProgress.MongoId, star);

                Singleton<GameData>.Instance.CurrentMiniGameGrindingProgress.GrindingCounter +=1;

                Singleton<PlayerDataManager>.Instance.Save (false);
                PlayerPrefs.Save();
                Singleton<AnalyticsManager>.Instance.MiniGameGrindingCompleted (
                    Singleton<GameData>.Instance.CurrentMiniGame.Id);
            
                // The reward popup opens after a 2 second wait, and closing it re-enables actions
                // through OnEnergiKebaikanPopupClosed.
                StartCoroutine (OpenEnergiKebaikan (energiKebaikan,
                    Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.EnergiKebaikan,
                    OnEnergiKebaikanPopupClosed));
            }
            else
            {
                _enableAction = true;
                StartCoroutine (CheckReminder());
            }
        }

        private IEnumerator OpenEnergiKebaikan(int energiKebaikan, int currentEnergiKebaikan, UnityAction OnPopupClosed = null)
        {
            yield return new WaitForSeconds (2f);
            Singleton<UIGeneral>.Instance.OpenEnergiKebaikan (
                energiKebaikan, currentEnergiKebaikan, OnPopupClosed);
            StartCoroutine (CheckReminder ());
        }

        private void OnEnergiKebaikanPopupClosed()
        {
            _enableAction = true;
        }

        private IEnumerator CheckReminder()
        {
            yield return new WaitForSeconds(.5f);
            // Reminders are allowed again 0.5 seconds after the result is shown, or after the
            // reward popup opens.
            Singleton<UIGeneral>.Instance.Reminder.CanOpenReminder = true;
        }

        #endregion

        #endregion
    }
}
