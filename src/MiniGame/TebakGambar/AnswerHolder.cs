/*
 * UI for one answer slot: a frame, answer image, status icon, button and text. The status icon
 * starts at zero scale and is shown by animator states. ChangeStatus shows a correct or wrong
 * status; a wrong status sets _currentlyFalse, which makes DisableAnswer and EnableAnswer leave
 * the slot alone until ResetStatus clears the flag. Animator states are played by name, so these
 * strings must match the state names in the controllers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TebakGambar
{
    public class AnswerHolder : MonoBehaviour
    {
        [SerializeField]
        private GameObject _answerFrame;
        [SerializeField]
        private Image _answerImage;
        [SerializeField]
        private Image _answerStatus;
        [SerializeField]
        private Button _answerButton;
        [SerializeField]
        private Text _answerText;

        /// <summary>
        /// True while the slot shows a wrong answer; stops EnableAnswer from enabling it again.
        /// </summary>
        private bool _currentlyFalse;

        public Button AnswerButton
        {
            get { return _answerButton; }
            set { _answerButton = value; }
        }
        
        private void Awake()
        {
            // Zero scale hides the status icon until an animator state shows it.
            _answerStatus.transform.localScale = Vector3.zero;
        }

        private void OnDestroy()
        {
            _answerFrame = null;
            _answerImage = null;
            _answerStatus = null;
            _answerButton = null;
            _answerText = null;
        }

        public void ResetStatus()
        {
            // Besides hiding the icon, this clears the wrong flag so DisableAnswer and
            // EnableAnswer act on this slot again.
            _answerStatus.GetComponent<Animator>().Play("AnswerStatus_Hide");

            if (_currentlyFalse)
            {
                _currentlyFalse = false;
            }
        }

        public void ChangeStatus(Sprite status, bool isCorrect)
        {
            _answerStatus.sprite = status;

            if (isCorrect)
            {
                _answerStatus.GetComponent<Animator>().Play("AnswerStatus_ShowCorrect");
            }
            else
            {
                _answerStatus.GetComponent<Animator>().Play("AnswerStatus_ShowWrong");
                _answerImage.GetComponent<Animator>().Play("AnswerImage_Disable");
                GetComponent<Animator>().Play("Answer_Disabled");
                _currentlyFalse = true;
            }
        }

        public void SetAnswerButton(Sprite image, string text)
        {
            _answerImage.sprite = image;
            _answerText.text = text;
        }

        /// <summary>
        /// Skipped for a slot marked wrong, because ChangeStatus has already put it in the disabled
        /// state.
        /// </summary>
        public void DisableAnswer()
        {
            if (!_currentlyFalse)
            {
                _answerImage.GetComponent<Animator>().Play("AnswerImage_Disable");
                GetComponent<Animator>().Play("Answer_Disabled");
            }
        }

        public void EnableAnswer()
        {
            if (!_currentlyFalse)
            {
                GetComponent<Animator>().Play("Answer_Enabled");
                _answerImage.GetComponent<Animator>().Play("AnswerImage_Enable");
            }
        }
    }
}
