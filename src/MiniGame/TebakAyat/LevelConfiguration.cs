/*
 * Level asset whose values GameManager copies in OnStart: the background, the idle, correct and
 * wrong face sprites, the round duration and the question list. Every field is exposed read-only.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.TebakAyat
{
    public class LevelConfiguration : ScriptableObject
    {
        [SerializeField]
        protected Sprite background;

        [SerializeField]
        protected Sprite idleSprite;

        [SerializeField]
        protected Sprite correctSprite;

        [SerializeField]
        protected Sprite wrongSprite;

        /// <summary>
        /// Seconds passed to the Timer and shown as the starting timer text.
        /// </summary>
        [SerializeField]
        protected float duration;

        /// <summary>
        /// One question per entry, asked in this order.
        /// </summary>
        [SerializeField]
        protected QuestionData[] ayats;

        public QuestionData[] Ayats
        {
            get { return ayats; }
        }

        public Sprite IdleSprite
        {
            get { return idleSprite; }
        }

        public Sprite CorrectSprite
        {
            get { return correctSprite; }
        }

        public Sprite WrongSprite
        {
            get { return wrongSprite; }
        }

        public Sprite Background 
        {
            get { return background; }
        }

        public float Duration
        {
            get { return duration; }
        }
    }
}
