using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TulisHuruf
{
    /// <summary>
    /// One slot of the answer row: the right or wrong mark of a set over its background.
    /// </summary>
    public class AnswerStatus : MonoBehaviour
    {
        [SerializeField]
        Image _answerImage;
        [SerializeField]
        Image _answerBackground;

        public Image AnswerImage
        {
            get { return _answerImage; }
        }

        public Image AnswerBackground
        {
            get { return _answerBackground; }
        }
    }
}
