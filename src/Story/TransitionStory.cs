/*
 * Story step that fades the screen in and waits the returned duration, then fades out and waits
 * again, then tells the StoryManager to advance.
 */
using System.Collections;
using GARRETRA.Utility;
using UnityEngine;

namespace GARRETRA.Story
{
    public class TransitionStory : Story
    {
        [SerializeField] private FadeScreen _fadeScreen;

        public override void StartStory()
        {
            StartCoroutine(FadeInFadeOut());
        }

        public IEnumerator FadeInFadeOut()
        {
            yield return new WaitForSeconds(_fadeScreen.FadeIn());
            yield return new WaitForSeconds(_fadeScreen.FadeOut());
            _storyManger.NextStory();
        }
    }
}
