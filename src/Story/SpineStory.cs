/*
 * Story step driven by Spine animations. StartStory optionally fades the screen out, and
 * PlaySpineAnimation starts one listed event by index. InterruptStory is wired to the skip button
 * by StoryManager; it ends the step at most once per start, with an optional fade-in before moving
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.Story
{
    public class SpineStory : Story
    {
        [SerializeField] private bool _isFadeOut = false;
        [SerializeField] private bool _isFadeIn = false;
        [SerializeField] private List<BaseStoryEvent> _eventList = null;

        [SerializeField] private bool _isPlayBGM = false;
        [SerializeField] private AudioDetail _bgm;

        private bool _isStoryComplete;

        public override void StartStory()
        {
            _isStoryComplete = false;
            if (_isFadeOut)
            {
                _storyManger.FadeOut();
            }
        }

        /// <summary>
        /// Waits the duration returned by the fade before advancing, so the next story appears only
        /// after the fade.
        /// </summary>
        private IEnumerator FadeIn()
        {
            yield return new WaitForSeconds(_storyManger.FadeIn());
            _storyManger.NextStory();
        }

        public void InterruptStory()
        {
            if (!_isStoryComplete)
            {
                _isStoryComplete = true;

                _storyManger.CleanUI();
                if (_isFadeIn)
                {
                    StartCoroutine(FadeIn());
                }
                else
                {
                    _storyManger.NextStory();
                }
            }
        }

        public void PlaySpineAnimation(int eventIndex)
        {
            StartCoroutine(_eventList[eventIndex].ExecuteEvent());
        }
    }
}
