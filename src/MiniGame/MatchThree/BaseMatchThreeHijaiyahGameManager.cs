/*
 * Builds and keeps a grid of Hijaiyah match objects inside a UI holder, using one RectTransform
 * per column with objects stacked upward in it. OnStart computes a cell size and scale from the
 * holder, padding and spacing. After the countdown, the whole board is dealt from the pool with
 * random entries from the level's HijaiyahList, dealt again while IsGameOver reports true, and
 * then the think timer starts. The grid array is indexed [column, row]; helpers read, set, clear
 * and flatten it, while derived classes supply the match effect, the game-over test and column
 * refilling. Each closed generic type has its own static Instance and CellSize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityPatterns;

namespace GARRETRA.MiniGame.MatchThree {
  public abstract class BaseMatchThreeHijaiyahGameManager<V> : BaseGameManager where V : BaseMatchThreeHijaiyahObject {

    [SerializeField]
    protected int _level;

    [SerializeField]
    protected GameObject _chessBoardPrefab;

    [SerializeField]
    protected GameObject _matchObjectPrefab;

    [SerializeField]
    protected RectTransform _matchObjectHolder;

    [SerializeField]
    protected UIStarTracker _uiStarTracker;

    [SerializeField]
    protected float _paddingRightX;

    [SerializeField]
    protected AudioDetail _matchSFX;

    [SerializeField]
    protected ChildAnimationManager _childAnimationManager;

    [SerializeField]
    protected HijaiyahAnimationManager _hijaiyahAnimationManager;

    [SerializeField]
    protected LevelConfiguration _defaultConfiguration;

    [SerializeField]
    protected int _row = 8;

    [SerializeField]
    protected int _column = 8;

    [SerializeField]
    protected RectOffset _padding;

    [SerializeField]
    protected float _backgroundMatchObjectMargin = 0.2f;

    [SerializeField]
    protected Vector2 _spacing;

    [SerializeField]
    protected float _matchObjectScaleX = 1.5f;

    [SerializeField]
    protected Timer _thinkTimer;

    [SerializeField]
    protected DefaultScoreView _score;

    /// <summary>
    /// Indexed [x, y], with x as column and y as row; cells can be null after clearing.
    /// </summary>
    protected V[, ] _objectList;
    /// <summary>
    /// One holder per column; objects in a column are its children and are positioned by y alone.
    /// </summary>
    protected RectTransform[] _axisYHolder;
    protected List<GenerateMatchObject> _matchObjectViewList;

    protected float _matchObjectSizeY;
    protected float _borderSize = 0.2f;
    protected bool _hasScriptRun;

    protected Vector2 _matchObjectScale;

    /// <summary>
    /// Static cell size written by ConfigureLayout and read when placing objects.
    /// </summary>
    public static Vector2 CellSize;

    protected static BaseMatchThreeHijaiyahGameManager<V> _instance;
    public static BaseMatchThreeHijaiyahGameManager<V> Instance {
      get { return _instance; }
      set { _instance = value; }
    }

    protected override void Awake () {
      base.Awake ();

      // The first manager of a given V claims Instance; any later one destroys its own GameObject.
      if (_instance == null) {
        _instance = this;
      } else {
        Destroy (gameObject);
      }

      SetLevelConfiguration ();
    }

    protected override void OnDestroy () {
      base.OnDestroy ();
      // Only the owner clears the static slot, so destroying a duplicate leaves the active
      // manager's Instance in place.
      if (_instance == this) {
        _instance = null;
      }

      _chessBoardPrefab = null;
      _matchObjectPrefab = null;
      _matchObjectHolder = null;
      _uiStarTracker = null;
      _matchSFX = null;
      _childAnimationManager = null;
      _hijaiyahAnimationManager = null;
      _defaultConfiguration = null;
      _padding = null;
      _thinkTimer = null;
      _score = null;
      _objectList = null;
      _axisYHolder = null;
      _matchObjectViewList = null;
    }

    protected override void OnStart () {
      ConfigureLayout ();
    }

    protected override void OnCountDownCompleted () {

      // Deals the full board again until IsGameOver reports false, so play never starts on a board
      // the derived rule treats as over.
      do {
        GenerateMatchThree ();
      }
      while (IsGameOver ());

      _thinkTimer.StartTimer ();
    }

    protected virtual void SetLevelConfiguration () {
      // Level data from GameData takes precedence; the default configuration is used when it is
      // absent or is not a LevelConfiguration.
      LevelConfiguration gameDataLevelConfiguration = com.kleberswf.lib.core.Singleton<GameData>.Instance.LevelConfiguration as LevelConfiguration;

      if (gameDataLevelConfiguration == null) {
        gameDataLevelConfiguration = _defaultConfiguration;
      }

      _matchObjectViewList = gameDataLevelConfiguration.HijaiyahList;
    }

    /// <summary>
    /// Fits _row by _column cells into the holder after padding and gaps; for example, width 800,
    /// padding 20 + 20, spacing 10 and 8 columns gives (800 - 40 - 70) / 8 = 86.25. The scale maps
    /// the prefab's own size onto that cell.
    /// </summary>
    private void ConfigureLayout () {
      Vector2 holderSize = _matchObjectHolder.sizeDelta;
      float fullPaddingLeftRight = _padding.left + _padding.right;
      float cellSizeX = (holderSize.x - (fullPaddingLeftRight) - (_spacing.x * (_column - 1))) / (_column);
      float fullPaddingTopBottom = _padding.top + _padding.bottom;
      float cellSizeY = (_matchObjectHolder.sizeDelta.y - (fullPaddingTopBottom) - (_spacing.y * (_row - 1))) / (_row);
      CellSize = new Vector2 (cellSizeX, cellSizeY);

      RectTransform prefabRectTransform = _matchObjectPrefab.GetComponent<RectTransform> ();
      Vector2 prefabSizeDelta = prefabRectTransform.sizeDelta;
      _matchObjectScale = new Vector2 (CellSize.x / prefabSizeDelta.x, CellSize.y / prefabSizeDelta.y);
    }

    protected virtual void GenerateMatchThree () {
      // Start x centres the columns on the holder's origin: 8 columns give -3.5 steps of cell plus
      // spacing, and 7 columns give -7/2 in integer division, which is -3 steps. The y value is
      // the bottom-row offset, and it is the same for every column holder.
      Vector2 pointSpawn = new Vector2 (
        (_column % 2 != 0 ? -_column / 2 : -(float) (_column - 1) / 2) * (CellSize.x + _spacing.x),
        (_row % 2 != 0 ? -_row / 2 : -(float) (_row - 1) / 2) * (CellSize.y + _spacing.y));
      
      // The array and the column holders are made once and reused when the board is dealt again.
      if (_objectList == null) {
        _objectList = new V[_column, _row];
      }

      if (_axisYHolder == null) {
        _axisYHolder = new RectTransform[_column];
      }

      for (int i = 0; i < _objectList.GetLength (0); i++) {
        if (_axisYHolder[i] == null) {
          // pointSpawn positions a holder only when it is first created; later deals leave
          // existing holders where they are.
          var gameObject = new GameObject ();
          gameObject.name = "X=" + i;
          var child = gameObject.AddComponent<RectTransform> ();
          child.SetParent (_matchObjectHolder, false);
          child.anchoredPosition = pointSpawn;
          _axisYHolder[i] = child;
        }

        for (int y = 0; y < (_objectList.GetLength (1)); y++) {
          if (_objectList[i, y] != null) {
            // The old object goes back to the pool before its cell is filled again.
            ObjectPoolExtensions.Recycle<V> (_objectList[i, y]);
          }
          InstansiateMatchObject (i, y, _matchObjectViewList);
        }
        
        pointSpawn.x += (CellSize.x + _spacing.x);
      }
    }

    protected void GenerateNewMatchObject (bool isShowEffect) {
      GenerateMatchThree ();
    }

    /// <summary>
    /// Out-of-range coordinates give null instead of throwing.
    /// </summary>
    protected V GetMatchObjectByCoord (int x, int y) {
      try {
        return _objectList[x, y];
      } catch (System.IndexOutOfRangeException) {
        /// Tidak ada data pada x,y tersebut
        return null;
      }
    }

    protected V GetMatchObjectByCoord (Coord coord) {
      return GetMatchObjectByCoord (coord.X, coord.Y);
    }

    /// <summary>
    /// Local y inside the column holder is y steps of cell height plus spacing; for example, y = 2
    /// with 86.25 and 10 gives 192.5. x is always 0, because the holder sets the column.
    /// </summary>
    protected Vector2 GetObjectPositionByCoordY (int x, int y) {

      if (y == 0) {
        return new Vector2 (0, y * CellSize.y);
      }

      return new Vector2 (0, y * (CellSize.y + _spacing.y));
    }

    protected void InstansiateMatchObject (int x, int y, List<GenerateMatchObject> matchObjectViewList) {

      // Without the column's holder nothing is spawned and the cell keeps its old value.
      if (_axisYHolder[x] == null) {
        return;
      }

      var temp = ObjectPoolExtensions.Spawn (_matchObjectPrefab);
      temp.name = "X=" + x + ",Y=" + y;
      var tempMatchObject = temp.GetComponent<V> ();

      // Each cell gets an entry picked uniformly from the list, so the list must not be empty.
      var tempMatchView = matchObjectViewList[Random.Range (0, matchObjectViewList.Count)];
      tempMatchObject.GeneratedMatchObject = tempMatchView;

      RectTransform rectTransform = temp.GetComponent<RectTransform> ();
      rectTransform.localScale = _matchObjectScale;

      // Passing false keeps local values, so the scale above and the position below are in the
      // holder's space.
      rectTransform.SetParent (_axisYHolder[x], false);

      Vector2 spawnPos = GetObjectPositionByCoordY (x, y);

      rectTransform.anchoredPosition = spawnPos;
      _objectList[x, y] = tempMatchObject;
    }

    /// <summary>
    /// Creates a new object with Instantiate instead of the pool at a world position, puts it under
    /// the column holder, and one frame later multiplies its scale by _matchObjectScaleX.
    /// </summary>
    private IEnumerator InstansiateInRun (int x, int y, Vector3 spawnPosition, GenerateMatchObject toInstansiate) {
      var temp = Instantiate (_matchObjectPrefab, spawnPosition, Quaternion.identity);
      var tempMatchObject = temp.GetComponent<V> ();

      tempMatchObject.GeneratedMatchObject = toInstansiate;

      _objectList[x, y] = temp.GetComponent<V> ();
      temp.name = "X=" + x + ",Y=" + y;
      /// Pivot 0.5,0.5
      temp.transform.parent = _axisYHolder[x].transform;
      yield return null;
      temp.transform.localScale *= _matchObjectScaleX;
      _objectList[x, y] = temp.GetComponent<V> ();
    }

    /// <summary>
    /// True when every cell in column coordX from startY to the top is null; a startY at or past
    /// the row count also gives true.
    /// </summary>
    protected bool IsAllMatchObjectEmptyFromSpecificToEndArray (int coordX, int startY) {
      for (int i = startY; i < _objectList.GetLength (1); i++) {
        if (_objectList[coordX, i] != null) return false;
      }

      return true;
    }

    /// <summary>
    /// Reports whether the object's world y differs at all from the resting y computed from this
    /// manager's position, _matchObjectSizeY and two borders per row.
    /// </summary>
    protected bool IsMove (int x, int y) {
      var pos = _objectList[x, y].transform.position;
      return !(pos.y == (transform.position.y + (y * (_matchObjectSizeY + (2 * _borderSize)))));
    }

    protected bool IsFoundEmpty (int coordX) {
      for (int i = 0; i < _objectList.GetLength (1); i++) {
        var temp = _objectList[coordX, i];
        if (temp == null) {
          return true;
        }
      }

      return false;
    }

    protected void SetMatchObjectAtIndex (Coord coord, V match) {
      SetMatchObjectAtIndex (coord.X, coord.Y, match);
    }

    protected void SetMatchObjectAtIndex (int x, int y, V match) {
      // Out-of-range indices are ignored silently; a non-null match is then moved under column x's
      // holder.
      try {
        _objectList[x, y] = match;
      } catch (System.Exception) {

      }

      if (match != null) {
        match.transform.parent = _axisYHolder[x].transform;
      }
    }

    /// <summary>
    /// Empties every cell row by row and returns each object to the pool.
    /// </summary>
    protected void ClearMatchObjectsData () {
      for (int i = 0; i < _objectList.GetLength (1); i++) {
        for (int j = 0; j < _objectList.GetLength (0); j++) {
          var temp = _objectList[j, i];
          if (_objectList[j, i] != null) {
            _objectList[j, i] = null;
            SetMatchObjectAtIndex (j, i, null);
            ObjectPoolExtensions.Recycle<V> (temp);
          }
        }
      }
    }

    /// <summary>
    /// Same walk as ClearMatchObjectsData, but returns the removed objects instead of recycling
    /// them, so the caller decides what happens to them.
    /// </summary>
    protected List<V> GetAndClearMatchObjectsData () {
      List<V> tempList = new List<V> ();

      for (int i = 0; i < _objectList.GetLength (1); i++) {
        for (int j = 0; j < _objectList.GetLength (0); j++) {
          var temp = _objectList[j, i];
          if (_objectList[j, i] != null) {
            _objectList[j, i] = null;
            SetMatchObjectAtIndex (j, i, null);
            tempList.Add (temp);
          }
        }
      }

      return tempList;
    }

    /// <summary>
    /// Flattens row by row and keeps nulls, so cell (x, y) lands at index y * columns + x.
    /// </summary>
    protected List<V> ObjectListOneDimensional () {
      List<V> clone1DMatches = new List<V> ();

      for (int j = 0; j < _objectList.GetLength (1); j++) {
        for (int i = 0; i < _objectList.GetLength (0); i++) {
          clone1DMatches.Add (_objectList[i, j]);
        }
      }

      return clone1DMatches;
    }

    /// <summary>
    /// Matches by reference and returns (-1, -1) when the item is not on the board.
    /// </summary>
    public Coord GetMatchObjectCoord (V item) {
      for (int i = 0; i < _objectList.GetLength (0); i++) {
        for (int j = 0; j < _objectList.GetLength (1); j++) {
          if (_objectList[i, j] == item) {
            return new Coord (i, j);
          }
        }
      }

      return new Coord (-1, -1);
    }

    /**
      Harus langsung di Spawn di dlm method ini!!!
    */
    protected abstract void SpawnMatchEffect ();

    /// <summary>
    /// Checked after every full deal in OnCountDownCompleted; true makes the board be dealt again.
    /// </summary>
    protected abstract bool IsGameOver ();

    protected abstract IEnumerator DoFillEmptyCellAtColumn (int coordX, List<GenerateMatchObject> generateMatchObjectList);
  }
}
