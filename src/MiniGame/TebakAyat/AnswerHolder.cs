/*
 * Exposes the parts of one TebakAyat answer slot that were assigned in the inspector (Arabic
 * image, Latin text, button and animator) as read-only properties. It drops those references when
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TebakAyat
{
    public class AnswerHolder : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Image _answerArab;
        [SerializeField]
        private Text _answerLatin;
        [SerializeField]
        private Button _answerButton;
        [SerializeField]
        private Animator _answerAnim;

        #endregion Fields

        #region Properties

        /// <summary>
        /// These properties have getters only, so the parts can be used by others but only replaced
        /// in the inspector.
        /// </summary>
        public Image AnswerArab { get { return _answerArab; } }
        public Text AnswerLatin { get { return _answerLatin; } }
        public Button AnswerButton { get { return _answerButton; } }
        public Animator AnswerAnim { get { return _answerAnim; } }

        #endregion Properties

        #region MonoBehaviors

        private void OnDestroy()
        {
            _answerArab = null;
            _answerLatin = null;
            _answerButton = null;
            _answerAnim = null;
        }

        #endregion MonoBehaviors

    }
}
