/*
 * Runs a trace-a-path match mode. While the mouse is down, FixedUpdate raycasts under the pointer
 * and feeds hit tiles into a dragged list; a tile joins only if it is the same kind as the first
 * and one step from the last, and line pieces are drawn between them. Moving back onto a tile
 * already in the list cuts the path after it. On release, a path of three or more switches to Busy
 * and DestroyMatchList scores it, removes the tiles, refills columns, then shows results or makes
 * sure a move is left; shorter paths are dropped. _mouseState orders this: Up waits for a press,
 * Down collects, Busy ignores input.
 */
using com.kleberswf.lib.core;
using DG.Tweening;
using GARRETRA.MiniGame.MatchThree.Hijaiyah2;
using GARRETRA.Utility;
using GARRETRA.Utility.DebugView;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GARRETRA.MiniGame.MatchThree.Hijaiyah2
{
    public class GameManager : BaseMatchThreeHijaiyahGameManager<MatchObject>
    {
        /// <summary>
        /// Busy blocks both Update and FixedUpdate input while a path is cleared; only the
        /// non-finishing end of DestroyMatchList sets Up again.
        /// </summary>
        public enum MouseState
        {
            Down,
            Up,
            Busy,
        }

        /// <summary>
        /// Limits the pointer raycast to tiles on these layers.
        /// </summary>
        [SerializeField]
        private LayerMask _layer;

        [SerializeField]
        [Header("Super Game Manager")]
        private MouseState _mouseState = MouseState.Up;

        /// <summary>
        /// Count of cleared paths; compared with _matchAmountToFinish to end the game and used as
        /// the star slider fraction.
        /// </summary>
        [SerializeField]
        protected int _currentMatch = 0;

        [SerializeField]
        protected int _matchAmountToFinish = 20;

        private MatchThreeScoringSystem _scoringSystem;

        /// <summary>
        /// Transform hit by the latest raycast, or null when nothing on _layer is under the
        /// pointer.
        /// </summary>
        private Transform _lastHitObject;

        /// <summary>
        /// Path in drag order: index 0 fixes the tile kind, and the last entry is where the next
        /// tile must be adjacent.
        /// </summary>
        private List<MatchObject> _matchObjectDraggedList = new List<MatchObject>();

        protected override void Awake()
        {
            // Expects a MatchThreeScoringSystem on this same GameObject; OnStart reads its Score.
            _scoringSystem = GetComponent<MatchThreeScoringSystem>();
            base.Awake();
        }
        protected override void OnStart()
        {
            base.OnStart();
            _mouseState = MouseState.Up;
            // Star tracker and score display start from the scoring system's current score.
            _uiStarTracker.InitView(_scoringSystem);
            _score.Score = _scoringSystem.Score;
            _score.UpdateView();
        }

        protected override void Update()
        {
            base.Update();
            // Update only switches state on press and release; tiles are collected in FixedUpdate
            // while the state is Down.
            if (_mouseState == MouseState.Up)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    _mouseState = MouseState.Down;
                }
            }
            else if (_mouseState == MouseState.Down)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    // More than two means at least three tiles, the minimum match.
                    if (_matchObjectDraggedList.Count > 2)
                    {
                        _mouseState = MouseState.Busy;
                        StartCoroutine(DestroyMatchList());
                    }
                    else
                    {
                        // A short path is thrown away: its lines are hidden and the list emptied.
                        ResetDraggedMatchObjectList();
                        _mouseState = MouseState.Up;
                    }
                }
            }
        }

        private void FixedUpdate()
        {
            if (_mouseState == MouseState.Down)
            {
                // A raycast with a zero direction only tests colliders at the pointer's point.
                Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit2D hit = Physics2D.Raycast(mouseWorldPos, Vector2.zero, Mathf.Infinity, _layer);
                _lastHitObject = hit.transform;
                if (_lastHitObject != null)
                {
                    // The same tile hit on several steps is harmless: as the last entry it falls
                    // into the revisit branch, removes nothing and just redraws.
                    AddDraggedMatchObject(hit.transform.GetComponent<MatchObject>());
                }
            }
        }

        private void AddDraggedMatchObject(MatchObject draggedMatchObject)
        {
            // A tile not yet in the path may extend it; a tile already in it cuts the path back to
            // it.
            if (!_matchObjectDraggedList.Contains(draggedMatchObject))
            {
                if (_matchObjectDraggedList.Count == 0)
                {
                    _matchObjectDraggedList.Add(draggedMatchObject);
                }
                else
                {
                    // Only tiles of the same generated kind as the first tile can join.
                    if (_matchObjectDraggedList[0].GeneratedMatchObject == draggedMatchObject.GeneratedMatchObject)
                    {
                        Coord lastMatchObjectCoord = GetMatchObjectCoord(_matchObjectDraggedList[_matchObjectDraggedList.Count - 1]);
                        Coord coord = GetMatchObjectCoord(draggedMatchObject);
                        // Must be exactly one step up, down, right or left of the last tile; e.g.
                        // last (2,3) accepts (3,3) but rejects the diagonal (3,4).
                        if (
                            (coord.X == lastMatchObjectCoord.X) && (coord.Y == lastMatchObjectCoord.Y + 1) || // top
                            (coord.X == lastMatchObjectCoord.X) && (coord.Y == lastMatchObjectCoord.Y - 1) || // bottom
                            (coord.Y == lastMatchObjectCoord.Y) && (coord.X == lastMatchObjectCoord.X + 1) || // right
                            (coord.Y == lastMatchObjectCoord.Y) && (coord.X == lastMatchObjectCoord.X - 1) // left
                            ) //harus sebelah atau sebawahnya
                        {
                            _matchObjectDraggedList.Add(draggedMatchObject);
                            // DrawLine only redraws the last two or three entries, so earlier
                            // tiles keep their pieces.
                            DrawLine();
                        }
                    }
                }
            }
            else
            {
                // Everything after the revisited tile is removed; e.g. path A,B,C,D and revisit B
                // gives startIndex 2 and lastIndex 4, so two removals at index 2 drop C and then
                // D.
                int startIndex = _matchObjectDraggedList.IndexOf(draggedMatchObject);
                startIndex++;
                int lastIndex = _matchObjectDraggedList.Count;

                for (int i = startIndex; i < lastIndex; i++)
                {
                    // RemoveAt at the same index shifts later entries down, so each pass removes
                    // the next one; its line is hidden first so nothing stays drawn on it.
                    _matchObjectDraggedList[startIndex].ResetLine();
                    _matchObjectDraggedList.RemoveAt(startIndex);
                }
                // With two or more left, the new end is redrawn; with only the first left, its
                // line is simply hidden.
                if (_matchObjectDraggedList.Count > 1)
                {
                    DrawLine();
                }
                else
                {
                    // Index 0 exists because the revisited tile itself is never removed.
                    _matchObjectDraggedList[0].ResetLine();
                }
            }
        }


        /// <summary>
        /// Needs at least two entries; resets and redraws only the last two tiles, whose pieces
        /// depend on the tile before them.
        /// </summary>
        private void DrawLine()
        {
            MatchObject middleObject = _matchObjectDraggedList[_matchObjectDraggedList.Count - 2];
            MatchObject lastObject = _matchObjectDraggedList[_matchObjectDraggedList.Count - 1];
            Coord middleObjectCoord = GetMatchObjectCoord(middleObject);
            Coord lastObjectCoord = GetMatchObjectCoord(lastObject);

            // Each tile has separate straight, half and curve pieces, so both are reset to leave
            // only the piece chosen below visible.
            middleObject.ResetLine();
            lastObject.ResetLine();
            // Two-tile path: each tile gets a half line pointing at the other.
            if (_matchObjectDraggedList.Count == 2)
            {
                if (lastObjectCoord.X == middleObjectCoord.X && lastObjectCoord.Y == middleObjectCoord.Y + 1) // top
                {
                    middleObject.ActiveHalfTopLine();
                    lastObject.ActiveHalfBottomLine();
                }
                else if (lastObjectCoord.X == middleObjectCoord.X && lastObjectCoord.Y == middleObjectCoord.Y - 1) // bottom
                {
                    middleObject.ActiveHalfBottomLine();
                    lastObject.ActiveHalfTopLine();
                }
                else if (lastObjectCoord.Y == middleObjectCoord.Y && lastObjectCoord.X == middleObjectCoord.X + 1) //right
                {
                    middleObject.ActiveHalfRightLine();
                    lastObject.ActiveHalfLeftLine();
                }
                else //left
                {
                    // Left is the only remaining case, since AddDraggedMatchObject only admits
                    // orthogonal neighbours.
                    middleObject.ActiveHalfLeftLine();
                    lastObject.ActiveHalfRightLine();
                }
            }
            else
            {
                // With three or more tiles, the middle tile's piece depends on whether the path
                // goes straight or turns at it.
                MatchObject firstObject = _matchObjectDraggedList[_matchObjectDraggedList.Count - 3];
                Coord firstObjectCoord = GetMatchObjectCoord(firstObject);

                // All three in one row: the middle gets a full horizontal line and the last a half
                // line pointing back toward the middle.
                if (lastObjectCoord.Y == middleObjectCoord.Y && // if last and middle at the same y position
                    middleObjectCoord.Y == firstObjectCoord.Y)
                {
                    middleObject.ActiveStrightHorizontalLine();
                    if(lastObjectCoord.X == middleObjectCoord.X + 1)
                    {
                        lastObject.ActiveHalfLeftLine();
                    }
                    else
                    {
                        lastObject.ActiveHalfRightLine();
                    }
                }
                else if (lastObjectCoord.X == middleObjectCoord.X && middleObjectCoord.X == firstObjectCoord.X) // if last and middle at the same x position
                {
                    // All three in one column: full vertical line on the middle; the last, one
                    // step above, points down, otherwise up.
                    middleObject.ActiveStrightVerticalLine();
                    if(lastObjectCoord.Y == middleObjectCoord.Y +1)
                    {
                        lastObject.ActiveHalfBottomLine();
                    }
                    else
                    {
                        lastObject.ActiveHalfTopLine();
                    }
                }
                else if (lastObjectCoord.X == middleObjectCoord.X && middleObjectCoord.Y == firstObjectCoord.Y) //curve line
                {
                    // Turn from a row into a column; e.g. first (1,5), middle (2,5), last (2,4)
                    // gives last HalfTop and middle BottomLeft curve, joining left and below.
                    if(lastObjectCoord.Y == middleObjectCoord.Y - 1)
                    {
                        lastObject.ActiveHalfTopLine();
                        if(middleObjectCoord.X == firstObjectCoord.X + 1)
                        {
                            middleObject.ActiveBottomLeftCurveLine();
                        }
                        else
                        {
                            middleObject.ActiveBottomRightCurveLine();
                        }
                    }
                    else
                    {
                        lastObject.ActiveHalfBottomLine();
                        if (middleObjectCoord.X == firstObjectCoord.X + 1)
                        {
                            middleObject.ActiveTopLeftCurveLine();
                        }
                        else
                        {
                            middleObject.ActiveTopRightCurveLine();
                        }
                    }
                }
                else // lastObject.x != middleObject.x so the current condition 4 -> the position same y with middle and first object
                {
                    // Remaining turn: middle and last share a row while first is above or below;
                    // the curve joins the side toward first with the side toward last.
                    if(lastObjectCoord.X == middleObjectCoord.X - 1)
                    {
                        lastObject.ActiveHalfRightLine();
                        if(middleObjectCoord.Y == firstObjectCoord.Y + 1)
                        {
                            middleObject.ActiveBottomLeftCurveLine();
                        }
                        else
                        {
                            middleObject.ActiveTopLeftCurveLine();
                        }
                    }
                    else
                    {
                        lastObject.ActiveHalfLeftLine();
                        if (middleObjectCoord.Y == firstObjectCoord.Y + 1)
                        {
                            middleObject.ActiveBottomRightCurveLine();
                        }
                        else
                        {
                            middleObject.ActiveTopRightCurveLine();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides line pieces on every path tile and empties the list.
        /// </summary>
        private void ResetDraggedMatchObjectList()
        {
            foreach (MatchObject item in _matchObjectDraggedList)
            {
                item.ResetLine();
            }
            _matchObjectDraggedList.Clear();
        }

        /// <summary>
        /// Returns true only when no non-null cell starts a connected run of three same-kind tiles,
        /// using a fresh visited list for each start cell.
        /// </summary>
        protected override bool IsGameOver()
        {
            for (int y = 0; y < _objectList.GetLength(1); y++)
            {
                for (int x = 0; x < _objectList.GetLength(0); x++)
                {
                    Coord coord = new Coord(x, y);
                    MatchObject matchObject = GetMatchObjectByCoord(coord);
                    if (matchObject != null)
                    {
                        List<Coord> visitedList = new List<Coord>();
                        if (searchMatch(x, y, matchObject.GeneratedMatchObject, visitedList).Count > 2)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Depth-first search through up, down, left and right neighbours of searchType, which
        /// stops once three coords are collected. visitedList is shared across branches, and only
        /// matching cells reached from matching cells are added, so three entries mean three
        /// connected tiles.
        /// </summary>
        private List<Coord> searchMatch(int x, int y, GenerateMatchObject searchType, List<Coord> visitedList)
        {
            // Callers only pass coords they checked as non-null: IsGameOver before the first call,
            // and the nextNode checks before each recursion.
            MatchObject currentNode = GetMatchObjectByCoord(x, y);
            if (currentNode.GeneratedMatchObject == searchType)
            {
                visitedList.Add(new Coord(x, y));
                // Three connected same-kind tiles: a move exists, so the search stops.
                if (visitedList.Count > 2) // its mean we found a match
                {
                    return visitedList;
                }
                else //if not keep searching
                {
                    Coord nodeCoord = new Coord(x, y + 1);

                    MatchObject nextNode = GetMatchObjectByCoord(nodeCoord);
                    //upper node
                    if (nextNode != null && !visitedList.Contains(nodeCoord)) // check if node is visited or not
                    {
                        if (searchMatch(nodeCoord.X, nodeCoord.Y, searchType, visitedList).Count > 2)
                        {
                            return visitedList;
                        }
                    }
                    //bottom node
                    nodeCoord = new Coord(x, y - 1);
                    nextNode = GetMatchObjectByCoord(nodeCoord);
                    if (nextNode != null && !visitedList.Contains(nodeCoord))
                    {
                        if (searchMatch(nodeCoord.X, nodeCoord.Y, searchType, visitedList).Count > 2)
                        {
                            return visitedList;
                        }
                    }
                    //left node
                    nodeCoord = new Coord(x - 1, y);
                    nextNode = GetMatchObjectByCoord(nodeCoord);
                    if (nextNode != null && !visitedList.Contains(nodeCoord))
                    {
                        if (searchMatch(nodeCoord.X, nodeCoord.Y, searchType, visitedList).Count > 2)
                        {
                            return visitedList;
                        }
                    }
                    //right node
                    nodeCoord = new Coord(x + 1, y);
                    nextNode = GetMatchObjectByCoord(nodeCoord);
                    if (nextNode != null && !visitedList.Contains(nodeCoord))
                    {
                        if (searchMatch(nodeCoord.X, nodeCoord.Y, searchType, visitedList).Count > 2)
                        {
                            return visitedList;
                        }
                    }
                }
            }

            // Returned either way; a start of another kind leaves the list unchanged, and callers
            // check Count > 2.
            return visitedList;
        }

        /// <summary>
        /// Empty override; DestroyMatchList calls it once per cleared path.
        /// </summary>
        protected override void SpawnMatchEffect()
        {

        }

        /// <summary>
        /// Runs once per accepted path while the state is Busy. It scores and removes the tiles,
        /// waits for the letter animation, refills columns in parallel, then ends the game or makes
        /// sure a move is left before returning input.
        /// </summary>
        private IEnumerator DestroyMatchList()
        {
            _childAnimationManager.ShowAnimation();
            _currentMatch++;
            // Score uses the path length and the time on the think timer.
            _scoringSystem.Match(_matchObjectDraggedList.Count, _thinkTimer.GetCurrentTimer());
            _score.Score = _scoringSystem.Score;
            _score.UpdateView();
            // Progress fraction; e.g. the 5th match of 20 gives 0.25.
            _uiStarTracker.UpdateSlider((float)_currentMatch / (float)_matchAmountToFinish);

            // Sound, effect and letter animation play once, for the first non-null tile of the
            // path.
            bool hasSFXPlayed = false;
            foreach (MatchObject matchObject in _matchObjectDraggedList)
            {
                if (matchObject != null)
                {
                    if (!hasSFXPlayed)
                    {
                        Singleton<AudioManager>.Instance.PlaySFX(_matchSFX);
                        SpawnMatchEffect();
                        _hijaiyahAnimationManager.ShowAnimation(matchObject.GeneratedMatchObject.HijaiyahAnimation);
                        Singleton<AudioManager>.Instance.PlaySFX(matchObject.GeneratedMatchObject.Audio);
                        hasSFXPlayed = true;
                    }
                    Coord coord = GetMatchObjectCoord(matchObject);
                    // Clears the cell in the grid and through SetMatchObjectAtIndex before the
                    // tile is destroyed.
                    _objectList[coord.X, coord.Y] = null;
                    Destroy(matchObject.gameObject);
                    SetMatchObjectAtIndex(coord, null);
                }
            }
            // The letter animation finishes before refilling starts.
            yield return StartCoroutine(_hijaiyahAnimationManager.WaitAnimationDone());
            _matchObjectDraggedList.Clear();

            _childAnimationManager.CloseAnimation();

            // One slot per column; columns with no empty cell keep null, and yielding null only
            // waits a frame. All refills start together, so waiting on each in turn ends after the
            // slowest.
            Coroutine[] fillEmptyCoroutine = new Coroutine[_objectList.GetLength(0)];
            for (int i = 0; i < _objectList.GetLength(0); i++)
            {
                if (IsFoundEmpty(i))
                {
                    fillEmptyCoroutine[i] = StartCoroutine(DoFillEmptyCellAtColumn(i, _matchObjectViewList));
                }
            }
            for (int i = 0; i < fillEmptyCoroutine.Length; i++)
            {
                yield return fillEmptyCoroutine[i];
            }

            //check result first. because the IsOver method will call new GenerateMatchObject.
            if (_currentMatch >= _matchAmountToFinish)
            {
                // Reaching the target shows the result panel and leaves the state Busy, so input
                // stays blocked.
                ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
            }
            else
            {
                //generate match object stated so
                if (IsGameOver())
                {
                    // No move left: the grid is generated again, first with true, then with false
                    // until IsGameOver reports a move.
                    GenerateNewMatchObject(true);
                    while (IsGameOver())
                    {
                        GenerateNewMatchObject(false);
                    }
                    // Every cell is scaled up from zero over 0.5 s; the index x + y*width flattens
                    // the grid, e.g. width 6 puts (2,1) at 8.
                    DG.Tweening.Tween[] matchObjectTempTween = new DG.Tweening.Tween[_objectList.GetLength(0) * _objectList.GetLength(1)];
                    for (int y = 0; y < _objectList.GetLength(1); y++)
                    {
                        for (int x = 0; x < _objectList.GetLength(0); x++)
                        {
                            _objectList[x, y].transform.localScale = Vector3.zero;
                            matchObjectTempTween[x + (y * _objectList.GetLength(0))] = _objectList[x, y].transform.DOScale(new Vector3(1, 1, 1), 0.5f);
                        }
                    }
                    for (int i = 0; i < matchObjectTempTween.Length; i++)
                    {
                        yield return matchObjectTempTween[i].WaitForCompletion();
                    }
                }
                // Input is accepted again and the think timer restarts for the next path.
                _mouseState = MouseState.Up;
                _thinkTimer.ResetTimer();
                _thinkTimer.StartTimer();
            }

        }

        /// <summary>
        /// Drops the column's tiles down over empty cells, tweens the moved ones into place, then
        /// spawns and scales in new tiles in the cells left empty at the top.
        /// </summary>
        protected override IEnumerator DoFillEmptyCellAtColumn(int coordX, List<GenerateMatchObject> generateMatchObjectList)
        {
            for (int y = 0; y < _objectList.GetLength(1); y++)
            {
                // While this cell is empty and IsAllMatchObjectEmptyFromSpecificToEndArray reports
                // false, everything above shifts down one; e.g. column A,null,B,null becomes
                // A,B,null,null.
                while (!IsAllMatchObjectEmptyFromSpecificToEndArray(coordX, y) && _objectList[coordX, y] == null)
                {
                    for (int n = (y + 1); n < _objectList.GetLength(1); n++)
                    {
                        _objectList[coordX, n - 1] = _objectList[coordX, n];
                    }
                    // The top cell's occupant has moved down, so the top is emptied.
                    _objectList[coordX, _objectList.GetLength(1) - 1] = null;
                }
            }

            // First empty cell after compaction; the default is the total cell count, which makes
            // the spawn loop below skip a full column.
            int startGenerateIndex = _objectList.Length;
            for (int y = 0; y < _objectList.GetLength(1); y++)
            {
                if (_objectList[coordX, y] == null)
                {
                    startGenerateIndex = y;
                    break;
                }
            }
            // Sized by the total cell count but indexed by y.
            Tween[] tempTween = new DG.Tweening.Tween[_objectList.Length];
            for (int y = 0; y < _objectList.GetLength(1); y++)
            {
                if (_objectList[coordX, y] != null)
                {
                    // Only tiles that IsMove reports are tweened to the position for their new
                    // row.
                    if (IsMove(coordX, y))
                    {
                        tempTween[y] = _objectList[coordX, y].RectTransform.DOAnchorPos(GetObjectPositionByCoordY(coordX, y), 0.5f);
                    }
                }
            }
            // The tweens run together, so waiting on them in turn lasts about as long as the
            // longest one.
            for (int i = 0; i < _objectList.GetLength(1); i++)
            {
                if (tempTween[i] != null)
                {
                    yield return tempTween[i].WaitForCompletion();
                }
            }

            List<MatchObject> newMatchObject = new List<MatchObject>();

            // InstansiateMatchObject is expected to fill this grid cell, which is read right after
            // to collect the new tile.
            for (int y = startGenerateIndex; y < _objectList.GetLength(1); y++)
            {
                if (_objectList[coordX, y] == null)
                {
                    InstansiateMatchObject(coordX, y, generateMatchObjectList);
                    newMatchObject.Add(_objectList[coordX, y]);
                }
            }

            tempTween = new Tween[newMatchObject.Count];
            for (int i = 0; i < tempTween.Length; i++)
            {
                // Each new tile grows from zero back to its spawned scale over 0.5 s.
                Vector3 newMatchObjectScale = newMatchObject[i].transform.localScale;
                newMatchObject[i].transform.localScale = Vector3.zero;
                tempTween[i] = newMatchObject[i].transform.DOScale(newMatchObjectScale, 0.5f);
            }
            for (int i = 0; i < tempTween.Length; i++)
            {
                yield return tempTween[i].WaitForCompletion();
            }
        }

    }
}
