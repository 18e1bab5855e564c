using UnityEngine;

namespace GARRETRA.MiniGame.Crane
{
    /// <summary>
    /// A spawner that spawns picking objects
    /// </summary>
    public class ObjectSpawner : MonoBehaviour
    {
        //---------- Properties ----------//
        /// <summary>
        /// A property that controls Bool _isGameEnded
        /// </summary>
        public bool IsGameEnded
        {
            set
            {
                _isGameEnded = value;
            }
        }
        /// <summary>
        /// A property that controls Bool _isGameStarted
        /// </summary>
        public bool IsGameStarted
        {
            set
            {
                _isGameStarted = value;
            }
        }
        /// <summary>
        /// A property that controls Float[] _spawnInterval
        /// </summary>
        public float[] SpawnInterval
        {
            set
            {
                _spawnInterval = value;
            }
        }
        /// <summary>
        /// A property that controls ObjectSpawner _instance
        /// </summary>
        public static ObjectSpawner Instance
        {
            get
            {
                return _instance;
            }
        }

        ///---------- Fields ----------//
        /// <summary>
        /// An array of items that will be spawned
        /// </summary>
        [Tooltip("Drop prefabs for item A,B,C,D,E, and F, respectively, here")]
        [SerializeField]
        private PickupController[] _spawnedItem;
        /// <summary>
        /// The spawn interval for each type of item
        /// </summary>
        [SerializeField]
        [Tooltip("Spawn interval for each item A,B,C,D,E, F, G, respectively")]
        private float[] _spawnInterval;
        /// <summary>
        /// The maximum amount of object type A spawned within the scene
        /// </summary>
        [Tooltip("Maximum number of instance exists within scene for each item A,B,C,D,E, and F, respectively")]
        [SerializeField]
        private int _maxASpawnAmount;
        /// <summary>
        /// A vector that stores the lower left border of two dimentional plane for all item
        /// </summary>
        [SerializeField]
        private Transform _bottomLeftPoint;
        /// <summary>
        /// A vector that stores the upper right border of two dimentional plane for all item
        /// </summary>
        [SerializeField]
        private Transform _topRightPoint;
        /// <summary>
        /// A 2D position checker object
        /// </summary>
        [SerializeField]
        private PositionChecker _collisionChecker;
        /// <summary>
        /// An singleton instance of ObjectSpawner
        /// </summary>
        private static ObjectSpawner _instance;
        /// <summary>
        /// A boolean to check if game has ended
        /// </summary>
        private bool _isGameEnded;
        /// <summary>
        /// A boolean to check if game has started
        /// </summary>
        private bool _isGameStarted;
        /// <summary>
        /// A float to store the minimum axis on X axis
        /// </summary>
        private float _minimumXAxis;
        /// <summary>
        /// A float to store the minimum axis on Y axis
        /// </summary>
        private float _minimumYAxis;
        /// <summary>
        /// A float to store the maximum axis on X axis
        /// </summary>
        private float _maximumXAxis;
        /// <summary>
        /// A float to store the maximum axis on Y axis
        /// </summary>
        private float _maximumYAxis;
        /// <summary>
        /// A stopwatch that will determines when to respawn the items
        /// </summary>
        private float _waitTime;
        /// <summary>
        /// Current number of item A inside the scene
        /// </summary>
        private int _itemACount;
        /// <summary>
        /// A float containing the time to spawn in each type
        /// </summary>
        private float[] _timeToSpawn;
        /// <summary>
        /// A buffer holding the level's pickable objects
        /// </summary>
        private GameObject[] _temp = new GameObject[8];
        /// <summary>
        /// An int indicating the amount of initial spawns
        /// </summary>
        private int _initialSpawn = 3;

        //---------- Methods ----------//
        /// <summary>
        /// A method that is called when this instance is loaded
        /// </summary>
        private void Awake()
        {
            //initialize singleton instance
            _instance = this;
        }

