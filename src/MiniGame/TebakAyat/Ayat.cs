/*
 * Holds one TebakAyat verse entry: the Latin text and Arabic sprite, plus the expected answer in
 * both forms. Only those four fields are serialized. The full Arabic sprite, full Latin text and
 * voice clip are protected fields with no SerializeField, so Unity does not save them and they can
 * only be filled at runtime through their setters.
 */
using System;
using UnityEngine;

namespace GARRETRA.MiniGame.TebakAyat
{
    [Serializable]
    public class Ayat
    {
        #region Fields

        [SerializeField]
        protected string latin;

        [SerializeField]
        protected Sprite arab;

        [SerializeField]
        protected string answerLatin;
        [SerializeField]
        protected Sprite answerArab;

        protected Sprite arabFull;
        protected string latinFull;
        protected AudioDetail arabVoice;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Read-only; an empty or null value is shown as "Unavailable".
        /// </summary>
        public string Latin
        {
            get
            {
                if (string.IsNullOrEmpty(latin))
                    return "Unavailable";

                return latin;
            }
        }
        /// <summary>
        /// Same fallback as Latin: an empty or null answer is shown as "Unavailable".
        /// </summary>
        public string AnswerLatin
        {
            get
            {
                if (string.IsNullOrEmpty(answerLatin))
                    return "Unavailable";

                return answerLatin;
            }
        }
        public Sprite Arab { get { return arab; } }
        public Sprite AnswerArab { get { return answerArab; } }
        public Sprite ArabFull { get { return arabFull; } set { arabFull = value; } }
        public AudioDetail ArabVoice { get { return arabVoice; } set { arabVoice = value; } }
        /// <summary>
        /// Settable at runtime, and it reads as "Unavailable" until a non-empty value is assigned.
        /// </summary>
        public string LatinFull
        {
            get
            {
                return (!string.IsNullOrEmpty(latinFull)) ? latinFull : "Unavailable";
            }

            set
            {
                latinFull = value;
            }
        }

        #endregion Properties
    }


}
