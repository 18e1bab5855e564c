/*
 * A ScriptableObject asset that holds a question array and three star-level integers. All of them
 * are exposed through read and write properties with no checks.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Tajwid
{
    public class Exercise : ScriptableObject
    {
        [SerializeField]
        private Question[]      _questions;
        /// <summary>
        /// No ordering or range between the three star values is enforced here. They are stored
        /// exactly as set.
        /// </summary>
        [SerializeField]
        private int             _oneStar;
        [SerializeField]
        private int             _twoStar;
        [SerializeField]
        private int             _threeStar;

        public Question[] Questions
        {
            get
            {
                return _questions;
            }
            set
            {
                _questions = value;
            }
        }

        public int OneStar
        {
            get
            {
                return _oneStar;
            }
            set
            {
                _oneStar = value;
            }
        }

        public int TwoStar
        {
            get
            {
                return _twoStar;
            }
            set
            {
                _twoStar = value;
            }
        }

        public int ThreeStar
        {
            get
            {
                return _threeStar;
            }
            set
            {
                _threeStar = value;
            }
        }
    }
}
