/*
 * Watches a stream of inputs and raises the "PlayEpisodeAfterGiveUp" event only when a
 * GiveUpEpisode input is directly followed by PlayEpisode. Any other input returns the machine to
 * Initial, so the two inputs must come one right after the other.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    [com.kleberswf.lib.core.Prefab("Play Episode After Give Up FSM")]
    public class PlayEpisodeAfterGiveUpFSM : com.kleberswf.lib.core.Singleton<PlayEpisodeAfterGiveUpFSM>
    {
        public enum State
        {
            Initial,
            GiveUpEpisode,
        };

        public enum InputKey
        {
            Tutorial,
            GiveUpEpisode,
            PlayEpisode
        };

        [SerializeField]
        private State _currentState;

        public UnityAction<string> OnEventRaises;

        public void Input(InputKey input)
        {
            switch (_currentState)
            {
                case State.Initial:
                    if (input == InputKey.GiveUpEpisode)
                    {
                        _currentState = State.GiveUpEpisode;
                    }
                    else
                    {
                        _currentState = State.Initial;
                    }
                    break;

                // Whatever input arrives here, the machine goes back to Initial, and only
                // PlayEpisode raises the event first. Example: GiveUpEpisode, Tutorial,
                // PlayEpisode raises nothing, and so does GiveUpEpisode, GiveUpEpisode,
                // PlayEpisode.
                case State.GiveUpEpisode:
                    if (input == InputKey.PlayEpisode)
                    {
                        if (OnEventRaises != null)
                        {
                            OnEventRaises("PlayEpisodeAfterGiveUp");
                        }
                    }

                    _currentState = State.Initial;
                    break;

                default:
                    _currentState = State.Initial;
                    break;
            }
        }
    }
}