        /// <summary>
        /// A method called before the first frame
        /// </summary>
        private void Start()
        {
            _isGameEnded = false;
            _isGameStarted = true;
            _minimumXAxis = _bottomLeftPoint.position.x;
            _minimumYAxis = _bottomLeftPoint.position.y;
            _maximumXAxis = _topRightPoint.position.x;
            _maximumYAxis = _topRightPoint.position.y;
            _waitTime = 0.0f;
            _itemACount = 0;
            // Eight slots to match the _temp buffer; _spawnedItem and _spawnInterval must not be
            // longer than this.
            _timeToSpawn = new float[8];

            // This loop ends only after three type 0 items are placed. Each try can fail when the
            // spot is taken or the item A limit is reached, and then the frame never finishes.
            // _initialSpawn goes down only on the not-aged path, so type 0 must be a not-aged item
            // and _maxASpawnAmount must be at least 3.
            while(_initialSpawn > 0)
            {
                SpawnItem(0);
            }
        }

        /// <summary>
        /// A method called every frame
        /// </summary>
        private void Update()
        {
            //check if game has ended
            if (!_isGameEnded && _isGameStarted)
            {
                for(int i = 0; i < _spawnedItem.Length; i++)
                {
                    // Each type has its own clock. The clock is reset only when a spawn succeeds,
                    // so after a failed try the type tries again on every frame.
                    _timeToSpawn[i] += Time.deltaTime;

                    // _spawnInterval needs at least as many entries as _spawnedItem.
                    if (_timeToSpawn[i] >= _spawnInterval[i])
                    {
                        if (_spawnedItem[i].IsMoving)
                        {
                            SpawnMovingItem(i);
                        }
                        else
                        {
                            SpawnItem(i);
                        }
                    }
                }
            }
        }
        
        private void OnDestroy()
        {
            _spawnedItem = null;
            _spawnInterval = null;
            _bottomLeftPoint = null;
            _topRightPoint = null;
            _collisionChecker = null;
            _temp = null;
            _timeToSpawn = null;

            _instance = null;
        }

        //----------------------//
        /// <summary>
        /// A method to decrease amount of item
        /// </summary>
        public void DecreaseItem()
        {
            // Called from outside when an item A leaves the field, so another can spawn under the
            // _maxASpawnAmount limit.
            _itemACount--;
        }

        //----------------------//
        /// <summary>
        /// A method to set items to be spawned
        /// </summary>
        /// <param name="levelConfiguration"></param>
        public void SetSpawnItems(LevelConfiguration levelConfiguration)
        {
            // The level's prefabs are copied into the eight-slot buffer; a level with more than
            // eight prefabs throws here.
            System.Array.Copy(levelConfiguration.PickableObjects, _temp, levelConfiguration.PickableObjects.Length);
            for(int i = 0; i < _spawnedItem.Length; i++)
            {
                // _spawnedItem keeps its size from the Inspector, and slot i is filled from the
                // level's prefab i. Any slot with no level prefab would be null.
                _spawnedItem[i] = _temp[i].GetComponent<PickupController>();
                // This sets the sound on the prefab asset itself, so every later clone of it uses
                // the same sound.
                _spawnedItem[i].SFX = levelConfiguration.SFX;
            }
        }

        /// <summary>
        /// A method to spawn items
        /// </summary>
        /// <param name="type"></param>
        private void SpawnItem(int type)
        {
            // generate a position to clone
            Vector3 temp = new Vector3(
                                Random.Range(_minimumXAxis, _maximumXAxis),
                                Random.Range(_minimumYAxis, _maximumYAxis));

            // check whether the position is clear or not
            Collider2D[] collider = Physics2D.OverlapCircleAll(temp, 1f);

            // A 1-unit circle with no colliders means the spot is free; if the spot is taken,
            // nothing spawns and the clock is not reset.
            if (collider.Length < 1)
            {
                // Items that are not aged count against the item A limit; aged items do not.
                if (!_spawnedItem[type].IsAged)
                {
                    // if it is resource item, check for maxSpawnAmount first
                    if (_itemACount < _maxASpawnAmount)
                    {
                        Instantiate<PickupController>(_spawnedItem[type], temp, Quaternion.identity);
                        _itemACount++;
                        _timeToSpawn[type] = 0.0f;

                        // Only the not-aged path counts down the initial spawns that Start waits
                        // for.
                        if (_initialSpawn > 0)
                        {
                            _initialSpawn--;
                        }
                    }
                }

                else
                {
                    Instantiate(_spawnedItem[type], temp, Quaternion.identity);
                    _timeToSpawn[type] = 0.0f;
                }
            }
        }

