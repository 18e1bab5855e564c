using com.kleberswf.lib.core;
using UnityEngine.Events;

namespace FiniteStateMachine
{
    /// <summary>
    /// What the menu tells the state machine: an episode started (Initial, or AliMuza for the
    /// introduction episode). The menu's interactable objects send the value set in the scene.
    /// </summary>
    public enum InputKey
    {
        Initial,
        AliMuza
    }
}

namespace GARRETRA
{
    /// <summary>
    /// Takes the menu's inputs. The menu handles the events of hidden tap sequences
    /// ("UnlockEpisodeCheatActivated", "TurnOffEpisodeDateLockingSystem"), but the sequences are
    /// not in the first commit, and none is made up here: they would open locked arcs and lift the
    /// one-new-episode-a-day lock. So no input raises an event.
    /// </summary>
    public class FiniteStateMachine : Singleton<FiniteStateMachine>
    {
        /// <summary>
        /// The inputs the menu sends by name, as the keys of the state machine.
        /// </summary>
        public static class InputKey
        {
            public const global::FiniteStateMachine.InputKey Initial = global::FiniteStateMachine.InputKey.Initial;
            public const global::FiniteStateMachine.InputKey AliMuza = global::FiniteStateMachine.InputKey.AliMuza;
        }

        public UnityAction<string> OnEventRaises;

        public void Input(global::FiniteStateMachine.InputKey input)
        {
        }
    }
}
