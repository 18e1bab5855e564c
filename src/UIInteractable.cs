/*
 * Makes its Button click play an "Interact" animator trigger, an optional sound, and a
 * state-machine input. Awake subscribes Interact to the Button on the same object, so an Animator
 * and a Button must both be present there. The configured InputKey is then sent to the
 * FiniteStateMachine singleton.
 */
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;
using FiniteStateMachine;
using UnityEngine.UI;

namespace GARRETRA
{
    public class UIInteractable : MonoBehaviour
    {
        [SerializeField]
        private AudioDetail _SFX;
        [SerializeField]
        private InputKey _input;

        private UnityEngine.UI.Button _myButton;
        private Animator _myAnim;

        /// <summary>
        /// Must match a trigger parameter name in the Animator controller.
        /// </summary>
        const string _interactAnimKey = "Interact";

        // Use this for initialization
        void Awake()
        {
            _myAnim = GetComponent<Animator>();

            _myButton = GetComponent<Button>();
            _myButton.onClick.AddListener(Interact);
        }

        private void OnDestroy()
        {
            _SFX = null;
            _myAnim = null;
            _myButton = null;
        }

        private void Interact()
        {
            _myAnim.SetTrigger(_interactAnimKey);

            // The sound is suppressed while OpenIAPAfterLogin is set, but the state-machine input
            // below is still sent.
            if (_SFX != null && !GameData.Instance.OpenIAPAfterLogin)
                AudioManager.Instance.PlaySFX(_SFX);

            Singleton<FiniteStateMachine>.Instance.Input(_input);
        }
    }
}
