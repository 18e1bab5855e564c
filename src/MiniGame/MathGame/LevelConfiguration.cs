/*
 * A level asset for the math mini-game, read by GameManager through read-only properties. It sets
 * the time limit, the range of numbers to draw from, the item count for each wave, which of four
 * operators may appear, and whether negative numbers may appear.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.MathGame
{
    public class LevelConfiguration : ScriptableObject
    {
        [SerializeField] protected float duration = 0;

        [SerializeField] protected int minimumNumber = 0;
        [SerializeField] protected int maximumNumber = 0;

        /// <summary>
        /// GameManager sums these counts for scoring, and the array length sets how many waves
        /// there are.
        /// </summary>
        [SerializeField] protected int[] waves;

        [SerializeField] protected bool usePenjumlahan;
        [SerializeField] protected bool usePengurangan;
        [SerializeField] protected bool usePerkalian;
        [SerializeField] protected bool usePembagian;

        /// <summary>
        /// This is on by default. When it is off, drawn numbers are made positive and subtraction
        /// never gives a negative result.
        /// </summary>
        [SerializeField] protected bool useNegatives = true;

        public float Duration { get { return duration; } }

        public int[] Waves { get { return waves; } }

        public int Minimum { get { return minimumNumber; } }

        public int Maximum { get { return maximumNumber; } }

        public bool UseNegatives { get { return useNegatives; } }

        public bool UsePenjumlahan { get { return usePenjumlahan; } }

        public bool UsePengurangan { get { return usePengurangan; } }

        public bool UsePerkalian { get { return usePerkalian; } }

        public bool UsePembagian { get { return usePembagian; } }
    }
}
