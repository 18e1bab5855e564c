/*
 * Asset for one question: a set of Ayat fragments, one of which GameManager picks at random as the
 * question, plus the full verse image, full Latin text and voice that are shown and played after a
 * correct answer.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.TebakAyat
{
    public class QuestionData : ScriptableObject
    {
        [SerializeField]
        protected Sprite ayatFull;

        [SerializeField]
        protected string latinFull;

        [SerializeField]
        protected Ayat[] questionData;

        [SerializeField]
        protected AudioDetail ayatVoice;

        public Sprite AyatFull
        {
            get { return ayatFull; }
        }

        public string LatinFull
        {
            get { return latinFull; }
        }

        public Ayat[] AyatData
        {
            get { return questionData; }
        }

        public AudioDetail AyatVoice
        {
            get { return ayatVoice; }
        }
    }
}
