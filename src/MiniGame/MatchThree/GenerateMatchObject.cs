/*
 * Serializable description of one tile kind on the board: its background, letter sprite, animation
 * sprite, held-state sprite and audio. Equality and the == and != operators compare only the
 * Hijaiyah sprite, so two entries that differ in any other field still count as the same kind.
 * GameManager relies on this both to compare tiles on the grid and to find an entry's position
 * with List.IndexOf.
 */
using System;
using UnityEngine;

namespace GARRETRA.MiniGame.MatchThree
{
    [System.Serializable]
    public struct GenerateMatchObject : IEquatable<GenerateMatchObject>
    {
        /// <summary>
        /// The default struct, with every sprite and the audio left at their default values.
        /// </summary>
        public static GenerateMatchObject Default = new GenerateMatchObject();
        [SerializeField]
        private Sprite _background;

        [SerializeField]
        private Sprite _hijaiyah;

        [SerializeField]
        private Sprite _hijaiyahAnimation;

        [SerializeField]
        private Sprite _onHold;

        [SerializeField]
        private AudioDetail _audio;

        public Sprite OnHold
        {
            get
            {
                return _onHold;
            }

            set
            {
                _onHold = value;
            }
        }

        public Sprite HijaiyahAnimation
        {
            get
            {
                return _hijaiyahAnimation;
            }

            set
            {
                _hijaiyahAnimation = value;
            }
        }

        public AudioDetail Audio
        {
            get
            {
                return _audio;
            }

            set
            {
                _audio = value;
            }
        }

        public Sprite Background
        {
            get
            {
                return _background;
            }

            set
            {
                _background = value;
            }
        }

        public Sprite Hijaiyah
        {
            get
            {
                return _hijaiyah;
            }

            set
            {
                _hijaiyah = value;
            }
        }

        /// <summary>
        /// Uses UnityEngine.Object equality on the sprite, so two entries that both have no
        /// Hijaiyah sprite are equal, whatever their other fields hold.
        /// </summary>
        public bool Equals(GenerateMatchObject other)
        {

            return this._hijaiyah == other.Hijaiyah;
        }

        /// <summary>
        /// Unboxes the argument, so passing anything other than a GenerateMatchObject throws.
        /// </summary>
        public override bool Equals(object other)
        {
            GenerateMatchObject otherGenerateMatchObject = (GenerateMatchObject)other;
            return Equals(otherGenerateMatchObject);
        }

        

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        
        // Must Use use the (!=) and (==) operators
        public static bool operator ==(GenerateMatchObject g1, GenerateMatchObject g2)
        {
            return g1.Equals(g2);
        }

        // Must Use use the (!=) and (==) operators
        public static bool operator !=(GenerateMatchObject g1, GenerateMatchObject g2)
        {
            return !g1.Equals(g2);
        }
    }
}
