/*
 * A serializable quiz question: the question text, explanation and clue sprite are edited in the
 * inspector. The id and clue texture are not serialized and are only set at runtime through their
 * properties.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Quiz
{
    [System.Serializable]
    public class BaseQuestion
    {
        private string _id;
        [SerializeField]
        [TextArea]
        private string _question;
        [SerializeField]
        [TextArea]
        private string _explanation;
        [SerializeField]
        private Sprite _clueSprite;

        private Texture2D _clueTexture;

        public string Id { get { return _id; } set { _id = value; } }
        public Texture2D ClueTexture
        {
            get { return _clueTexture; }
            set { _clueTexture = value; }
        }
        public Sprite ClueSprite
        {
            get { return _clueSprite; }
            set { _clueSprite = value; }
        }
        public string Question { get { return _question; } set { _question = value; } }
        public string Explanation { get { return _explanation; } set { _explanation = value; } }
    }
}
