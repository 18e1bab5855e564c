using System;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Marketing Quiz Data
    /// </summary>
    [Serializable]
    public class MarketingQuizData
    {
        #region serialized fields
        /// <summary>
        /// Question identifier within a comic's quiz.
        /// </summary>
        [SerializeField]
        private string _id;
        [SerializeField, TextArea]
        private string _question;
        /// <summary>
        /// Options for the question. Answer holds an index into this array.
        /// </summary>
        [SerializeField]
        private string[] _answers;
        /// <summary>
        /// Zero-based index of the correct option. Its range is not checked.
        /// </summary>
        [SerializeField]
        private int _answer;
        /// <summary>
        /// Optional picture for the question.
        /// </summary>
        [SerializeField]
        private Sprite _icon;
        #endregion

        /// <summary>
        /// Getter of Id (for current editor usage only)
        /// </summary>
        public string Id
        {
            get { return _id; }
        }
        /// <summary>
        /// Getter of Question (for current editor usage only) 
        /// </summary>
        public string Question
        {
            get { return _question; }
        }
        /// <summary>
        /// Getter of Answers (for current editor usage only) 
        /// </summary>
        public string[] Answers
        {
            get { return _answers; }
        }
        /// <summary>
        /// Getter of Answer (for current editor usage only) 
        /// </summary>
        public int Answer
        {
            get { return _answer; }
        }

        /// <summary>
        /// Getter of Icon (for current editor usage only) 
        /// </summary>
        public Sprite Icon
        {
            get { return _icon; }
        }
    }
}
