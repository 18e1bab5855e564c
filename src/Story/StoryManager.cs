/*
 * Runs a list of story steps in order, activating one at a time. Awake turns every step on so
 * their Awake can find this manager; Start turns them off again and runs the first. Each step
 * calls NextStory when done, which hides it, advances the index and starts the next. Past the end,
 * the skip button is hidden and GoToStory is called.
 */
using System.Collections.Generic;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.Story
{
    public class StoryManager : MonoBehaviour
    {
        [SerializeField] private FadeScreen _screenFader;
        [SerializeField] private Button _skipButton;
        [SerializeField, Header("For Debugging Only :P")] private int _startStory;
        private int _currentStory;

        [SerializeField] private List<Story> _storyList = new List<Story>();

        private Coroutine _fadeIn;
        private Coroutine _fadeOut;

        private void Awake()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep; // Screen never sleep
            SetAllStoryActive(true);
        }

        private void Start()
        {
            ScreenManager.ChangeScreenToLandscape();
            ScreenManager.ScaleViewMatchWidthHeight(Camera.main, 8f, 4.8f);
            SetAllStoryActive(false);
            ExecuteCurrentStory();
        }

        private void SetAllStoryActive(bool status)
        {
            foreach (var story in _storyList)
            {
                story.gameObject.SetActive(status);
            }
        }

        private void ExecuteCurrentStory()
        {
            if (_currentStory < _storyList.Count)
            {
                Story currentStory = _storyList[_currentStory];
                currentStory.gameObject.SetActive(true);

                // Only Spine stories can be skipped. Listeners are cleared first so a press never
                // reaches an earlier story.
                if (currentStory is SpineStory)
                {
                    _skipButton.gameObject.SetActive(true);
                    _skipButton.onClick.RemoveAllListeners();
                    _skipButton.onClick.AddListener(() =>
                    {
                        ((SpineStory)currentStory).InterruptStory();
                    });
                }

                currentStory.StartStory();
            }
            else
            {
                _skipButton.gameObject.SetActive(false);
                SceneManagerExtensionMethods.GoToStory();
            }
        }

        /// <summary>
        /// Puts the index one before the first story, so IncrementStory lands on index 0.
        /// </summary>
        public void StartStories()
        {
            _currentStory = -1;
        }

        public void NextStory()
        {
            if (_fadeIn != null)
            {
                StopCoroutine(_fadeIn);
            }

            if (_fadeOut != null)
            {
                StopCoroutine(_fadeOut);
            }

            // Hides the finishing step before the index moves, so _currentStory must point at a
            // valid entry here.
            _storyList[_currentStory].gameObject.SetActive(false);

            IncrementStory();
            ExecuteCurrentStory();
        }

        /// <summary>
        /// Returns the value from the fader, which SpineStory waits on as seconds.
        /// </summary>
        public float FadeIn()
        {
            return _screenFader.FadeIn();
        }

        public float FadeOut()
        {
            return _screenFader.FadeOut();
        }

        public void CleanUI()
        {
            _skipButton.gameObject.SetActive(false);
        }

        public void IncrementStory()
        {
            _currentStory++;
        }
    }
}
