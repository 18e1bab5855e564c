using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// Passes the animation events of this object's clips on to whoever listens, by key.
    /// </summary>
    public class AnimationEventBroadcaster : MonoBehaviour
    {
        public UnityAction<string> OnEventRaises;

        /// <summary>
        /// Called by an animation event with its key, e.g. "Closed" or "CountDownCompleted".
        /// </summary>
        public void RaiseEvent(string key)
        {
            if (OnEventRaises != null)
                OnEventRaises(key);
        }
    }
}
