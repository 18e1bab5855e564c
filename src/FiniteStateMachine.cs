using System.Collections.Generic;
using com.kleberswf.lib.core;
using UnityEngine.Events;

namespace FiniteStateMachine
{
    /// <summary>
    /// What the menu tells the state machine: an episode started (Initial, or AliMuza for the
    /// introduction episode), or one of the interactable objects on the menu tapped.
    /// </summary>
    public enum InputKey
    {
        Initial,
        AliMuza,
        Sun,
        Cloud,
        Tree,
        Hill
    }
}

namespace GARRETRA
{
    /// <summary>
    /// Watches the taps on the menu's interactable objects for the hidden sequences and raises
    /// their event: "UnlockEpisodeCheatActivated" (every episode open) and
    /// "TurnOffEpisodeDateLockingSystem" (no more one new episode a day). Starting an episode
    /// begins the watch again.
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

        private static readonly Dictionary<string, global::FiniteStateMachine.InputKey[]> Sequences = new Dictionary<string, global::FiniteStateMachine.InputKey[]>
        {
            { "UnlockEpisodeCheatActivated", new[] { global::FiniteStateMachine.InputKey.Sun, global::FiniteStateMachine.InputKey.Sun, global::FiniteStateMachine.InputKey.Cloud, global::FiniteStateMachine.InputKey.Cloud, global::FiniteStateMachine.InputKey.Tree } },
            { "TurnOffEpisodeDateLockingSystem", new[] { global::FiniteStateMachine.InputKey.Hill, global::FiniteStateMachine.InputKey.Tree, global::FiniteStateMachine.InputKey.Cloud, global::FiniteStateMachine.InputKey.Sun } }
        };

        private readonly List<global::FiniteStateMachine.InputKey> _inputs = new List<global::FiniteStateMachine.InputKey>();

        public UnityAction<string> OnEventRaises;

        /// <summary>
        /// A tap that ends a sequence raises its event and the watch begins again.
        /// </summary>
        public void Input(global::FiniteStateMachine.InputKey input)
        {
            if (input == global::FiniteStateMachine.InputKey.Initial || input == global::FiniteStateMachine.InputKey.AliMuza)
            {
                _inputs.Clear();
                return;
            }

            _inputs.Add(input);
            foreach (KeyValuePair<string, global::FiniteStateMachine.InputKey[]> sequence in Sequences)
            {
                if (EndsWith(sequence.Value))
                {
                    _inputs.Clear();
                    if (OnEventRaises != null)
                        OnEventRaises(sequence.Key);
                    return;
                }
            }
        }

        private bool EndsWith(global::FiniteStateMachine.InputKey[] sequence)
        {
            if (_inputs.Count < sequence.Length)
                return false;
            for (int i = 0; i < sequence.Length; i++)
            {
                if (_inputs[_inputs.Count - sequence.Length + i] != sequence[i])
                    return false;
            }
            return true;
        }
    }
}
