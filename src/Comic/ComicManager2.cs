/*
 * Plays a comic scene driven by one Animator whose animation events call PlayAudio, Fade and
 * StopAudio with indexes into the serialized audio and fade arrays. The manager maps each
 * AudioDetail it started to the AudioSource that AudioManager returned, and Update drops entries
 * whose sources have stopped. Escape or the pause button toggles a pause that opens the shared
 * exit popup and sets Time.timeScale to zero; the popup's buttons resume play or return to the
 * main panel. The skip button calls Jump, which seeks to the next jump point and rebuilds the
 * audio that would be sounding there. Once the first layer's state runs past its end, the Quiz
 * scene loads.
 */
using com.kleberswf.lib.core;
using DG.Tweening;
using GARRETRA.AssetBundleSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GARRETRA.Comic
{
    public class ComicManager : MonoBehaviour
    {
        /// <summary>
        /// Only layer 0 is read. Its normalizedTime is 0 at the start of the state and 1 at its
        /// end, and it decides both where Jump lands and when the quiz loads.
        /// </summary>
        [SerializeField]
        private Animator _animator;

        /// <summary>
        /// Chooses the screen orientation that Start applies.
        /// </summary>
        [SerializeField]
        private bool _isLandscape;

        /// <summary>
        /// Skip targets on the same 0-1 scale as normalizedTime. Jump takes the first entry that
        /// has not been reached yet, so entries are expected in ascending order for each skip to
        /// move forward one stop.
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        private float[] _jumpTimeList;

        [SerializeField]
        private GameObject _exitPopup;

        /// <summary>
        /// Indexed by the intParameter of PlayAudio and StopAudio events and by
        /// FadeData.AudioIndex.
        /// </summary>
        [SerializeField]
        private AudioDetail[] _audios;

        /// <summary>
        /// Indexed by the intParameter of Fade events.
        /// </summary>
        [SerializeField]
        private FadeData[] _fadeData;

        [SerializeField]
        [Header("Button")]
        protected Button _skipButton;

        [SerializeField]
        protected Button _pauseButton;
		
        /// <summary>
        /// Jump passes this name to Animator.Play on layer 0, with the jump point as the normalized
        /// time.
        /// </summary>
        [SerializeField]
        private string _stateName = string.Empty;

        /// <summary>
        /// Holds one AudioSource per AudioDetail, so later events reuse or stop the same source. An
        /// entry leaves the map when StopAudio runs or when Update finds its source no longer
        /// playing.
        /// </summary>
        private Dictionary<AudioDetail, AudioSource> _audioAndSourceDictionary = new Dictionary<AudioDetail, AudioSource>();

        /// <summary>
        /// Scratch list for Update. Keys cannot be removed from the dictionary while it is being
        /// enumerated, so stopped ones are gathered here, removed afterwards, and the list is then
        /// cleared.
        /// </summary>
        private List<AudioDetail> _finishedAudios = new List<AudioDetail>();
        
        private bool _isGamePaused;

        private AnimationClip _animationClip;
        
        private int _lastDictLength;

        /// <summary>
        /// Set as soon as LoadQuiz starts. Update and Jump both check it, so the quiz scene load is
        /// started once.
        /// </summary>
        private bool _isQuizLoaded;

        private void Awake()
        {
            UIGeneral.Instance.Touch();

            // FindObjectOfType returns null when no StandaloneInputModule exists, so the scene
            // needs one for this line to succeed.
            StandaloneInputModule standaloneInput = FindObjectOfType<StandaloneInputModule>();
            standaloneInput.forceModuleActive = true;

            GameData.Instance.LastSceneType = SceneType.Comic;

            // Button listeners are added in Awake, before Start binds the exit popup actions.
            InitAction();
        }

        private void Start()
        {
            // An episode with a non-empty title gets the skip-minigame popup text and episode
            // analytics. Anything else is treated as a standalone comic and reported by scene name
            // alone.
            if (GameData.Instance.TempProgress.EpisodeData != null && !string.IsNullOrEmpty(GameData.Instance.TempProgress.EpisodeData.Title))
            {
                UIGeneral.Instance.Exit.InitView("Lewati minigame?", "Kamu tidak akan mendapat bintang jika melewati minigame");
                AnalyticsManager.Instance.StoryProgress(GameData.Instance.TempProgress.EpisodeData.Id, SceneManager.GetActiveScene().name);
            }
            else
            {
                UIGeneral.Instance.Exit.InitView("Kembali ke menu?", string.Empty);
                AnalyticsManager.Instance.PlayComic(SceneManager.GetActiveScene().name);
            }

            // The flag is cleared as soon as it is read, so AfterEpisode is reported once each
            // time the flag is set.
            if (GameData.Instance.TempProgress.HasCompletedEpisode)
            {                
                GameData.Instance.TempProgress.HasCompletedEpisode = false;
                AnalyticsManager.Instance.AfterEpisode("Comic");
            }

            Reporter[] reporterArr = FindObjectsOfType<Reporter>();
            if (reporterArr != null)
            {
                foreach (Reporter reporter in reporterArr)
                {
                    Destroy(reporter.gameObject);
                }
            }

            // The exit popup is shared UI, so its cancel and confirm actions are rebound to this
            // scene's Resume and Exit on every start.
            UIGeneral.Instance.Exit.SetCancelExitBtnAction(Resume);
            UIGeneral.Instance.Exit.SetConfirmExitBtnAction(Exit);
            
            if (_isLandscape)
            {
                ScreenManager.ChangeScreenToLandscape();
            }
            else
            {
                ScreenManager.ChangeScreenToPortrait();
            }

            // Keeps only the last clip in the controller. Jump takes event times and the clip
            // length from that clip, so the comic's clip needs to be the last one, or the only
            // one.
            foreach (var clip in _animator.runtimeAnimatorController.animationClips)
            {
                _animationClip = clip;
            }

            _lastDictLength = _audioAndSourceDictionary.Count;
            
            UIGeneral.Instance.Loading.CloseLoadingPanel();
            GameData.Instance.CurrentSceneType = SceneType.Comic;
            UIGeneral.Instance.Reminder.CanOpenReminder = true;
        }

        private void Update()
        {
            // Escape toggles between paused and running through PopLastAction.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                PopLastAction();
            }
			
            // Cleanup runs only while unpaused, so a pause never drops an entry from the
            // dictionary.
            if (!_isGamePaused)
            {
                foreach (KeyValuePair<AudioDetail, AudioSource> kvp in _audioAndSourceDictionary)
                {
                    if (!kvp.Value.isPlaying)
                    {
                        _finishedAudios.Add(kvp.Key);
                    }
                }

                foreach (var item in _finishedAudios)
                {
                    _audioAndSourceDictionary.Remove(item);
                }

                _finishedAudios.Clear();

                if (_lastDictLength != _audioAndSourceDictionary.Count)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (KeyValuePair<AudioDetail, AudioSource> kvp in _audioAndSourceDictionary)
                    {
                        sb.Append(kvp.Key.Clip.name + ", ");
                    }
                }

                _lastDictLength = _audioAndSourceDictionary.Count;
            }

            // A normalizedTime above 1 means the state has played through. StartCoroutine runs
            // LoadQuiz up to its first yield immediately, so the flag is already set on the next
            // frame.
            if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f && !_isQuizLoaded)
            {
                StartCoroutine(LoadQuiz());
            }
        }

        private void OnPaused()
        {
            _isGamePaused = true;
            UIGeneral.Instance.Exit.Open();
            AudioManager.Instance.Pause();
            AudioManager.Instance.PlaySFX("select");
            // A time scale of zero halts scaled-time updates, which freezes an animator in normal
            // update mode along with the comic.
            Time.timeScale = 0f;
        }

        private void OnResumed()
        {
            _isGamePaused = false;
            UIGeneral.Instance.Exit.Close();
            AudioManager.Instance.UnPause();
            AudioManager.Instance.PlaySFX("select");
            Time.timeScale = 1f;
        }
		
        private void OnDestroy()
        {
            _animator = null;
            _isLandscape = false;
            _jumpTimeList = null;
            _exitPopup = null;
            _audios = null;
            _fadeData = null;
            _skipButton = null;
            _pauseButton = null;
            _audioAndSourceDictionary = null;
            _finishedAudios = null;
            _animationClip = null;
        }

        private void InitAction()
        {
            _skipButton.onClick.AddListener(Jump);
            _pauseButton.onClick.AddListener(OnPaused);
        }
        
        private void PopLastAction()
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
        
        /// <summary>
        /// Public so the exit popup's cancel button can call it.
        /// </summary>
        public void Resume()
        {
            OnResumed();
        }

        /// <summary>
        /// Runs as a coroutine because LoadMainMenu restores the time scale and then waits a frame
        /// before leaving.
        /// </summary>
        public void Exit()
        {
            StartCoroutine(LoadMainMenu());
        }

        /// <summary>
        /// Seeks the comic to the next jump point and rebuilds the audio state there by going back
        /// over the clip's audio events. Example: with a jump list of [0.25, 0.6] and a
        /// normalizedTime of 0.3, the scan passes 0.25 and picks 0.6. At 0.6 or later every entry
        /// has been passed, and the quiz loads instead.
        /// </summary>
        public void Jump()
        {
            AudioManager.Instance.PlaySFX("select");
            int index = 0;
            while (index < _jumpTimeList.Length && _animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= _jumpTimeList[index])
            {
                index++;
            }

            if (index < _jumpTimeList.Length)
            {
                float jumpTime = _jumpTimeList[index];
                // Collects the PlayAudio and Fade events whose sound would still be running at the
                // jump point. They are restarted part-way through once the scan ends.
                List<AnimationEvent> eventList = new List<AnimationEvent>();

                // Events are read in array order. A StopAudio event cancels only entries already
                // collected, so it acts only on play or fade events that come before it in the
                // array.
                foreach (var animationEvent in _animationClip.events)
                {
                    // Event times in seconds are put on the same 0-1 scale as the jump list.
                    // Example: an event at 3 s in a 12 s clip gives 0.25.
                    float animationEventTime = animationEvent.time / _animationClip.length;
                    if (animationEvent.functionName == "PlayAudio")
                    {
                        // An index outside the arrays throws here, and the empty catch skips that
                        // event.
                        try
                        {
                            AudioDetail audioDetail = _audios[animationEvent.intParameter];
                            // End of the sound on the same scale. Example: a 6 s sound starting at
                            // 0.25 of a 12 s clip ends at 0.75.
                            float endAudioTime = animationEventTime + audioDetail.Clip.length / _animationClip.length;

                            // Only events before the jump point matter. Later ones still fire
                            // normally as the animation plays on from the jump point.
                            if (animationEventTime < jumpTime)
                            {
                                // A sound still running at the jump point, or a looping one, is
                                // kept for a restart. One that would already have ended is
                                // stopped, in case it is playing now.
                                if (endAudioTime > jumpTime || audioDetail.Loop)
                                {
                                    eventList.Add(animationEvent);
                                }
                                else
                                {
                                    StopAudio(animationEvent.intParameter);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (animationEvent.functionName == "Fade")
                    {
                        try
                        {
                            FadeData fadeData = _fadeData[animationEvent.intParameter];
                            AudioDetail audioDetail = _audios[fadeData.AudioIndex];
                            // A fade's end uses its own Duration rather than the sound's length,
                            // so a fade still in progress at the jump point is kept.
                            float endFadeAudioTime = animationEventTime + fadeData.Duration / _animationClip.length;

                            if (animationEventTime < jumpTime)
                            {
                                if (endFadeAudioTime > jumpTime || audioDetail.Loop)
                                {
                                    eventList.Add(animationEvent);
                                }
                                else
                                {
                                    StopAudio(fadeData.AudioIndex);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (animationEvent.functionName == "StopAudio")
                    {
                        // Matching entries are removed after the inner loop, since eventList
                        // cannot change while it is being enumerated.
                        List<AnimationEvent> removeEventList = new List<AnimationEvent>();
                        foreach (var eventToCheck in eventList)
                        {
                            // A PlayAudio entry matches when it names the same audio index. A Fade
                            // entry matches through its FadeData.AudioIndex.
                            if (eventToCheck.functionName == "PlayAudio" && eventToCheck.intParameter == animationEvent.intParameter)
                            {
                                float stopTimeEvent = animationEvent.time / _animationClip.length;
                                // A stop that falls before the jump point means the sound is off
                                // there. The entry is dropped and any current playback is stopped.
                                if (stopTimeEvent < jumpTime)
                                {
                                    removeEventList.Add(eventToCheck);
                                    StopAudio(animationEvent.intParameter);
                                }
                            }
                            else if (eventToCheck.functionName == "Fade")
                            {
                                try
                                {
                                    FadeData fadeData = _fadeData[eventToCheck.intParameter];
                                    if (fadeData.AudioIndex == animationEvent.intParameter)
                                    {
                                        float stopTimeEvent = animationEvent.time / _animationClip.length;
                                        if (stopTimeEvent < jumpTime)
                                        {
                                            removeEventList.Add(eventToCheck);
                                            StopAudio(animationEvent.intParameter);
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                        foreach (var item in removeEventList)
                        {
                            eventList.Remove(item);
                        }
                    }
                }

                // Restarts each kept sound at the offset it would have reached. Example: an event
                // at 0.25 of a 12 s clip with a jump point of 0.6 gives (0.6 - 0.25) * 12 = 4.2 s,
                // and for a looping 3 s sound the modulo brings that to 1.2 s.
                foreach (var eventToPlay in eventList)
                {
                    if (eventToPlay.functionName == "PlayAudio")
                    {
                        try
                        {
                            AudioDetail audioDetail = _audios[eventToPlay.intParameter];
                            float timeEvent = eventToPlay.time / _animationClip.length;
                            float timeDifference = (jumpTime - timeEvent) * _animationClip.length;
                            timeDifference %= audioDetail.Clip.length;
                            PlayAudioAtSpecificTime(eventToPlay.intParameter, timeDifference);
                        }
                        catch (Exception)
                        { 
                            // animation event invalid
                        }
                    }
                    else if (eventToPlay.functionName == "Fade")
                    {
                        try
                        {
                            FadeData fadeData = _fadeData[eventToPlay.intParameter];
                            float timeEvent = eventToPlay.time / _animationClip.length;
                            float timeDifference = (jumpTime - timeEvent) * _animationClip.length;
                            // Gives the fade value reached at the jump point. Example: From 1, To
                            // 0 and Duration 4 with 1 s elapsed give 0.75, followed by a 3 s fade.
                            // Past the end, Lerp clamps to To and the remaining duration clamps to
                            // 0.
                            float toBePlayed = Mathf.Lerp(fadeData.From, fadeData.To, timeDifference / fadeData.Duration);
                            FadeAtSpesificTime(eventToPlay.intParameter, toBePlayed, fadeData.To, Mathf.Clamp(fadeData.Duration - timeDifference, 0f, float.PositiveInfinity));
                        }
                        catch (Exception)
                        { 
                            // animation event invalid
                        }
                    }
                }

                // The animator seeks only after the audio has been set up.
                _animator.Play(_stateName, 0, jumpTime);
            }
            else if (!_isQuizLoaded)
            {
                // Past the last jump point, skip goes straight to the quiz.
                StartCoroutine(LoadQuiz());
            }
        }

        private IEnumerator LoadQuiz()
        {
            _isQuizLoaded = true;
            UIGeneral.Instance.Reminder.CanOpenReminder = false;

            yield return null;
            // The quiz to play is copied from ContentDataManager into GameData before the Quiz
            // scene loads.
            GameData.Instance.CurrentMiniGame = ContentDataManager.Instance.Quiz;

            UIGeneral.Instance.Loading.LoadScene("Quiz");
        }

        protected void SetCurrentSceneBlock()
        {
            // Records the pending block from OnMiniGameDoneBlock against the last loaded scene,
            // clears it, and flushes PlayerPrefs.
            GameData.Instance.TempProgress.RecordCurrentBlockData(GameData.Instance.TempProgress.LastSceneLoaded, GameData.Instance.OnMiniGameDoneBlock);
            GameData.Instance.OnMiniGameDoneBlock = string.Empty;
            PlayerPrefs.Save();
        }

        private IEnumerator LoadMainMenu()
        {
            // The exit popup is opened by pausing, so the time scale is restored before the frame
            // wait and the scene change.
            Time.timeScale = 1f;
            yield return null;
            SetCurrentSceneBlock();
            UIGeneral.Instance.Exit.Close();
            if (GameData.Instance.TempProgress.EpisodeData != null)
            {
                // An episode with an ArcId loads its episode through AssetBundleManager and passes
                // GoToMainPanel as the StartDownload callback. Otherwise, and when there is no
                // episode, it goes straight to the main panel.
                if (string.IsNullOrEmpty(GameData.Instance.TempProgress.EpisodeData.ArcId))
                {
                    SceneManagerExtensionMethods.GoToMainPanel();
                }
                else
                {
                    AssetBundleManager.Instance.LoadEpisode(GameData.Instance.TempProgress.EpisodeData);
                    AssetBundleManager.Instance.StartDownload(SceneManagerExtensionMethods.GoToMainPanel);
                }
            }
            else
            {
                SceneManagerExtensionMethods.GoToMainPanel();
            }
        }
		
        /// <summary>
        /// Works like PlayAudio but starts startTimePlay seconds in. A source already tracked for
        /// the same AudioDetail is reused, so the map keeps one source per detail.
        /// </summary>
        private void PlayAudioAtSpecificTime(int index, float startTimePlay)
        {
            AudioDetail audioSFX = _audios[index];
            if (audioSFX != null)
            {
                if (!_audioAndSourceDictionary.ContainsKey(audioSFX))
                {
                    AudioSource audioSource = AudioManager.Instance.PlaySFXAtSpesificTime(audioSFX, startTimePlay);
                    _audioAndSourceDictionary.Add(audioSFX, audioSource);
                }
                else
                {
                    AudioSource audioSource = _audioAndSourceDictionary[audioSFX];
                    AudioManager.Instance.PlaySFXAtSpesificTime(audioSource, audioSFX, startTimePlay);
                }
            }
        }

        /// <summary>
        /// Called by PlayAudio animation events. A detail already tracked restarts its own source
        /// instead of getting a second one, and a null slot does nothing.
        /// </summary>
        public void PlayAudio(int index)
        {
            AudioDetail audioSFX = _audios[index];
            if (audioSFX != null)
            {
                if (!_audioAndSourceDictionary.ContainsKey(audioSFX))
                {
                    AudioSource audioSource = AudioManager.Instance.PlaySFX(audioSFX);
                    _audioAndSourceDictionary.Add(audioSFX, audioSource);
                }
                else
                {
                    _audioAndSourceDictionary[audioSFX].Play();
                }
            }
        }

        /// <summary>
        /// Called by Fade animation events. If the target sound is not tracked yet, PlayAudio
        /// starts it and adds it to the map, and the repeated Fade call then finds the source and
        /// fades it.
        /// </summary>
        public void Fade(int index)
        {
            try
            {
                FadeData fadeData = _fadeData[index];
                AudioDetail audioCurrent = _audios[fadeData.AudioIndex];
                if (audioCurrent != null)
                {
                    if (_audioAndSourceDictionary.ContainsKey(audioCurrent))
                    {
                        AudioSource source = _audioAndSourceDictionary[audioCurrent];
                        AudioManager.Instance.FadeSFX(source, fadeData.From, fadeData.To, fadeData.Duration);
                    }
                    else
                    {
                        PlayAudio(fadeData.AudioIndex);
                        Fade(index);
                    }
                }
            }
            catch (Exception)
            { 
                // animation event invalid
            }
        }

        /// <summary>
        /// Same as Fade, but with the from, to and duration values that Jump computes. Example: a 4
        /// s fade with 3 s left starts an untracked sound 1 s in.
        /// </summary>
        public void FadeAtSpesificTime(int index, float from, float to, float duration)
        {
            try
            {
                FadeData fadeData = _fadeData[index];
                AudioDetail audioCurrent = _audios[fadeData.AudioIndex];
                if (audioCurrent != null)
                {
                    if (_audioAndSourceDictionary.ContainsKey(audioCurrent))
                    {
                        AudioSource source = _audioAndSourceDictionary[audioCurrent];
                        AudioManager.Instance.FadeSFX(source, from, to, duration);
                    }
                    else
                    {
                        // The sound starts as far in as the fade has run, then fades from there.
                        PlayAudioAtSpecificTime(fadeData.AudioIndex, fadeData.Duration - duration);
                        FadeAtSpesificTime(index, from, to, duration);
                    }
                }
            }
            catch (Exception)
            { 
                // animation event invalid
            }
        }

        /// <summary>
        /// Called by StopAudio events and by Jump. Removing the entry means a later PlayAudio gets
        /// a new source from AudioManager. Untracked or null details are ignored.
        /// </summary>
        public void StopAudio(int index)
        {
            AudioDetail audioSFX = _audios[index];
            if (audioSFX != null)
            {
                if (_audioAndSourceDictionary.ContainsKey(audioSFX))
                {
                    AudioSource audioSource = _audioAndSourceDictionary[audioSFX];
                    audioSource.Stop();
                    _audioAndSourceDictionary.Remove(audioSFX);
                }
            }
        }
    }

    /// <summary>
    /// Serialized settings for one fade, selected by index from Fade events.
    /// </summary>
    [Serializable]
    public class FadeData
    {
        [SerializeField]
        private int _audioIndex;

        /// <summary>
        /// Whole seconds. Jump divides it by the clip length and uses it as the span for Lerp.
        /// </summary>
        [SerializeField]
        private int _duration;

        /// <summary>
        /// Start and end values passed to AudioManager.FadeSFX. Jump interpolates between them to
        /// resume a fade mid-way.
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        private float _from;

        [SerializeField]
        [Range(0f, 1f)]
        private float _to;

        public int AudioIndex
        {
            get
            {
                return _audioIndex;
            }

            set
            {
                _audioIndex = value;
            }
        }

        public int Duration
        {
            get
            {
                return _duration;
            }

            set
            {
                _duration = value;
            }
        }

        public float From
        {
            get
            {
                return _from;
            }

            set
            {
                _from = value;
            }
        }

        public float To
        {
            get
            {
                return _to;
            }

            set
            {
                _to = value;
            }
        }
    }
}
