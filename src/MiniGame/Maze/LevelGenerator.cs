/*
 * Builds the stage layout from Start on a fixed 52 by 52 grid. It first builds a boundary: either
 * a ring of randomly chosen StageWall prefabs, or one predefined wall object turned by a random
 * quarter turn. Then, when _shouldCreateMaze is set, it places a randomly chosen, rotated pattern
 * under each quadrant centre. SetLevelConfiguration supplies the patterns and wall choices and has
 * to run before Start for them to apply; MazeGameManager calls it from Awake.
 */
using GARRETRA.MiniGame.Maze.Class;
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// Main class to create stage field
    /// to be followed by SpawnManager to generate
    /// required objects
    /// </summary>
    public class LevelGenerator : MonoBehaviour
    {
        [SerializeField]
        private WallType _wallType;
        [Header("If using auto wall type")]
        [SerializeField]
        private StageWall[] _wallPrefab;
        [Header("If using predefined wall type")]
        [SerializeField]
        private GameObject _wall;
        
        [Header("Level Generator")]
        [SerializeField]
        private Transform[] _quadrantCenters;
        [SerializeField]
        private GameObject[] _quadrantPatterns;
        [Header("Boundary Builder")]
        [SerializeField]
        private bool _isBounded = true;
        private GoalItem _itemToClearGame;

        /// <summary>
        /// Public, so Unity serializes it and it can be set in the Inspector; when false, no
        /// quadrant patterns are spawned.
        /// </summary>
        public bool _shouldCreateMaze;
        private int _width, _height;
        private float _obstacleToFieldRatio = 0.125f;
        /// <summary>
        /// The boundary loops and Width/Height use this, while Start sizes _cells and wall
        /// placement from _width/_height; all are 52, and growing only this one would index past
        /// _cells.
        /// </summary>
        private IntVector2 _fieldSize = new IntVector2(52, 52);

        /// <summary>
        /// Holds each boundary wall at its grid cell; interior cells stay null.
        /// </summary>
        StageWall[,] _cells;

        public float Width => _fieldSize.x;
        public float Height => _fieldSize.y;

        /// <summary>
        /// Four quarter turns about z, shared by pattern and predefined wall placement.
        /// </summary>
        private Quaternion[] patternRotation = 
        {
            Quaternion.Euler(0, 0, 0),
            Quaternion.Euler(0, 0, 90f),
            Quaternion.Euler(0, 0, 180f),
            Quaternion.Euler(0, 0, 270f)
        };

        private void Start()
        {
            _width = 52;
            _height = 52;

            _cells = new StageWall[_width, _height];

            if (_isBounded)
            {
                CreateBoundary();
            }

            if (_shouldCreateMaze)
            {
                GenerateField();
            }
        }

        private void OnDestroy()
        {
            _wallPrefab = null;
            _wall = null;
            _quadrantCenters = null;
            _quadrantPatterns = null;
            _itemToClearGame = null;

            _cells = null;
            patternRotation = null;
        }

        /// <summary>
        /// set stage background
        /// </summary>
        /// <param name="levelConfiguration"></param>
        public void SetLevelConfiguration(LevelConfiguration levelConfiguration)
        {
            _quadrantPatterns = levelConfiguration.Patterns;
            _wallPrefab = levelConfiguration.Walls;
            // The Inspector choice of _wallType is always overwritten here, but _wall is only
            // replaced when the predefined type is chosen.
            _wallType = levelConfiguration.UsePredefinedWall ? WallType.PREDEFINED : WallType.AUTO;
            if (levelConfiguration.UsePredefinedWall)
            {
                _wall = levelConfiguration.PredefinedWall;
            }
        }

        /// <summary>
        /// create maze boundary if needed
        /// </summary>
        private void CreateBoundary()
        {
            if (_wallType == WallType.AUTO)
            {
                // Only edge cells get a wall: on a 52 by 52 grid that is 52 × 4 − 4 = 204 walls,
                // with each corner counted once.
                for (int i = 0; i < _fieldSize.x; i++)
                {
                    for (int j = 0; j < _fieldSize.y; j++)
                    {
                        bool isLeftBoundary = i == 0;
                        bool isRightBoundary = i == _fieldSize.x - 1;
                        bool isUpBoundary = j == 0;
                        bool isDownBoundary = j == _fieldSize.y - 1;

                        if (isLeftBoundary || isRightBoundary || isUpBoundary || isDownBoundary)
                        {
                            CreateMaze(new IntVector2(i, j));
                        }
                    }
                }
            }
            else if (_wall != null)
            {
                // Placed at the world origin, not under this generator.
                Instantiate(_wall, Vector3.zero, patternRotation[Random.Range(0, patternRotation.Length)]);
            }
            else
            {
                Debug.LogError("Wall is not defined");
            }
        }

        /// <summary>
        /// generate visuals mapping
        /// </summary>
        private void GenerateField()
        {
            if (_quadrantCenters.Length > 0)
            {
                for (int i = 0; i < _quadrantCenters.Length; i++)
                {
                    // Random.Range with ints excludes the upper bound, so the index stays below
                    // the array length.
                    int _patternChoice = Random.Range(0, _quadrantPatterns.Length);
                    int _patternRotationChoice = Random.Range(0, patternRotation.Length);
                    var _pattern = _quadrantPatterns[_patternChoice];
                    // Spawned at the prefab's own position, then reparented and zeroed so it sits
                    // exactly on the quadrant centre whatever that position was.
                    GameObject _spawnedPattern = Instantiate(_pattern,
                        _pattern.transform.position,
                        patternRotation[_patternRotationChoice]);
                    _spawnedPattern.transform.parent = _quadrantCenters[i].transform;
                    _spawnedPattern.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                Debug.Log("Quadrant not declared, no pattern was initialized");
            }
        }

        private StageWall CreateMaze(IntVector2 coordinate)
        {
            int x = coordinate.x;
            int y = coordinate.y;

            int _maze = Random.Range(0, _wallPrefab.Length);
            StageWall newWall = Instantiate(_wallPrefab[_maze]);
            _cells[x, y] = newWall;
            newWall.Coordinate = coordinate;
            newWall.transform.parent = transform;
            // Centres the grid on this transform with unit spacing: cell 0 sits at −25.5 and cell
            // 51 at 25.5 on each axis.
            newWall.transform.localPosition = new Vector3(
                x - _width * 0.5f + 0.5f,
                y - _height * 0.5f + 0.5f);

            return newWall;
        }
    }
}
