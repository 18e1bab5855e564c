using System;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Marketing Comic Data
    /// </summary>
    [Serializable]
    public class MarketingComicData
    {
        #region serialized fields
        /// <summary>
        /// Key for the comic dictionary. A comic with a null or empty id is left out of both the
        /// dictionary and the list.
        /// </summary>
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _name;
        /// <summary>
        /// Scene loaded by name, so it has to match a scene in the build.
        /// </summary>
        [SerializeField]
        private string _sceneName;
        [SerializeField]
        private Sprite _icon;
        /// <summary>
        /// Quiz questions shown with this comic. Init does not index them separately.
        /// </summary>
        [SerializeField]
        private MarketingQuizData[] _quizQuestions;
        #endregion

        /// <summary>
        /// Getter of Id (for current editor usage only) 
        /// </summary>
        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Getter of Name (for current editor usage only) 
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Getter of SceneName (for current editor usage only) 
        /// </summary>
        public string SceneName
        {
            get { return _sceneName; }
        }

        /// <summary>
        /// Getter of Icon (for current editor usage only) 
        /// </summary>
        public Sprite Icon
        {
            get { return _icon; }
        }

        /// <summary>
        /// Getter of QuizQuestions (for current editor usage only) 
        /// </summary>
        public MarketingQuizData[] QuizQuestions
        {
            get { return _quizQuestions; }
        }
    }
}
