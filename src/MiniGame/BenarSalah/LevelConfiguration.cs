/*
 * Level data asset that holds a background sprite, a fallback prompt and the question list,
 * exposed through read-only properties for the quiz manager.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.BenarSalah
{
    public class LevelConfiguration : ScriptableObject
    {
        [SerializeField]
        protected Sprite background;

        [SerializeField]
        protected string defaultQuestionText;

        [SerializeField]
        protected Question[] questions;

        public Sprite Background { get { return background; } }
        public string DefaultQuestionText { get { return defaultQuestionText; } }
        public Question[] Questions { get { return questions; } }
    }
}
