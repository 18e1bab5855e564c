/*
 * Holds one answer's image and button, so other code can swap the answer sprite and reach its
 * button and image animator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.BenarSalah
{
    public class AnswerHolder : MonoBehaviour
    {
        [SerializeField]
        private Image _answerImage;
        [SerializeField]
        private Button _answerButton;

        public Button AnswerButton
        {
            get { return _answerButton; }
            set { _answerButton = value; }
        }

        public Animator ImageAnim
        {
            // Looks up the Animator on the answer image every time it is read.
            get { return _answerImage.GetComponent<Animator>();  }
        }

        #region UNITY CALLBACKS

        private void OnDestroy()
        {
            _answerImage = null;
            _answerButton = null;
        }

        #endregion

        public void SetAnswerSprite(Sprite image)
        {
            _answerImage.sprite = image;
        }
    }
}
