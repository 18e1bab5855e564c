/*
 * Builds and runs a grid jigsaw round. OnStart loads the level config and lays out a hidden grid
 * of target patches, each showing a cropped slice of the puzzle sprite. It can join neighbouring
 * cells into random multi-cell groups, then clones each group parent into a player piece placed
 * over the spawner panel and sets up scoring. Once the countdown ends, AnimatedShuffle mixes the
 * pieces and enables dragging while DoTiming runs the clock. Pieces report placements through the
 * static Instance, and Win runs when every cell is placed or time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.Puzzle
{
    public class PuzzleGameManager : BaseGameManager
    {
        /// <summary>
        /// Assigned in OnStart only when empty and cleared in OnDestroy; pieces reach the manager
        /// through it.
        /// </summary>
        private static PuzzleGameManager _instance;

        [Header("Puzzle Game Manager")]
        [SerializeField]
        private LevelConfiguration _defaultPuzzleLevelConfig;
        [SerializeField]
        private int _duration;

        [SerializeField]
        private Image _UIGame;
        [SerializeField]
        private Image _backgroundImage;
        [SerializeField]
        private Image _completedAnswerImage;
        [SerializeField]
        private PuzzleAnswerPatch _answerPatchPrefab;
        [SerializeField]
        private GridLayoutGroup _answerSpawnerPanel;
        [SerializeField]
        private float _answerPatchSize;
        [SerializeField]
        private float _answerPatchSpacing;
        [SerializeField]
        private GameObject _answerSpawnPoint;
        [SerializeField]
        private UIStarTracker _puzzleStarTracker;
        [SerializeField]
        private Text _puzzleTimerText;
        [SerializeField]
        private AudioDetail _timeUpSFX;
        [SerializeField]
        private AudioDetail _onCorrectSFX;

        private LevelConfiguration _puzzleLevelConfig;

        /// <summary>
        /// Indexed [row, column]; each target's position, sprite slice and name all come from these
        /// indices.
        /// </summary>
        private PuzzleAnswerPatch[,] _correctAnswerPatches;
        /// <summary>
        /// Holds one entry per draggable piece, meaning per group parent rather than per cell.
        /// </summary>
        private List<PuzzleAnswerPatch> _playerAnswerPatches;

        private GameObject[,] _answerPatchSpawners;

        private PuzzleScoringSystem _puzzleScoringSystem;
        private Timer _puzzleTimer;

        private int _patchCountVertical;
        private int _patchCountHorizontal;
        /// <summary>
        /// Counts cells, not pieces, and CorrectPuzzlePiecePlaced subtracts whole group sizes from
        /// it.
        /// </summary>
        private int _notYetPlacedPuzzlePatch;

        private float _patchWidth;
        private float _patchHeight;
        private float _scorePerCorrectMove;

        private bool _isPatchSquare;
        private bool _isShuffle;

        public static PuzzleGameManager Instance { get { return _instance; } }
        public LevelConfiguration LevelConfig { get { return _puzzleLevelConfig; } }

        protected override void Awake()
        {
            base.Awake();
            _puzzleScoringSystem = GetComponent<PuzzleScoringSystem>();
            _puzzleTimer = GetComponent<Timer>();
        }

        protected override void OnStart()
        {
            _puzzleLevelConfig = (LevelConfiguration) Singleton<GameData>.Instance.LevelConfiguration;

            if (_puzzleLevelConfig == null)
            {
                print("Using default level config");
                // Falls back to the inspector config when GameData has no level configuration.
                _puzzleLevelConfig = _defaultPuzzleLevelConfig;
            }

            RectTransform _UIRectTransform = _completedAnswerImage.GetComponent<RectTransform>();

            _completedAnswerImage.sprite = _puzzleLevelConfig.PuzzleSprite;
            _backgroundImage.sprite = _puzzleLevelConfig.BackgroundSprite;

            _patchCountVertical = _puzzleLevelConfig.CountPatchHorizontal;
            _patchCountHorizontal = _puzzleLevelConfig.CountPatchHorizontal;

            // Cell size is the image size divided by the counts. For example, a 600 by 600 image
            // split 3 by 3 gives cells of 200 by 200.
            _patchWidth = _UIRectTransform.sizeDelta.x / _patchCountVertical;
            _patchHeight = _UIRectTransform.sizeDelta.y / _patchCountHorizontal;

            _correctAnswerPatches = new PuzzleAnswerPatch[_patchCountVertical, _patchCountHorizontal];
            _playerAnswerPatches = new List<PuzzleAnswerPatch>();

            _answerPatchSpawners = new GameObject[_patchCountVertical, _patchCountHorizontal];

            _notYetPlacedPuzzlePatch = _patchCountVertical * _patchCountHorizontal;

            _isPatchSquare = _puzzleLevelConfig.IsPieceSquare;
            _isShuffle = _puzzleLevelConfig.IsShuffleAtStart;

            if(_instance == null)
            {
                _instance = this;
            }

            // Must run before the SelfAssignID calls below, so ids run 1 to N in row-major order.
            // For example, in a 3 by 3 grid, cell (1,2) gets id 6.
            PuzzleAnswerPatch.RefreshStatics();

            for (int i = 0; i < _patchCountVertical; i++)
            {
                for (int j = 0; j < _patchCountHorizontal; j++)
                {
                    _correctAnswerPatches[i, j] = Instantiate(_answerPatchPrefab);
                    _correctAnswerPatches[i, j].transform.SetParent(_UIGame.transform, false);

                    _correctAnswerPatches[i, j].gameObject.name = "CorrectPatch" + i + j;

                    RectTransform _correctPatchRectTransform = _correctAnswerPatches[i, j].GetComponent<RectTransform>();
                    // Offsets place the target at column j and row i inside the image's rectangle.
                    // For example, with j = 2 and a width of 200, the left edge moves 400 to the
                    // right.
                    _correctPatchRectTransform.offsetMin = new Vector2(_UIRectTransform.offsetMin.x + j * _patchWidth,
                        _UIRectTransform.offsetMin.y + i * _patchHeight);
                    _correctPatchRectTransform.offsetMax = new Vector2(_correctPatchRectTransform.offsetMin.x + _patchWidth,
                        _correctPatchRectTransform.offsetMin.y + _patchHeight);

                    Image puzzleImage = Instantiate(_completedAnswerImage);
                    puzzleImage.rectTransform.offsetMin = _correctPatchRectTransform.offsetMin;
                    puzzleImage.rectTransform.offsetMax = _correctPatchRectTransform.offsetMax;

                    Texture2D _tempSpriteTexture = puzzleImage.sprite.texture;
                    Rect _tempSpriteRect = new Rect();
                    // The slice size is scaled from the UI size to the texture size. For example,
                    // a 1024-wide texture with cells of 200 in a 600-wide rect gives floor(341.33)
                    // = 341 texels, and column 2 starts at x = 682.
                    _tempSpriteRect.width = Mathf.Floor(_tempSpriteTexture.width * _patchWidth / _UIRectTransform.rect.width);
                    _tempSpriteRect.x = j * _tempSpriteRect.width;
                    _tempSpriteRect.height = Mathf.Floor(_tempSpriteTexture.height * _patchWidth / _UIRectTransform.rect.width);
                    _tempSpriteRect.y = i * _tempSpriteRect.height;

                    Sprite _tempSprite = Sprite.Create(_tempSpriteTexture, _tempSpriteRect, new Vector2(0.5f, 0.5f));

                    puzzleImage.transform.SetParent(_correctPatchRectTransform, false);
                    puzzleImage.transform.position = _correctPatchRectTransform.position;
                    puzzleImage.sprite = _tempSprite;

                    // The Fill setter moves the cropped image under the patch's mask.
                    _correctAnswerPatches[i, j].Fill = puzzleImage;

                    // Targets are never draggable and start hidden. Each gets an id that later
                    // clones inherit, because Unity copies serialized fields on Instantiate.
                    _correctAnswerPatches[i, j].SetInteractable(false);
                    _correctAnswerPatches[i, j].DisableGraphicComponent();
                    _correctAnswerPatches[i, j].SelfAssignID();
                }
            }

            // The full picture remains only as a faint guide at 5% opacity.
            _completedAnswerImage.color = new Color(1f, 1f, 1f, 0.05f);

            if (!_isPatchSquare)
            {
                // Caps how many child cells a random group can chain. For example, a 3 by 3 grid
                // gives 9/2 - 1 = 3, so Random.Range(0, 3) yields 0 to 2 extra cells, while a 2 by
                // 2 grid gives 1, so every draw is 0 and all cells stay single.
                int _maxMove = Mathf.Clamp(_patchCountVertical * _patchCountHorizontal / 2 - 1, 1, 6);
                for (int i = 0; i < _patchCountVertical; i++)
                {
                    for (int j = 0; j < _patchCountHorizontal; j++)
                    {
                        int randomMove = Random.Range(0, _maxMove);
                        print("Trying to make (" + i + "," + j + ") as parent... ");
                        // Cells already claimed by an earlier group are left unchanged inside the
                        // call. A top-level call always returns false, so the result is only
                        // logged.
                        bool result = GenerateRandomPatchShape(j, i, Random.Range(0, _maxMove));
                        print("make (" + i + "," + j + ") as parent success? " + result);
                    }
                }
            }
            else
            {
                
                for (int i = 0; i < _patchCountVertical; i++)
                {
                    for (int j = 0; j < _patchCountHorizontal; j++)
                    {
                        // In square mode each cell is its own single-cell group.
                        _correctAnswerPatches[i, j].IsParent = true;
                    }
                }
            }

            for (int i = 0; i < _patchCountVertical; i++)
            {
                for (int j = 0; j < _patchCountHorizontal; j++)
                {
                    if(_isPatchSquare || _correctAnswerPatches[i,j].IsParent)
                    {
                        // Cloning a parent also copies the child cells reparented under it, along
                        // with the serialized ids and parent/child flags, so the clone matches its
                        // target group.
                        PuzzleAnswerPatch _answerPatch = Instantiate(_correctAnswerPatches[i, j]);

                        _answerPatch.transform.SetParent(_UIGame.transform, false);
                        _answerPatch.name = "KepingPuzzle" + i + j;
                        // Shifts the clone right by the image width, plus the spawner panel's left
                        // offset, minus the image's right offset, moving it from the target grid
                        // into the panel area.
                        _answerPatch.transform.localPosition = new Vector2(_answerPatch.transform.localPosition.x + 
                            _UIRectTransform.sizeDelta.x + _answerSpawnerPanel.GetComponent<RectTransform>().offsetMin.x - 
                            _UIRectTransform.offsetMax.x, _answerPatch.transform.localPosition.y);
                        _answerPatch.transform.localScale *= _answerPatchSize;
                        // Reveals the clone's fill and the fills of its child cells, since the
                        // targets were cloned while hidden.
                        _answerPatch.EnableGraphicComponent();

                        _playerAnswerPatches.Add(_answerPatch);
                    }
                    
                }
            }

            // Must run after the pieces are collected, because the maximum score is based on the
            // piece count.
            InitScoringSystem();
        }

        protected override void OnCountDownCompleted()
        {
            // Both coroutines start together, so the timer runs during the shuffle.
            StartCoroutine(AnimatedShuffle());
            StartCoroutine(DoTiming());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _defaultPuzzleLevelConfig = null;
            _UIGame = null;
            _backgroundImage = null;
            _completedAnswerImage = null;
            _answerPatchPrefab = null;
            _answerSpawnerPanel = null;
            _answerSpawnPoint = null;
            _puzzleStarTracker = null;
            _puzzleTimerText = null;
            _timeUpSFX = null;
            _onCorrectSFX = null;
            _puzzleLevelConfig = null;
            _correctAnswerPatches = null;
            _playerAnswerPatches = null;
            _answerPatchSpawners = null;
            _puzzleScoringSystem = null;
            _puzzleTimer = null;
            _instance = null;
        }

        IEnumerator AnimatedShuffle()
        {
            if (_isShuffle)
            {
                // Random.Range with ints excludes the upper bound, giving 10 to 19 passes.
                int randomizePass = Random.Range(10, 20);
                List<Vector3> tempArray = new List<Vector3>();

                float intervalBetweenPass = 0.075f;

                for (int randomIter = 0; randomIter < randomizePass; randomIter++)
                {
                    // Snapshots the current positions, and the next loop consumes every entry, so
                    // each pass assigns a random permutation of the existing slots.
                    foreach (PuzzleAnswerPatch answerpatch in _playerAnswerPatches)
                    {
                        tempArray.Add(answerpatch.transform.localPosition);
                    }

                    foreach (PuzzleAnswerPatch answerpatch in _playerAnswerPatches)
                    {
                        int randomIndex = Random.Range(0, tempArray.Count);
                        Vector3 _tempVector3 = tempArray[randomIndex];
                        StartCoroutine(answerpatch.AnimatedMove(_tempVector3, intervalBetweenPass));
                        tempArray.RemoveAt(randomIndex);
                    }

                    yield return new WaitForSeconds(intervalBetweenPass);
                }
            }

            // Pieces stay locked until the shuffle finishes, or become draggable right away when
            // shuffling is off.
            yield return new WaitForSeconds(0.1f);

            foreach (PuzzleAnswerPatch answerPatch in _playerAnswerPatches)
            {
                answerPatch.SetInteractable(true);
            }
        }

        private void InitScoringSystem()
        {
            int _totalNumberOfPatches = _puzzleLevelConfig.CountPatchHorizontal * _puzzleLevelConfig.CountPatchHorizontal;
            // Worked example: a 60-second duration with TimeBonus 10 gives 10000 - 450 = 9550,
            // which a 3 by 3 grid splits into about 1061.1 per placement. Each placement adds this
            // amount once, however many cells the piece covers.
            _scorePerCorrectMove = (10000f - _duration * _puzzleScoringSystem.TimeBonus * 0.75f) / _totalNumberOfPatches;
            float _maxScore = _scorePerCorrectMove * _playerAnswerPatches.Count;

            _puzzleScoringSystem.MaxScore = _maxScore;
            _puzzleStarTracker.InitView(_puzzleScoringSystem);
        }

        /// <summary>
        /// Recursive random walk that builds a group. An unclaimed cell becomes a parent on a
        /// top-level call, or becomes a child of parentPatch and returns true on a recursive call.
        /// It then tries up to four neighbours, starting from a random direction and rotating, and
        /// stops at the first that joins, giving a chain of up to maxMove extra cells. A claimed
        /// cell returns false and changes nothing.
        /// </summary>
        private bool GenerateRandomPatchShape(int posX, int posY, int maxMove, PuzzleAnswerPatch parentPatch = null, bool asChild = false)
        {
            bool result = false;

            print("GRPS (pos Y, posX) = (" + posY + "," + posX + ") maxMove = " + maxMove + " asChild? " + asChild);

            if (!_correctAnswerPatches[posY, posX].IsParent && !_correctAnswerPatches[posY, posX].IsChild)
            {
                if (!asChild)
                {
                    _correctAnswerPatches[posY, posX].IsParent = true;
                    parentPatch = _correctAnswerPatches[posY, posX];
                }
                else
                {
                    // SetParent keeps world position by default, so the cell stays where it is on
                    // screen while joining the group's hierarchy.
                    _correctAnswerPatches[posY, posX].transform.SetParent(parentPatch.transform);
                    _correctAnswerPatches[posY, posX].IsChild = true;
                    result = true;
                }
                

                if (maxMove > 0)
                {
                    int direction = Random.Range(0, 4);
                    print("direction = " + direction);
                    int iter = 0;
                    bool madeASuccessfulMove = false;

                    while (iter < 4 && !madeASuccessfulMove)
                    {
                        int tempX = posX, tempY = posY;

                        switch (direction)
                        {
                            case 0: //atas
                                tempY--;
                                break;
                            case 1: //kiri
                                tempX--;
                                break;
                            case 2: //bawah
                                tempY++;
                                break;
                            case 3:
                                tempX++;
                                break;
                        }

                        // Out-of-grid neighbours are skipped, and the direction still rotates.
                        if (tempX >= 0 && tempX < _patchCountHorizontal && tempY >= 0 && tempY < _patchCountVertical)
                        {
                            print("Trying to make (" + tempY + "," + tempX + ") as child...");
                            madeASuccessfulMove = GenerateRandomPatchShape(tempX, tempY, maxMove - 1, parentPatch, true);
                            print("make (" + tempY + "," + tempX + ") as child success?" + madeASuccessfulMove);
                        }

                        if (!madeASuccessfulMove)
                        {
                            direction = (++direction) % 4;
                            iter++;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Polls the timer about once per second and updates the label. During the last 10 seconds
        /// it plays the warning sound on each tick while the timer is active, and at zero it ends
        /// the round through Win.
        /// </summary>
        private IEnumerator DoTiming()
        {
            _puzzleTimer.StartCountDown(_duration);

            bool stop = false;
            while (!stop)
            {
                int currentTime = Mathf.FloorToInt(_puzzleTimer.GetCurrentTimer());
                _puzzleTimerText.text = currentTime.ToString();

                if (currentTime <= 10 && _puzzleTimer.IsActive && currentTime > 0)
                {
                    Singleton<AudioManager>.Instance.PlaySFX(_timeUpSFX, false);
                }

                if (currentTime <= 0)
                {
                    stop = true;
                    Win();
                }
                yield return new WaitForSeconds(0.989f);
            }
        }

        /// <summary>
        /// Stops the warning sound and the timer, then shows the result. GetResultScore adds the
        /// time bonus at this point.
        /// </summary>
        private void Win()
        {
            Singleton<AudioManager>.Instance.StopSFX(_timeUpSFX);
            _puzzleTimer.StopTimer();
            ShowResultPanel(_puzzleScoringSystem.GetResultScore(), _puzzleScoringSystem.GetStar());
        }

        public void CorrectPuzzlePiecePlaced(int patchCount)
        {
            Singleton<AudioManager>.Instance.PlaySFX(_onCorrectSFX,false);
            // Subtracts the whole group's cell count. For example, a 3-cell group dropped with 9
            // cells left leaves 6, and reaching exactly 0 ends the round.
            _notYetPlacedPuzzlePatch -= patchCount;
            _puzzleScoringSystem.AddScore(_scorePerCorrectMove);
            _puzzleStarTracker.UpdateSlider(_puzzleScoringSystem.Score / _puzzleScoringSystem.MaxScore);

            print("kosong: " + _notYetPlacedPuzzlePatch);
            if(_notYetPlacedPuzzlePatch == 0)
            {
                Win();
            }
        }
    }
}
