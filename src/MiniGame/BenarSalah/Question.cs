using UnityEngine;

namespace GARRETRA.MiniGame.BenarSalah
{
    /// <summary>
    /// One question of a level: its prompt (empty means the level's default prompt) and the
    /// pictures to pick from, one of them marked as the answer.
    /// </summary>
    [System.Serializable]
    public class Question
    {
        [SerializeField]
        protected string questionText;

        [SerializeField]
        protected Answer[] answers;

        public string QuestionText { get { return questionText; } }
        public Answer[] Answers { get { return answers; } }
    }

    [System.Serializable]
    public class Answer
    {
        [SerializeField]
        protected bool isAnswer;

        [SerializeField]
        protected Sprite answerSprite;

        public bool IsAnswer { get { return isAnswer; } }
        public Sprite AnswerSprite { get { return answerSprite; } }
    }
}
