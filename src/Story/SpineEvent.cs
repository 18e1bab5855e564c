/*
 * Plays a named animation on a Spine skeleton graphic as a story step. A looping animation takes
 * track 0, first stopping whatever runs there either at once or after its current cycle. A
 * one-shot animation starts on the first free track above 0 while track 0 winds down in the
 * background. StopLoopAnimation does that waiting and clears track 0.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace GARRETRA.Story
{
    public class SpineEvent : BaseStoryEvent
    {
        [SerializeField] private SkeletonGraphic _spineSkeleton = null;
        [SerializeField] private string _animationName = string.Empty;
        [SerializeField] private float _animationSpeed = 1.0f;
        [SerializeField] private bool _isLoop = false;
        [SerializeField] private bool _isWaitWhenTransition = false;

        [SerializeField] private int _indexAnimationSelected;
        private TrackEntry _lastEntry;

        public override IEnumerator ExecuteEvent()
        {
            var trackCounter = 0;

            if (_isLoop)
            {
                TrackEntry track0 = _spineSkeleton.AnimationState.GetCurrent(0);

                if (track0 != null)
                {
                    if (_isWaitWhenTransition)
                    {
                        yield return StartCoroutine(StopLoopAnimation(track0));
                    }
                    else
                    {
                        _spineSkeleton.AnimationState.ClearTrack(0);
                    }
                }
            }
            else
            {
                TrackEntry track0 = _spineSkeleton.AnimationState.GetCurrent(0);
                if (track0 != null)
                {
                    // Not awaited, so the one-shot starts right away while track 0 finishes its
                    // cycle in parallel.
                    StartCoroutine(StopLoopAnimation(track0));
                }

                TrackEntry spineCurrentAnimation = null;
                // Starts probing at track 1 and stops at the first empty one. With tracks 1 and 2
                // busy, the counter goes 1, 2, 3 and the animation plays on track 3.
                do
                {
                    trackCounter++;
                    spineCurrentAnimation = _spineSkeleton.AnimationState.GetCurrent(trackCounter);
                } while (spineCurrentAnimation != null);
            }

            // timeScale is set on the skeleton graphic, so it changes playback speed for all its
            // tracks, not only the new one.
            _spineSkeleton.timeScale = _animationSpeed;
            _spineSkeleton.AnimationState.SetAnimation(trackCounter, _animationName, _isLoop);
        }

        /// <summary>
        /// Waits until the track reaches its animation end (for a loop, the end of its current
        /// cycle), pins it to the last frame, then clears track 0 whatever track was passed in.
        /// </summary>
        public IEnumerator StopLoopAnimation(TrackEntry track)
        {
            // A loop that has already run several cycles waits for the end of its current cycle.
            var cycleLength = track.AnimationEnd - track.AnimationStart;
            var endTime = track.AnimationEnd;
            if (track.Loop && cycleLength > 0f)
            {
                // Finds the next cycle boundary after the current time. With a 2 s cycle and
                // TrackTime 5.3, floor(2.65)+1 = 3, so the wait ends at 6 s.
                endTime = (Mathf.Floor(track.TrackTime / cycleLength) + 1f) * cycleLength;
            }

            while (track.TrackTime < endTime)
            {
                yield return null;
            }

            track.TrackTime = track.AnimationEnd;
            _spineSkeleton.AnimationState.ClearTrack(0);
        }
    }
}
