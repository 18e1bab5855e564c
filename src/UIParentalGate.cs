using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// Keeps children out of what is for parents: a sum only a grown-up answers. The right answer
    /// closes the gate and runs OnCorrectAnswer; a wrong one asks a new sum.
    /// </summary>
    public class UIParentalGate : UIPopup
    {
        [SerializeField] private Text _questionText;
        [SerializeField] private InputField _answerInput;
        [SerializeField] private Button _okBtn;
        [SerializeField] private Button _closeBtn;

        private int _answer;

        public UnityAction OnCorrectAnswer;

        public override void Init()
        {
            base.Init();
            UIUtility.SetButtonAction(_okBtn, CheckAnswer);
            UIUtility.SetButtonAction(_closeBtn, Close);
            AskQuestion();
        }

        private void AskQuestion()
        {
            int a = Random.Range(2, 10);
            int b = Random.Range(2, 10);
            _answer = a * b;
            _questionText.text = string.Format("{0} x {1} = ?", a, b);
            _answerInput.text = string.Empty;
        }

        private void CheckAnswer()
        {
            int answer;
            if (int.TryParse(_answerInput.text, out answer) && answer == _answer)
            {
                Close();
                if (OnCorrectAnswer != null)
                    OnCorrectAnswer();
            }
            else
            {
                AskQuestion();
            }
        }
    }
}
