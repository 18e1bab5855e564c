/*
 * Presents one multiple-choice question. Each visible answer button reports its index to the
 * caller's callback. The caller then marks buttons correct or wrong and enables or disables them
 * through the public methods. The panel's animation raises a "Destroy" event, and the object then
 * removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.Networking;
using MoonSharp.Interpreter;

//extension
using GARRETRA.Utility;

namespace GARRETRA.PAC {
    public class UIQuiz : MonoBehaviour {
        [SerializeField] private PopupAnimator _panel;
        [SerializeField] private Text _question;
        [SerializeField] private Button[] _answerBtns;
        [SerializeField, Header("Effect")] private Sprite _normalAnswerEffect, _correctAnswerEffect, _wrongAnswerEffect;

        private AnimationEventBroadcaster _animationEvent;

        /// <summary>
        /// Requires an AnimationEventBroadcaster on the same object; its events are routed to
        /// OnEventRaises.
        /// </summary>
        private void Awake() {
            _animationEvent = base.GetComponent<AnimationEventBroadcaster>();
            _animationEvent.OnEventRaises = OnEventRaises;
        }

        private void OnDestroy() {
            _panel = null;
            _question = null;
            _answerBtns = null;
            _normalAnswerEffect = null;
            _correctAnswerEffect = null;
            _wrongAnswerEffect = null;
            _animationEvent = null;
        }

        /// <summary>
        /// Only the "Destroy" key is handled; any other key is ignored.
        /// </summary>
        private void OnEventRaises(string key) {
            switch (key) {
                case "Destroy":
                Destroy(this.gameObject);
                break;
            }
        }

        /// <summary>
        /// With 4 buttons and 3 answers, buttons 0–2 get text and callbacks and button 3 is hidden.
        /// Answers beyond the button count are never shown. All sprites and interactivity are reset
        /// before the panel opens.
        /// </summary>
        public void Open(QuizCommand.Quiz data, UnityAction<int> ClickAction) {
            _question.text = data.Question;
            for (int i = 0; i < _answerBtns.Length; i++) {
                if (i < data.AnswerList.Length) {
                    _answerBtns[i].GetComponentInChildren<Text>().text = data.AnswerList[i].Text;
                    _answerBtns[i].gameObject.SetActive(true);
                    SetButtonAction(i, ClickAction);
                } else {
                    _answerBtns[i].gameObject.SetActive(false);
                }
            }
            ResetAllState();
            _panel.Open();
        }

        /// <summary>
        /// A separate method makes each lambda capture its own index parameter. A lambda built
        /// inside the for loop would share the loop variable i and report its final value.
        /// </summary>
        private void SetButtonAction(int index, UnityAction<int> ClickAction) {
            UIUtility.SetButtonAction(_answerBtns[index], () => {
                ClickAction(index);
            });
        }

        public void Close() {
            _panel.Close();
        }

        /// <summary>
        /// Disabling the Button component stops clicks while keeping the button visible;
        /// ResetAllState turns every button back on.
        /// </summary>
        public void ResetAllState() {
            for (int i = 0; i < _answerBtns.Length; i++) {
                _answerBtns[i].image.sprite = _normalAnswerEffect;
                _answerBtns[i].enabled = true;
            }
        }

        public void SetCorrectState(int index) {
            _answerBtns[index].image.sprite = _correctAnswerEffect;
        }

        public void SetWrongState(int index) {
            _answerBtns[index].image.sprite = _wrongAnswerEffect;
        }

        public void SetEnableButton(bool enable) {
            for (int i = 0; i < _answerBtns.Length; i++) {
                _answerBtns[i].enabled = enable;
            }

        }
    }
}
