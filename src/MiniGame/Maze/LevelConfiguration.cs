/*
 * Stage asset read by MazeGameManager on Awake: it spawns the player, background, tutorial,
 * optional decoration and shadow from it, takes the win count, and hands it to LevelGenerator for
 * patterns and walls and to SpawnManager.SetSpawnables.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// Configure each stage
    /// sprite/color on the field and player
    /// obstacles
    /// </summary>
    public class LevelConfiguration : ScriptableObject
    {
        /// <summary>
        /// Replaces MazeGameManager's own target count; goal pickup effects are indexed by the
        /// running count, so that array needs at least this many entries.
        /// </summary>
        [Header("Number of item to win")]
        [SerializeField]
        private int _targetItemCount;
        
        /// <summary>
        /// The player is instantiated at the origin and later found through
        /// FindObjectOfType&lt;PlayerController&gt;, so this prefab needs a PlayerController such
        /// as Malik.
        /// </summary>
        [Header("Level Prefabs")]
        [SerializeField]
        private GameObject _player;
        [SerializeField]
        private bool _useShadow;
        /// <summary>
        /// Parented to the camera so it moves with the view.
        /// </summary>
        [SerializeField]
        private GameObject _background;
        /// <summary>
        /// LevelGenerator picks one at random for each quadrant centre.
        /// </summary>
        [SerializeField]
        private GameObject[] _patterns;
        /// <summary>
        /// Instantiated without a null check, then fitted to the tutorial holder.
        /// </summary>
        [SerializeField]
        private GameObject _tutorial;
        [SerializeField]
        private GameObject _decoration;
        
        [Header("Pickup Prefabs")]
        [SerializeField]
        private SpawnedItem _haste;
        [SerializeField]
        private SpawnedItem _slow;
        /// <summary>
        /// If either Expand or Shrink is null, the first buff slot images are made transparent.
        /// </summary>
        [SerializeField]
        private SpawnedItem _expand;
        [SerializeField]
        private SpawnedItem _shrink;
        [SerializeField]
        private SpawnedItem _bonus;
        [SerializeField]
        private GameObject _goal;
        
        /// <summary>
        /// Selects PredefinedWall over the Walls array for LevelGenerator's boundary.
        /// </summary>
        [Header("Obstacle Prefab")]
        [SerializeField]
        private bool _usePredefinedWall;
        [SerializeField]
        private StageWall[] _walls;
        [SerializeField]
        private SpawnedItem _movingObstacle;
        [SerializeField]
        private GameObject _predefinedWall;

        public int TargetItemCount { get => _targetItemCount; 
            set => _targetItemCount = value; }
        public bool UsePredefinedWall { get => _usePredefinedWall; 
            set => _usePredefinedWall = value; }
        public bool UseShadow { get => _useShadow; set => _useShadow = value; }

        public GameObject Player { get => _player; set => _player = value; }
        public GameObject Tutorial { get => _tutorial; set => _tutorial = value; }
        public GameObject Background { get => _background; set => _background = value; }
        public GameObject Decoration { get => _decoration; set => _decoration = value; }
        public GameObject PredefinedWall { get => _predefinedWall; set => _predefinedWall = value; }
        public GameObject[] Patterns { get => _patterns; set => _patterns = value; }
        public SpawnedItem Haste { get => _haste; set => _haste = value; }
        public SpawnedItem Slow { get => _slow; set => _slow = value; }
        public SpawnedItem Expand { get => _expand; set => _expand = value; }
        public SpawnedItem Shrink { get => _shrink; set => _shrink = value; }
        public SpawnedItem Bonus { get => _bonus; set => _bonus = value; }
        public GameObject Goal { get => _goal; set => _goal = value; }
        public StageWall[] Walls { get => _walls; set => _walls = value; }
        public SpawnedItem MovingObstacle { get => _movingObstacle; set => _movingObstacle = value; }
    }
}
