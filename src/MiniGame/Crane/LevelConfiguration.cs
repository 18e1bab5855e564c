using UnityEngine;
using GARRETRA.MiniGame.Crane.Classes;

namespace GARRETRA.MiniGame.Crane
{
    /// <summary>
    /// Level configuration for crane game
    /// </summary>
    public class LevelConfiguration : ScriptableObject
    {
        //---------- Properties ----------//
        /// <summary>
        /// A property that controls Sprite background
        /// </summary>
        public Sprite Background
        {
            // Sprite shown behind the crane game for this level.
            get
            {
                return background;
            }
            set
            {
                background = value;
            }
        }
        /// <summary>
        /// A property that controls GameObject[] pickableObjects
        /// </summary>
        public GameObject[] PickableObjects
        {
            // The spawner copies this array into an eight-slot buffer, so it may hold at most
            // eight prefabs, and each must have a PickupController.
            get
            {
                return pickableObjects;
            }
            set
            {
                pickableObjects = value;
            }
        }
        /// <summary>
        /// A property that controls Classes.PickupSFX sfx
        /// </summary>
        public PickupSFX SFX
        {
            // The spawner gives this sound set to every pickup prefab of the level.
            get
            {
                return sfx;
            }
            set
            {
                sfx = value;
            }
        }
        /// <summary>
        /// A property that controls float spawnInterval
        /// </summary>
        public float[] SpawnInterval
        {
            // The spawner reads these by the same index as the spawned item types, so each slot
            // lines up with one prefab.
            get
            {
                return spawnInterval;
            }
            set
            {
                spawnInterval = value;
            }
        }
        /// <summary>
        /// A property that controls float duration
        /// </summary>
        public float Duration
        {
            // Round length in seconds for this level.
            get
            {
                return duration;
            }
            set
            {
                duration = value;
            }
        }
        /// <summary>
        /// A property that controls float pendulumSpeed
        /// </summary>
        public float PendulumSpeed
        {
            // Used as the swing speed of the pendulum.
            get
            {
                return pendulumSpeed;
            }
            set
            {
                pendulumSpeed = value;
            }
        }

        //---------- Fields ----------//
        /// <summary>
        /// A sprite used as game's background
        /// </summary>
        [Header("Background")]
        [SerializeField]
        protected Sprite background;
        /// <summary>
        /// An array of objects used as spawned items
        /// </summary>
        [Header("Spawned Objects")]
        [SerializeField]
        protected GameObject[] pickableObjects;
        /// <summary>
        /// The SFX for spawned item
        /// </summary>
        [Header("Pickup SFXs")]
        [SerializeField]
        protected PickupSFX sfx;
        /// <summary>
        /// A float indicating game duration
        /// </summary>
        [SerializeField]
        [Header("Game Configuration")]
        protected float duration = 120.0f;
        /// <summary>
        /// A float indicating pendulum's move speed
        /// </summary>
        [SerializeField]
        protected float pendulumSpeed = 1.0f;
        /// <summary>
        /// An array of floats indicating the spawning interval for each type of spwawned objects
        /// </summary>
        [SerializeField]
        protected float[] spawnInterval = new float[]
        {
            7.0f,
            13.0f,
            28.0f,
            17.0f,
            9.0f,
            20.0f,
            30.0f,
            24.0f
        };
    }

}
