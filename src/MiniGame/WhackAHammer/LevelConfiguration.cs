/*
 * Stores one Whack-a-Hammer level as a ScriptableObject asset, and GameManager reads it read-only
 * through getters in Awake. It sets the round duration, the background and tutorial sprites, the
 * player prefab, and the prefab arrays for hammers, food and optional VFX.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.WhackAHammer
{
    public class LevelConfiguration : ScriptableObject
    {
        [SerializeField]
        protected float duration;

        [SerializeField]
        protected Sprite background;
        [SerializeField]
        protected Sprite tutorial;

        [SerializeField]
        protected GameObject playerPrefab;
        /// <summary>
        /// This array may be null or empty, and GameManager then spawns no VFX.
        /// </summary>
        [SerializeField]
        protected GameObject[] VFXPrefab;
        [SerializeField]
        protected GameObject[] foodPrefab;
        /// <summary>
        /// Hammer i is spawned from GameManager's hammer interval i, so this array needs at least
        /// as many entries as there are hammer intervals.
        /// </summary>
        [SerializeField]
        protected GameObject[] hammerPrefab = new GameObject[5];

        public GameObject[] HammerPrefabs
        {
            get { return hammerPrefab;}
        }

        public GameObject[] FoodPrefabs
        {
            get { return foodPrefab; }
        }

        public GameObject[] VFX
        {
            get { return VFXPrefab; }
        }

        public GameObject PlayerPrefab
        {
            get { return playerPrefab; }
        }

        public Sprite Background
        {
            get { return background; }
        }

        public Sprite Tutorial
        {
            get { return tutorial; }
        }

        public float Duration
        {
            get { return duration; }
        }
    }
}
