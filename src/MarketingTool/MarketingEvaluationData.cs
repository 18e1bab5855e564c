using System;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Marketing Evaluation Data
    /// </summary>
    [Serializable]
    public class MarketingEvaluationData
    {
        #region serialized fields
        /// <summary>
        /// Identifier of the evaluation question.
        /// </summary>
        [SerializeField]
        private string _id;
        [SerializeField, TextArea]
        private string _question;
        /// <summary>
        /// Answer options. The index in Answer refers to this array.
        /// </summary>
        [SerializeField, TextArea]
        private string[] _answers;
        /// <summary>
        /// Index into Answers of the correct option. Nothing here checks its range.
        /// </summary>
        [SerializeField]
        private int _answer;
        #endregion

        #region public properties
        /// <summary>
        /// Getter of Id  (for current editor usage only)
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Getter of Question  (for current editor usage only)
        /// </summary>
        public string Question
        {
            get { return _question; }
            set { _question = value; }
        }
        /// <summary>
        /// Getter of Answers  (for current editor usage only)
        /// </summary>
        public string[] Answers
        {
            get { return _answers; }
            set { _answers = value; }
        }
        /// <summary>
        /// Getter of Answer  (for current editor usage only)
        /// </summary>
        public int Answer
        {
            get { return _answer; }
            set { _answer = value; }
        }
        #endregion
    }
}
