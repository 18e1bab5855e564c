/*
 * Scrolls an endless runner lane to the left. Background track sprites and a grid of empty tile
 * anchors (one column per obstacle row, one anchor per line holder) are shifted on each
 * UpdatePosition call and wrapped to the right once they pass off screen. Each wrapped tile column
 * is cleared and then filled from a queue of per-line prefab indexes, which QueuePattern refills
 * from the assigned SpawnPatternCollection whenever a column-count cooldown runs out. Init must
 * run before UpdatePosition, and SetPatternData must run before the first pattern is queued. After
 * Finish, tracks stop wrapping, no more columns are filled, and the goal sprite is brought in;
 * when it reaches the left it stops scrolling and moves the player through GameManager.
 */
using UnityPatterns;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.Runner
{
    public class RunnerTrack : Singleton<RunnerTrack>
    {
        /// <summary>
        /// Counted in recycled tile columns, not seconds: it drops by one for each wrapped column,
        /// and a new pattern is queued once it reaches zero or below.
        /// </summary>
        [SerializeField] private int _spawnCooldownTimer = 3;
        /// <summary>
        /// Added to the goal's x when it is placed after the last track, so the default puts it 50
        /// units left of that spot.
        /// </summary>
        [SerializeField] private float _goalOffset = -50f;
        [SerializeField] private Transform _tracksHolder;
        [SerializeField] private Transform[] _lineHolders;
        public bool IsSpawning = false;
        [SerializeField] private SpriteRenderer _goalObject;

        private float _scrollSpeed;
        private float _bonusScrollSpeed;
        private List<int[]> _spawnQueue;
        private SpriteRenderer[] _tracks;
        /// <summary>
        /// The first index is the column (GameManager.RowObstacle of them) and the second is the
        /// line holder the anchor sits under.
        /// </summary>
        private Transform[,] _tiles;
        private RectTransform _rectTransform;

        private float _newX;
        private Vector3 _newTrackPos;
        private Vector3 _newTilePos;
        private bool _isFinished = false;
        private float _goalXOffset;
        /// <summary>
        /// How many off-screen track checks are allowed to pass after Finish before the goal sprite
        /// is placed.
        /// </summary>
        private int _goalSpawnCount = 10;

        private float _trackMoved;
        private float _tileMoved;
        private float _screenWidth;
        private GameManager _gameManager;
        private SpawnPatternCollection _patternData;

        public UnityAction<Transform> OnNewTrackGenerated;

        public Transform[] LineHolders
        {
            get { return _lineHolders; }
            set { _lineHolders = value; }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _tracksHolder = null;
            _lineHolders = null;
            _goalObject = null;
            _spawnQueue = null;
            _tracks = null;
            _tiles = null;
            _rectTransform = null;
            _gameManager = null;
            _patternData = null;
        }

        /// <summary>
        /// Resets the bonus speed and the spawn queue, caches the track sprites in child order and
        /// builds the tile grid. _screenWidth is half the visible width of the orthographic main
        /// camera and serves as the left edge for tile wrapping. The goal sprite's width is
        /// measured before it is hidden.
        /// </summary>
        public void Init()
        {
            _bonusScrollSpeed = 0;

            _spawnQueue = new List<int[]>();
            _gameManager = GameManager.Instance;
            _tracks = new SpriteRenderer[_tracksHolder.childCount];

            var counter = 0;
            foreach (Transform child in _tracksHolder)
            {
                _tracks[counter] = child.GetComponent<SpriteRenderer>();
                counter++;
            }
            GenerateTiles();
            _screenWidth = Camera.main.orthographicSize * Camera.main.aspect;
            if (_goalObject != null)
            {
                _goalXOffset = GetSpriteWidth(_goalObject);
                _goalObject.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Creates one empty anchor per column and line, parents it to that line's holder and
        /// spaces the anchors TileWidth apart in local x, so column 3 with TileWidth 2 sits at
        /// local x 6. It reads _gameManager, so it can only run after Init has set it.
        /// </summary>
        private void GenerateTiles()
        {
            _tiles = new Transform[_gameManager.RowObstacle, _lineHolders.Length];

            for (int y = 0; y < _tiles.GetLength(1); y++)
            {
                for (int x = 0; x < _tiles.GetLength(0); x++)
                {
                    var tileObj = new GameObject();
                    tileObj.name = "X=" + x + ",Y=" + y;
                    _tiles[x, y] = tileObj.transform;
                    tileObj.transform.parent = _lineHolders[y];
                    tileObj.transform.localPosition = new Vector3(_gameManager.TileWidth * x, 0, 0);
                }
            }
        }

        public void SetPatternData(SpawnPatternCollection patternData)
        {
            _patternData = patternData;
        }

        public void UpdatePosition()
        {
            // Tracks, goal and tiles all move by this one distance in a frame so they stay
            // aligned; the bonus speed is added on top of the base speed.
            var speed = (_scrollSpeed + _bonusScrollSpeed) * Time.deltaTime;

            for (var idx = 0; idx < _tracks.Length; idx++)
            {
                var pos = _tracks[idx].transform.position;
                pos.x -= speed;
                _tracks[idx].transform.position = pos;
            }

            if(_goalObject != null && _goalObject.gameObject.activeInHierarchy)
            {
                var pos = _goalObject.transform.position;
                pos.x -= speed;
                _goalObject.transform.position = pos;
            }

            for (var idx = 0; idx < _tracks.Length; idx++)
            {
                var wide = GetSpriteWidth(_tracks[idx]);
                var pos = _tracks[idx].transform.position;

                // A track wraps once it is more than two of its own widths left of world zero. It
                // then moves to the largest track x plus its own width, so a rightmost track at 20
                // and a width of 10 give 30.
                if (pos.x < -wide * 2)
                {
                    var _tempPos = _tracks[0].transform.position.x;
                    for (var loopIdx = 1; loopIdx < _tracks.Length; loopIdx++)
                    {
                        if (_tempPos < _tracks[loopIdx].transform.position.x)
                            _tempPos = _tracks[loopIdx].transform.position.x;
                    }

                    var newPos = _tracks[idx].transform.position;
                    newPos.x = _tempPos + wide;
                    // After Finish the track is left where it is, so this check keeps firing; each
                    // hit uses up one of _goalSpawnCount before the goal is placed.
                    if (_isFinished)
                    {
                        if (_goalObject != null)
                        {
                            if (_goalSpawnCount > 0)
                            {
                                _goalSpawnCount--;
                            }
                            else
                            {
                                _goalObject.transform.parent = _tracksHolder;
                                var goalObjectPos = _goalObject.transform.position;
                                // The goal is placed half a track plus half its own width past the
                                // rightmost track, then shifted by _goalOffset. With the rightmost
                                // track at 20, a track 10 wide, a goal 4 wide and the default
                                // offset: 20 + 5 + 2 - 50 = -23.
                                goalObjectPos.x = _tempPos + (wide / 2) + (_goalXOffset / 2) + _goalOffset;
                                _goalObject.transform.position = goalObjectPos;
                                _goalObject.gameObject.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        _tracks[idx].transform.position = newPos;
                        OnNewTrackGenerated?.Invoke(_tracks[idx].transform);
                    }
                }
            }

            for (var idx = 0; idx < _tiles.GetLength(1); idx++)
            {
                for (var loopIdx = 0; loopIdx < _tiles.GetLength(0); loopIdx++)
                {
                    var pos = _tiles[loopIdx, idx].position;
                    pos.x -= speed;
                    _tiles[loopIdx, idx].position = pos;
                }
            }

            // Only the first line's tile decides when a column wraps, because every line in a
            // column shares its x. A column wraps once it is a full tile left of the camera's
            // visible left edge.
            for (var idx = 0; idx < _tiles.GetLength(0); idx++)
            {
                var pos = _tiles[idx, 0].position;
                if (pos.x < Camera.main.transform.position.x - _screenWidth - _gameManager.TileWidth)
                {
                    var tempPos = _tiles[0, 0].position.x;
                    for (var loopIdx = 1; loopIdx < _tiles.GetLength(0); loopIdx++)
                    {
                        if (tempPos < _tiles[loopIdx, 0].position.x)
                            tempPos = _tiles[loopIdx, 0].position.x;
                    }

                    // Every line of the column moves to one tile past the rightmost column and
                    // loses its spawned items, so the column comes back in empty.
                    for (var loopIdx = 0; loopIdx < _tiles.GetLength(1); loopIdx++)
                    {
                        var newPos = _tiles[idx, loopIdx].position;
                        newPos.x = tempPos + _gameManager.TileWidth;
                        _tiles[idx, loopIdx].position = newPos;
                        DestroyTileItems(_tiles[idx, loopIdx]);
                    }

                    // The oldest queued row fills the column that just wrapped. Nothing is spawned
                    // after Finish, but the queue keeps its entries.
                    if (_spawnQueue.Count > 0 && !_isFinished)
                    {
                        SpawnQueue(idx, _spawnQueue[0]);
                        _spawnQueue.RemoveAt(0);
                    }

                    // The cooldown ticks once per wrapped column, so pattern spacing is measured
                    // in columns rather than time.
                    _spawnCooldownTimer--;
                    if (_spawnCooldownTimer <= 0)
                    {
                        QueuePattern();
                    }
                }
            }
            
            // Once the goal's x falls to its own width or below, scrolling stops and the player is
            // moved.
            if(_goalObject != null && _isFinished && _goalObject.gameObject.activeInHierarchy)
            {
                if(_goalObject.transform.position.x <= _goalXOffset)
                {
                    _gameManager.StopScrolling();
                    _gameManager.MovePlayer();
                }
            }
        }

        /// <summary>
        /// Returns every item under the tile anchor to its pool through Recycle instead of
        /// destroying it.
        /// </summary>
        private void DestroyTileItems(Transform root)
        {
            foreach (Transform child in root)
            {
                child.gameObject.Recycle();
            }
        }

        /// <summary>
        /// Reads one entry per line holder from queue. A negative value leaves that line empty; any
        /// other value indexes GameManager.ObstaclePrefabs. Each item is spawned under the column's
        /// anchor with a z of minus the line index and unit scale, and a Coin has its hit flag
        /// cleared so a reused coin can be collected again.
        /// </summary>
        private void SpawnQueue(int row, int[] queue)
        {
            for (int itemIdx = 0; itemIdx < _tiles.GetLength(1); itemIdx++)
            {
                if (queue[itemIdx] >= 0)
                {
                    var obj = _gameManager.ObstaclePrefabs[queue[itemIdx]].Spawn(_tiles[row, itemIdx]);
                    obj.transform.localPosition = new Vector3(0, 0, itemIdx * -1);
                    obj.transform.localScale = Vector3.one;
                    var c = obj.GetComponent<Coin>();
                    if(c != null)
                        c.SetHit(false);
                    if (!obj.activeInHierarchy)
                        obj.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Rolls one value between 0 and 1, keeps every pattern whose SelectedChance is above it,
        /// and picks one of those uniformly. Its TileValues are cut into rows of one value per line
        /// and queued in order. With 3 lines, 15 values give 5 rows, and 16 values still give 5
        /// rows because a partial row is never queued.
        /// </summary>
        private void QueuePattern()
        {
            var random = Random.Range(0, 1.0f);
            var patternList = new List<SpawnPattern>();
            for (var i = 0; i < _patternData.Length; i++)
            {
                if (random < _patternData.Patterns[i].SelectedChance)
                    patternList.Add(_patternData.Patterns[i]);
            }

            if (patternList.Count > 0)
            {
                var randomIndex = Random.Range(0, patternList.Count);
                var selectedPattern = patternList[randomIndex];

                var curLine = 0;
                var queueArray = new int[_tiles.GetLength(1)];
                for (var i = 0; i < selectedPattern.TileValues.Length; i++)
                {
                    queueArray[curLine] = selectedPattern.TileValues[i];
                    curLine++;

                    if(curLine > queueArray.Length-1)
                    {
                        curLine = 0;
                        _spawnQueue.Add(queueArray);
                        queueArray = new int[_tiles.GetLength(1)];
                    }
                }

                _spawnCooldownTimer += patternList[randomIndex].CooldownTime;
            }

            // This 5 is added whether or not a pattern was chosen, so a roll with no match still
            // waits 5 columns.
            _spawnCooldownTimer += 5;
        }

        /// <summary>
        /// World width comes from the sprite's pixel width, pixels per unit and local x scale: 512
        /// px at 100 per unit with scale 2 gives 10.24.
        /// </summary>
        private float GetSpriteWidth(SpriteRenderer spriteRenderer)
        {
            return (spriteRenderer.sprite.rect.size.x / spriteRenderer.sprite.pixelsPerUnit * spriteRenderer.transform.localScale.x);
        }

        /// <summary>
        /// Adds to the bonus, which only Init resets.
        /// </summary>
        public void AddBonusSpeed(float value)
        {
            _bonusScrollSpeed += value;
        }

        public void Finish()
        {
            _isFinished = true;
        }

        public void SetScrollSpeed(float scrollSpeed)
        {
            _scrollSpeed = scrollSpeed;
        }
    }
}