        /// <summary>
        /// A method to spawn moving item
        /// </summary>
        /// <param name="type"></param>
        private void SpawnMovingItem(int type)
        {
            // generate a position to clone
            Vector3 temp = new Vector3(
                                Random.Range(_minimumXAxis, _maximumXAxis),
                                Random.Range(_minimumYAxis, _maximumYAxis));
            // Movement offsets are capped at 10 units per axis and kept inside the spawn area.
            float[] axis = FindMovementLimit(temp, 10);

            // check whether the position is clear or not
            Collider2D[] collider = Physics2D.OverlapCircleAll(temp, 2f);

            if (collider.Length < 1)
            {
                // The endpoint is a random offset within the limits on each axis, so it stays
                // inside the spawn bounds.
                float x = temp.x + Random.Range(axis[0],axis[1]);
                float y = temp.y + Random.Range(axis[2],axis[3]);
                Vector3 dest = new Vector3(x, y);
                Collider2D[] destCollider = Physics2D.OverlapCircleAll(dest, 2f);

                if (destCollider.Length < 1)
                {
                    // check whether the area in between the two points already contains something
                    Collider2D[] tempArray = Physics2D.OverlapAreaAll(temp, dest);
                    // The start, the endpoint and the box between them must all be free, or
                    // nothing spawns this frame and the clock keeps its value.
                    if (tempArray.Length < 1)
                    {
                        // create position checker
                        // calculate middle position
                        // set it to the middle of the two points
                        Vector3 axis2 = new Vector3((temp.x+dest.x)/2, (temp.y+dest.y)/2);
                        // The checker box covers the path between the two points. For example,
                        // from (0,0) to (4,2) it sits at (2,1) with size 4 by 2, which marks the
                        // path as taken for later spawns.
                        PositionChecker positionChecker = Instantiate<PositionChecker>(_collisionChecker, axis2, Quaternion.identity);
                        BoxCollider2D boxCollider = positionChecker.GetComponent<BoxCollider2D>();

                        // calculate the distance on each axis
                        float xDist = Mathf.Abs(temp.x - dest.x);
                        float yDist = Mathf.Abs(temp.y - dest.y);

                        // set it to the size of two points
                        boxCollider.size = new Vector2(xDist, yDist);

                        PickupController moving = Instantiate<PickupController>(_spawnedItem[type], temp, Quaternion.identity);
                        // The checker lives as long as the moving item stays in the field.
                        positionChecker.Duration = moving.MaxSecondsInField;
                        moving.Checker = positionChecker;

                        moving.StartPosition = temp;
                        moving.EndPosition = dest;

                        _timeToSpawn[type] = 0.0f;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// A method to find movement limit of moving items
        /// </summary>
        /// <param name="position"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        private float[] FindMovementLimit(Vector3 position, float radius)
        {
            float[] temp = new float[4];

            // Lowest X offset: the smaller of the distance to the left border and the radius. For
            // example, at x = 3 with left border 0 and radius 10, this gives -3.
            temp[0] = Mathf.Max(_minimumXAxis - position.x, -1 * radius);
            temp[1] = Mathf.Min(_maximumXAxis - position.x, radius);

            temp[2] = Mathf.Max(_minimumYAxis - position.y, -1 * radius);
            temp[3] = Mathf.Min(_maximumYAxis - position.y, radius);

            return temp;
        }
    }
}
