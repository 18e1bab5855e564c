/*
 * Base story step; Awake finds the StoryManager on this object or a parent for later calls.
 */
using UnityEngine;

namespace GARRETRA.Story
{
    public abstract class Story : MonoBehaviour
    {
        protected StoryManager _storyManger;

        protected virtual void Awake()
        {
            _storyManger = gameObject.GetComponentInParent<StoryManager>();
        }

        public abstract void StartStory();
    }
}
