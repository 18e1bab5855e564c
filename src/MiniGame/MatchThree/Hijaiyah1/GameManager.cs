/*
 * Runs the match-three board for this Hijaiyah level on top of a base class that owns the
 * _objectList grid. A player holds one piece through HoldObject and then picks another through
 * SwapObject; an adjacent pick starts DoSwap, which animates the exchange, writes it into the grid
 * and scans every cell for runs of three or more. Found runs are collected in _matchList, scored
 * and destroyed by DestroyAllMatchList, after which each emptied column is compacted and refilled,
 * repeating while new runs appear; with no run the pieces swap back. The game ends after
 * _matchAmountToFinish groups, and if IsGameOver finds no possible move the board is regenerated.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.MatchThree.Hijaiyah1
{
    public class GameManager : BaseMatchThreeHijaiyahGameManager<MatchObject>
    {
        [SerializeField]
        private AudioDetail _slideSFX;
        /// <summary>
        /// Matched groups so far; each group in DestroyAllMatchList adds one, and the value drives
        /// the star slider and the finish check in DoSwap.
        /// </summary>
        [SerializeField]
        protected int _currentMatch;

        /// <summary>
        /// Exposed read-only through PercentageToGetCombo.
        /// </summary>
        [Header("Super Game Manager")]
        [SerializeField]
        private float _percentageToGetCombo = .5f;


        /// <summary>
        /// Groups needed to finish, and the denominator of the star slider: with 20 and 5 groups
        /// done the slider gets 0.25.
        /// </summary>
        [SerializeField]
        protected int _matchAmountToFinish = 20;
        private MatchThreeScoringSystem _scoringSystem;
        private MatchObject _holdObject;
        private MatchObject _targetObject;
        /// <summary>
        /// Grid positions of the held and target pieces, captured when each is chosen; IsNeighbour
        /// compares them and DoSwap writes the exchange at them.
        /// </summary>
        private Coord _holdCoord;
        private Coord _targetCoord;
        /// <summary>
        /// Pending match groups found by IsFoundMatchAllCoord; AddMatchList keeps overlapping runs
        /// from being stored twice, and DestroyAllMatchList empties it.
        /// </summary>
        private List<List<Coord>> _matchList = new List<List<Coord>>();
        /// <summary>
        /// Column refills in flight: FillEmpty raises it, DoFillEmptyCellAtColumn lowers it when
        /// done, and DoWaitFillEmptyCompletion waits for zero.
        /// </summary>
        private int _fillEmptyRunningCount = 0;
        private bool _isCanSwap = true;


        public MatchObject HoldObject
        {
            get
            {
                return _holdObject;
            }

            // Setting null clears the object but leaves _holdCoord at the last held position.
            set
            {
                if (value != null)
                {
                    _holdCoord = GetMatchObjectCoord(value);
                }
                _holdObject = value;

            }
        }

        public bool IsCanSwap
        {
            get
            {
                return _isCanSwap;
            }

            set
            {
                _isCanSwap = value;
            }
        }

        public float PercentageToGetCombo
        {
            get
            {
                return _percentageToGetCombo;
            }
        }

        protected override void Awake()
        {
            // GetComponent only searches this GameObject, so the scoring system must sit beside
            // this component.
            _scoringSystem = GetComponent<MatchThreeScoringSystem>();
            base.Awake();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Star tracker and score display start from the scoring system's current values.
            _uiStarTracker.InitView(_scoringSystem);
            _score.Score = _scoringSystem.Score;
            _score.UpdateView();
        }

        /// <summary>
        /// Merges one run into _matchList. The first stored run that shares any cell with the new
        /// one decides: the longer of the two is kept, and on equal length the stored one stays. A
        /// run sharing no cell is appended. If the row run (2,3),(3,3),(4,3) is stored and the
        /// column run (3,1),(3,2),(3,3),(3,4) arrives, they share (3,3) and the four-cell run
        /// replaces the three-cell one.
        /// </summary>
        private void AddMatchList(List<Coord> matchListB)
        {
            bool isDuplicate = false;
            List<Coord> oldMatchList = null;

            foreach (List<Coord> matchListA in _matchList)
            {
                oldMatchList = matchListA;
                foreach (Coord coord in oldMatchList)
                {
                    // Contains uses Coord's IEquatable equality, so cells match by X and Y.
                    isDuplicate = matchListB.Contains(coord);
                    if (isDuplicate)
                    {
                        break;
                    }
                }
                if (isDuplicate)
                {
                    break;
                }
            }

            if (isDuplicate)
            {
                if (matchListB.Count > oldMatchList.Count)
                {
                    _matchList.Remove(oldMatchList);
                    _matchList.Add(matchListB);
                }
            }
            else
            {
                _matchList.Add(matchListB);
            }
        }

        /// <summary>
        /// After the base fills the grid, rerolls each cell that would complete three in a row with
        /// the two cells before it along either axis. The new kind is the next entry of
        /// _matchObjectViewList, wrapping round, so with kinds A, B, C a cell holding A after two
        /// A's becomes B, and the loop repeats if B also forms a run. Cells are visited in index
        /// order, so the four cells compared against are already final.
        /// </summary>
        protected override void GenerateMatchThree()
        {
            base.GenerateMatchThree();
            List<GenerateMatchObject> prevObjList = new List<GenerateMatchObject>();





            //============== GENERATE GRID =============
            for (int i = 0; i < _objectList.GetLength(0); i++)
            {
                for (int j = 0; j < _objectList.GetLength(1); j++)
                {
                    MatchObject matchObj = GetMatchObjectByCoord(i, j);
                    while ((j >= 2 && GetMatchObjectByCoord(i, j - 1).GeneratedMatchObject == matchObj.GeneratedMatchObject && GetMatchObjectByCoord(i, j - 2).GeneratedMatchObject == matchObj.GeneratedMatchObject) ||
                        (i >= 2 && GetMatchObjectByCoord(i - 1, j).GeneratedMatchObject == matchObj.GeneratedMatchObject && GetMatchObjectByCoord(i - 2, j).GeneratedMatchObject == matchObj.GeneratedMatchObject))
                    {
                        matchObj.GeneratedMatchObject = GetNextGenerateMatchObject(matchObj.GeneratedMatchObject);
                    }
                }
            }
        }

        private int CheckMatchLength(Coord coord, GenerateMatchObject generateMatchObject)
        {
            int horizontalSearchLength = 1;
            bool isSameColorHoritontal = true;

            int horizontalIndex = coord.X + 1;

            while (isSameColorHoritontal && horizontalIndex < _column)
            {
                MatchObject tempObject = GetMatchObjectByCoord(new Coord(horizontalIndex, coord.Y));
                isSameColorHoritontal = tempObject.GeneratedMatchObject == generateMatchObject;
                horizontalIndex += 1;
                horizontalSearchLength += 1;
            }

            int verticalIndex = coord.Y + 1;
            int verticalSearchLength = 1;

            while (isSameColorHoritontal && verticalIndex < _row)
            {
                MatchObject tempObject = GetMatchObjectByCoord(new Coord(coord.X, verticalIndex));
                isSameColorHoritontal = tempObject.GeneratedMatchObject == generateMatchObject;
                verticalIndex += 1;
                verticalSearchLength += 1;
            }

            return horizontalSearchLength <= verticalSearchLength ? verticalSearchLength : horizontalSearchLength;
        }

        /// <summary>
        /// Turns every piece's Collider2D on or off, skipping empty cells; SwapObject turns them
        /// off so no other pick lands while a swap runs.
        /// </summary>
        private void SetAllMatchObjectActive(bool status)
        {
            MatchObject tempObject = null;
            for (int j = 0; j < _objectList.GetLength(0); j++)
            {
                for (int i = 0; i < _objectList.GetLength(1); i++)
                {
                    tempObject = _objectList[j, i];
                    if (tempObject != null)
                        tempObject.GetComponent<Collider2D>().enabled = status;
                }
            }
        }

        /// <summary>
        /// True only for orthogonal adjacency: hold (2,3) with target (2,4) or (3,3) qualifies,
        /// while the diagonal (3,4) or (2,5), two cells away, does not.
        /// </summary>
        private bool IsNeighbour()
        {
            return ((_holdCoord.X == _targetCoord.X && (Mathf.Abs(_holdCoord.Y - _targetCoord.Y) == 1)) || (_holdCoord.Y == _targetCoord.Y && (Mathf.Abs(_holdCoord.X - _targetCoord.X) == 1)));
        }

        /// <summary>
        /// Finds the longest run of at least three cells of the given kind in the whole line at
        /// coord.Y (scanning the first grid index) and in the whole line at coord.X (scanning the
        /// second). The run need not pass through coord itself. The first result is returned only
        /// if strictly longer; otherwise the second, which is empty when neither line has a run of
        /// three.
        /// </summary>
        private List<Coord> GetMatchList(Coord coord, GenerateMatchObject generateMatchObject)
        {
            string logText = string.Format("GetMatchList Coord : {0},{1}. for Color : {2}", coord.X, coord.Y, generateMatchObject);
            List<Coord> tempList = new List<Coord>();
            List<Coord> horizontalList = new List<Coord>();

            for (int j = 0; j < _objectList.GetLength(0); j++)
            {
                if (_objectList[j, coord.Y] != null && _objectList[j, coord.Y].GeneratedMatchObject == generateMatchObject)
                {
                    tempList.Add(new Coord(j, coord.Y));

                }
                else
                {
                    // A non-matching or empty cell ends the current run; it is kept only if it has
                    // three or more cells and beats the best so far.
                    if (tempList.Count > 2 && tempList.Count > horizontalList.Count)
                    {
                        horizontalList.Clear();
                        foreach (Coord coordItem in tempList)
                        {
                            horizontalList.Add(coordItem);
                        }
                    }
                    tempList.Clear();
                }
            }

            // A run that reaches the end of the line has no breaking cell, so it is checked once
            // more here.
            if (tempList.Count > 2 && tempList.Count > horizontalList.Count)
            {
                horizontalList.Clear();
                foreach (Coord coordItem in tempList)
                {
                    horizontalList.Add(coordItem);
                }
            }

            // In this second pass horizontalListFlip holds the current run and tempList the best
            // one.
            List<Coord> horizontalListFlip = new List<Coord>();
            tempList = new List<Coord>();

            for (int i = 0; i < _objectList.GetLength(1); i++)
            {
                if (_objectList[coord.X, i] != null && _objectList[coord.X, i].GeneratedMatchObject == generateMatchObject)
                {
                    horizontalListFlip.Add(new Coord(coord.X, i));
                }
                else
                {
                    if (horizontalListFlip.Count > 2 && horizontalListFlip.Count > tempList.Count)
                    {
                        tempList.Clear();
                        foreach (Coord coordItem in horizontalListFlip)
                        {
                            tempList.Add(coordItem);
                        }
                    }
                    horizontalListFlip.Clear();
                }
            }

            if (horizontalListFlip.Count > 2 && horizontalListFlip.Count > tempList.Count)
            {
                tempList.Clear();
                foreach (Coord coordItem in horizontalListFlip)
                {
                    tempList.Add(coordItem);
                }
            }

            // Equal lengths favour the run along the second index.
            return horizontalList.Count > tempList.Count ? horizontalList : tempList;
        }
        /// <summary>
        /// With isAddToMatchList false this only tests for a run; with true the run found is also
        /// merged into _matchList. An empty cell gives false.
        /// </summary>
        public bool IsFoundMatchAtCoord(Coord coord,bool isAddToMatchList)
        {
            bool isFound = false;
            MatchObject matchObj = GetMatchObjectByCoord(coord);
            if (matchObj != null)
            {
                List<Coord> coordList = GetMatchList(coord, matchObj.GeneratedMatchObject);
                isFound = coordList.Count > 2;

                if (isFound)
                {
                    if (isAddToMatchList)
                    {
                        AddMatchList(coordList);
                    }
                }
            }
            return isFound;
        }

        /// <summary>
        /// Visits every cell without stopping at the first hit, so all runs on the board are
        /// gathered. The same run is returned from every cell of its lines, and AddMatchList drops
        /// the repeats.
        /// </summary>
        private bool IsFoundMatchAllCoord()
        {
            bool isFound = false;

            for (int i = 0; i < _objectList.GetLength(1); i++)
            {
                for (int j = 0; j < _objectList.GetLength(0); j++)
                {
                    bool isFoundTemp = IsFoundMatchAtCoord(new Coord(j, i),true);
                    isFound = isFound ? true : isFoundTemp;
                }
            }
            return isFound;
        }

        /// <summary>
        /// Looks at the four orthogonal neighbours of (currentX, currentY), skipping cells off the
        /// grid and the criteration object itself, and reports whether any holds the same kind. The
        /// centre may lie off the grid; only its in-grid neighbours are read. The break leaves only
        /// the inner loop, but found is already true and stays so.
        /// </summary>
        private bool IsFoundSameColorNeighbour(int currentX, int currentY, MatchObject criteration, int actualX, int actualY, bool isVertical)
        {
            bool found = false;
            MatchObject tempMatchObject;
            if (criteration != null)
            {
                for (int i = currentY - 1; i <= currentY + 1; i++)
                {
                    for (int j = currentX - 1; j <= currentX + 1; j++)
                    {

                        if (j < 0 || j >= _objectList.GetLength(0) || i < 0 || i >= _objectList.GetLength(1))
                            continue;

                        
                        if ((j == currentX && i != currentY) || (j != currentX && i == currentY))
                        {

                            tempMatchObject = GetMatchObjectByCoord(j, i);
                            if (tempMatchObject != null && criteration!=null && tempMatchObject != criteration && tempMatchObject.GeneratedMatchObject == criteration.GeneratedMatchObject)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }

            }

            return found;
        }

        /// <summary>
        /// Returns true when no single swap can create a run of three, false as soon as one is
        /// found. The first two passes look for two equal pieces in succession, along each line of
        /// fixed first index and then of fixed second index, and check whether the cell just before
        /// or just after the pair has a same-kind orthogonal neighbour that could be swapped in.
        /// The last two passes look for the split pattern X ? X, where a same-kind piece beside the
        /// middle cell could move in.
        /// </summary>
        override protected bool IsGameOver()
        {
            bool isExitable = true;
            MatchObject tempMatchObjectChecker = null;
            MatchObject matchObject;
            Coord newCoord = new Coord(0, 0);
            int sameColorCount = 0;
            int i;
            for (i = 0; i < _objectList.GetLength(0); i++)
            {
                tempMatchObjectChecker = null;
                int j;
                for (j = 0; j < _objectList.GetLength(1); j++)
                {
                    matchObject = GetMatchObjectByCoord(new Coord(i, j));
                    if (matchObject != null)
                    {
                        if (tempMatchObjectChecker == null)
                        {
                            newCoord = new Coord(i, j);
                            tempMatchObjectChecker = matchObject;
                            // A different kind starts a fresh run whose first piece is at
                            // newCoord.
                            sameColorCount = 0;
                        }
                        else if (tempMatchObjectChecker.GeneratedMatchObject == matchObject.GeneratedMatchObject)
                        {
                            ++sameColorCount;
                        }
                        else
                        {
                            newCoord = new Coord(i, j);
                            tempMatchObjectChecker = matchObject;
                            sameColorCount = 0;
                        }

                        // Two equal pieces in succession: test the cell before the pair and the
                        // cell after it. For a pair at (4,0) and (4,1) these are (4,-1), whose
                        // only in-grid neighbour is the pair's own first piece and is skipped, and
                        // (4,2).
                        if (sameColorCount == 1)
                        {
                            isExitable = !IsFoundSameColorNeighbour(newCoord.X, newCoord.Y - 1, tempMatchObjectChecker, newCoord.X, newCoord.Y, true);
                            if (!isExitable)
                                break;

                            isExitable = !IsFoundSameColorNeighbour(i, j + 1, matchObject, i, j, true);
                            if (!isExitable)
                                break;

                            // Resets the run so the next piece starts a new one.
                            tempMatchObjectChecker = null;
                        }
                    }
                }
                if (!isExitable)
                    break;
            }

            if (!isExitable)
                return isExitable;

            int k;
            for (k = 0; k < _objectList.GetLength(1); k++)
            {
                tempMatchObjectChecker = null;
                int l;
                for (l = 0; l < _objectList.GetLength(0); l++)
                {
                    matchObject = GetMatchObjectByCoord(new Coord(l, k));
                    if (matchObject != null)
                    {
                        if (tempMatchObjectChecker == null)
                        {
                            newCoord = new Coord(l, k);
                            tempMatchObjectChecker = matchObject;
                            sameColorCount = 0;
                        }
                        else if (tempMatchObjectChecker.GeneratedMatchObject == matchObject.GeneratedMatchObject)
                        {
                            ++sameColorCount;
                        }
                        else
                        {
                            newCoord = new Coord(l, k);
                            tempMatchObjectChecker = matchObject;
                            sameColorCount = 0;
                        }

                        if (sameColorCount == 1)
                        {
                            // The same pair test with the axes exchanged: the cells before and
                            // after are taken along the first index.
                            isExitable = !IsFoundSameColorNeighbour(newCoord.X - 1, newCoord.Y, tempMatchObjectChecker, newCoord.X, newCoord.Y, false);
                            if (!isExitable)
                                break;

                            isExitable = !IsFoundSameColorNeighbour(l + 1, k, matchObject, l, k, false);
                            if (!isExitable)
                                break;

                            tempMatchObjectChecker = null;
                        }
                    }
                }
                if (!isExitable)
                    break;
            }
            if (!isExitable)
                return isExitable;

            MatchObject matchObjectTop, matchObjectMid, matchObjectBottom;

            // Treats each cell as the middle of a gap along the second index: if the pieces on
            // either side match, a same-kind piece at first index minus or plus one could be
            // swapped into the middle.
            for (int i2 = 0; i2 < _objectList.GetLength(0); i2++)
            {
                for (int j2 = 0; j2 < _objectList.GetLength(1); j2++)
                {
                    matchObjectTop = GetMatchObjectByCoord(i2, j2 - 1);
                    if (matchObjectTop != null)
                    {
                        matchObjectBottom = GetMatchObjectByCoord(i2, j2 + 1);
                        if (matchObjectBottom != null && matchObjectBottom.GeneratedMatchObject == matchObjectTop.GeneratedMatchObject)
                        {
                            matchObjectMid = GetMatchObjectByCoord(i2 - 1, j2);
                            if (matchObjectMid != null && matchObjectMid.GeneratedMatchObject == matchObjectTop.GeneratedMatchObject)
                            {
                                isExitable = false;
                                break;
                            }

                            matchObjectMid = GetMatchObjectByCoord(i2 + 1, j2);
                            if (matchObjectMid != null && matchObjectMid.GeneratedMatchObject == matchObjectTop.GeneratedMatchObject)
                            {
                                isExitable = false;
                                break;
                            }
                        }
                    }
                }
                if (!isExitable)
                    break;
            }

            if (!isExitable)
                return isExitable;
            // The same gap test with the axes exchanged.
            for (int j2 = 0; j2 < _objectList.GetLength(1); j2++)
            {
                for (int i2 = 0; i2 < _objectList.GetLength(0); i2++)
                {
                    matchObjectTop = GetMatchObjectByCoord(i2 - 1, j2);
                    if (matchObjectTop != null)
                    {
                        matchObjectBottom = GetMatchObjectByCoord(i2 + 1, j2);
                        if (matchObjectBottom != null && matchObjectBottom.GeneratedMatchObject == matchObjectTop.GeneratedMatchObject)
                        {
                            matchObjectMid = GetMatchObjectByCoord(i2, j2 - 1);
                            if (matchObjectMid != null && matchObjectMid.GeneratedMatchObject == matchObjectTop.GeneratedMatchObject)
                            {
                                isExitable = false;
                                break;
                            }

                            matchObjectMid = GetMatchObjectByCoord(i2, j2 + 1);
                            if (matchObjectMid != null && matchObjectMid.GeneratedMatchObject == matchObjectTop.GeneratedMatchObject)
                            {
                                isExitable = false;
                                break;
                            }
                        }
                    }
                }
                if (!isExitable)
                    break;
            }
            return isExitable;
        }

        /// <summary>
        /// Returns the entry after the given one, wrapping round: with four entries, index 3 gives
        /// 4 % 4 = 0. IndexOf compares only the Hijaiyah sprite, and an entry not in the list gives
        /// -1 + 1 = 0, the first entry.
        /// </summary>
        private GenerateMatchObject GetNextGenerateMatchObject(GenerateMatchObject generatedMatchObject)
        {
            int index = _matchObjectViewList.IndexOf(generatedMatchObject);
            index += 1;
            index %= _matchObjectViewList.Count;
            return _matchObjectViewList[index];
        }

        private void FillEmpty(int coordX, List<GenerateMatchObject> generateMatchObjectList)
        {
            // Raised before the coroutine starts so a wait begun right after already sees this
            // refill as running.
            _fillEmptyRunningCount++;
            StartCoroutine(DoFillEmptyCellAtColumn(coordX, generateMatchObjectList));
        }

        private bool IsMatchObjectCandidateCombo(int coordX,int coordY,GenerateMatchObject generateMatchObject)
        {
            bool isCandidated = false;

            for (int i = coordX- 1; i <= coordX+ 1; i++)
            {
                for (int j = coordY - 1; j <= coordY; j++)
                {
                    
                }
            }
            return isCandidated;
        }

        /// <summary>
        /// Returns the coroutine so callers can yield on it until _fillEmptyRunningCount reaches
        /// zero.
        /// </summary>
        private UnityEngine.Coroutine WaitFillEmptyCompletion()
        {
            return StartCoroutine(DoWaitFillEmptyCompletion());
        }

        private IEnumerator DoWaitFillEmptyCompletion()
        {

            while (_fillEmptyRunningCount > 0)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Refills one column in stages. It first compacts the column toward index 0: while a cell
        /// is empty and IsAllMatchObjectEmptyFromSpecificToEndArray returns false, every cell above
        /// shifts down by one and the last cell becomes null. Pieces for which IsMove holds are
        /// then tweened to their new positions, new pieces fill the remaining empty cells and scale
        /// up from zero, and the shared refill counter is lowered.
        /// </summary>
        protected override IEnumerator DoFillEmptyCellAtColumn(int coordX, List<GenerateMatchObject> generateMatchObjectList)
        {
            for (int row = 0; row < _objectList.GetLength(1); row++)
            {
                while (!IsAllMatchObjectEmptyFromSpecificToEndArray(coordX, row) && _objectList[coordX, row] == null)
                {
                    for (int moveRow = row + 1; moveRow < _objectList.GetLength(1); moveRow++)
                    {
                        _objectList[coordX, moveRow - 1] = _objectList[coordX, moveRow];
                    }
                    _objectList[coordX, _objectList.GetLength(1) - 1] = null;
                }
            }
            // Defaults to _objectList.Length, the total cell count, which lies past the column
            // end, so a column with no empty cell creates nothing.
            int startGenerateIndex = _objectList.Length;
            for (int row = 0; row < _objectList.GetLength(1); row++)
            {
                if (_objectList[coordX, row] == null)
                {
                    startGenerateIndex = row;
                    break;
                }
            }


            // Indexed by row; rows whose piece doesn't move keep a null entry.
            Tween[] tempTween = new Tween[_objectList.Length];
            for (int i = 0; i < _objectList.GetLength(1); i++)
            {
                if (_objectList[coordX, i] != null && IsMove(coordX, i))
                {
                    tempTween[i] = _objectList[coordX, i].RectTransform.DOAnchorPos(GetObjectPositionByCoordY(coordX, i), 0.5f);
                }

            }

            // All tweens were started above, so waiting on them one by one takes about as long as
            // the slowest.
            for (int i = 0; i < _objectList.GetLength(1); i++)
            {
                if (tempTween[i] != null)
                {
                    yield return tempTween[i].WaitForCompletion();
                }
            }

            List<MatchObject> newMatchObject = new List<MatchObject>();
            for (int i = startGenerateIndex; i < _objectList.GetLength(1); i++)
            {
                if (_objectList[coordX, i] == null)
                {
                    InstansiateMatchObject(coordX, i, generateMatchObjectList);
                    newMatchObject.Add(_objectList[coordX, i]);
                }
            }

            tempTween = new Tween[newMatchObject.Count];
            for (int i = 0; i < tempTween.Length; i++)
            {
                newMatchObject[i].transform.localScale = Vector3.zero;
                tempTween[i] = newMatchObject[i].transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
            }
            for (int i = 0; i < tempTween.Length; i++)
            {
                yield return tempTween[i].WaitForCompletion();
            }


            // Lowered only after every tween has finished, which is what DoWaitFillEmptyCompletion
            // waits for.
            _fillEmptyRunningCount--;
        }

        /// <summary>
        /// Scores and removes each pending group in turn while the child overlay is shown. Each
        /// group adds one to _currentMatch, passes its size and the think timer's current value to
        /// the scoring system, resets the timer and refreshes score and star slider. Match sound,
        /// letter animation and letter audio play once per group, for its first cell that still
        /// holds a piece, and the next group waits until that animation is done.
        /// </summary>
        private IEnumerator DestroyAllMatchList()
        {
            _childAnimationManager.ShowAnimation();
            foreach (List<Coord> matchList in _matchList)
            {
                _currentMatch++;
                _scoringSystem.Match(matchList.Count , _thinkTimer.GetCurrentTimer());
                _thinkTimer.ResetTimer();

                _score.Score = _scoringSystem.Score;
                _uiStarTracker.UpdateSlider((float)_currentMatch/ (float)_matchAmountToFinish);
                _score.UpdateView();

                bool hasSFXPlayed = false;
                
                
                SpawnMatchEffect();

                foreach (Coord coord in matchList)
                {
                    MatchObject matchObject = GetMatchObjectByCoord(coord);
                    if (matchObject != null)
                    {
                        if (!hasSFXPlayed)
                        {
                            AudioManager.Instance.PlaySFX(_matchSFX,false);

                            _hijaiyahAnimationManager.ShowAnimation(matchObject.GeneratedMatchObject.HijaiyahAnimation);
                            AudioManager.Instance.PlaySFX(matchObject.GeneratedMatchObject.Audio,false);
                            hasSFXPlayed = true;
                        }
                       
                        // Clearing the cell here keeps the grid in step, since Destroy only
                        // removes the object at the end of the frame.
                        _objectList[coord.X, coord.Y] = null;
                        Destroy(matchObject.gameObject);
                    }
                    SetMatchObjectAtIndex(coord, null);
                }
                yield return StartCoroutine(_hijaiyahAnimationManager.WaitAnimationDone());
            }

            // Cleared so the next IsFoundMatchAllCoord scan starts from nothing.
            _matchList.Clear();

            _childAnimationManager.CloseAnimation();
        }

        /// <summary>
        /// Carries one swap through to a settled board. Both pieces tween to each other's position
        /// over 0.5 seconds and only then are written into the grid, so the match scan sees the
        /// swapped layout.
        /// </summary>
        private IEnumerator DoSwap()
        {
            Vector3 tempPos = _holdObject.transform.position;
            Tween holdObjectTween = _holdObject.transform.DOMove(_targetObject.transform.position, 0.5f);
            Tween targetObjectTween = _targetObject.transform.DOMove(tempPos, 0.5f);
            AudioManager.Instance.PlaySFX(_slideSFX, false);
            yield return holdObjectTween.WaitForCompletion();
            yield return targetObjectTween.WaitForCompletion();

            

            SetMatchObjectAtIndex(_holdCoord, _targetObject);
            SetMatchObjectAtIndex(_targetCoord, _holdObject);

            // A match stops the think timer and starts a cascade: destroy, refill emptied columns,
            // wait for every refill, and scan again until no run remains.
            if (IsFoundMatchAllCoord())
            {
                _thinkTimer.StopTimer();
                do
                {
                    yield return StartCoroutine(DestroyAllMatchList());

                    for (int i = 0; i < _objectList.GetLength(0); i++)
                    {
                        if (IsFoundEmpty(i))
                        {
                            FillEmpty(i, _matchObjectViewList);
                        }
                    }

                    // The first wait already lasts until the shared counter reaches zero, so the
                    // later ones find it at zero.
                    for (int i = 0; i < _objectList.GetLength(0); i++)
                    {
                        yield return WaitFillEmptyCompletion();
                    }


                } while (IsFoundMatchAllCoord());
            }
            else
            {

                // No run: the pieces tween back and the grid returns to the original layout.
                tempPos = _holdObject.transform.position;
                holdObjectTween = _holdObject.transform.DOMove(_targetObject.transform.position, 0.5f);
                targetObjectTween = _targetObject.transform.DOMove(tempPos, 0.5f);



                SetMatchObjectAtIndex(_holdCoord, _holdObject);
                SetMatchObjectAtIndex(_targetCoord, _targetObject);

                AudioManager.Instance.PlaySFX(_slideSFX, false);
                yield return holdObjectTween.WaitForCompletion();
                yield return targetObjectTween.WaitForCompletion();
            }

            // Reaching the target shows the results; on this path colliders and _isCanSwap are not
            // restored, so the board stays locked.
            if (_currentMatch >= _matchAmountToFinish)
            {
                ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());

            }
            else
            {
                // No move left: the board is regenerated, first with true and then with false
                // until a move exists, and every piece scales in from zero.
                if (IsGameOver())
                {
                    Debug.LogError("Game Over");
                    GenerateNewMatchObject(true);
                    while (IsGameOver())
                    {
                        GenerateNewMatchObject(false);
                    }

                    Tween[] matchObjectTempTween = new Tween[_objectList.GetLength(0) * _objectList.GetLength(1)];
                    for (int i = 0; i < _objectList.GetLength(1); i++)
                    {
                        for (int j = 0; j < _objectList.GetLength(0); j++)
                        {
                            _objectList[j, i].transform.localScale = Vector3.zero;
                            // Flattens (j, i) into one index: with a first dimension of 6, cell
                            // (2, 1) uses 2 + 1 * 6 = 8.
                            matchObjectTempTween[j + i * _objectList.GetLength(0)] = _objectList[j, i].transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
                        }
                    }
                    for (int i = 0; i < matchObjectTempTween.Length; i++)
                    {
                        yield return matchObjectTempTween[i].WaitForCompletion();
                    }
                }

                // Clears the hold and unlocks input for the next pick.
                _holdObject = null;
                SetAllMatchObjectActive(true);
                _isCanSwap = true;
                _thinkTimer.StartTimer();
            }
        }

        /// <summary>
        /// Both overloads look the piece up and pass it on; an empty cell gives a null target.
        /// </summary>
        public void SwapObject(Coord coord)
        {
            MatchObject matchObject = GetMatchObjectByCoord(coord);
            SwapObject(matchObject);
        }

        public void SwapObject(int x, int y)
        {
            MatchObject matchObject = GetMatchObjectByCoord(x, y);
            SwapObject(matchObject);
        }

        /// <summary>
        /// Second step of a pick. With a held piece and a non-null target, the held view is turned
        /// off; an adjacent target disables all colliders and starts DoSwap, any other clears the
        /// hold. Without a held piece the target is only recorded. _isCanSwap returns to true on
        /// every path except a started swap, where DoSwap restores it.
        /// </summary>
        public void SwapObject(MatchObject swapObject)
        {

            _targetObject = swapObject;
            if (_holdObject != null && _targetObject != null)
            {

                _targetCoord = GetMatchObjectCoord(_targetObject);

                _holdObject.HoldView(false);
                if (IsNeighbour())
                {
                    SetAllMatchObjectActive(false);
                    StartCoroutine(DoSwap());
                }
                else
                {
                    _holdObject = null;
                    _isCanSwap = true;
                }

            }
            else
            {
                _isCanSwap = true;
            }
        }
        /// <summary>
        /// This level spawns no extra effect for a match.
        /// </summary>
        protected override void SpawnMatchEffect()
        {
        }
    }
}
