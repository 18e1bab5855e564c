/*
 * Runs input for a swap-style tile. A click selects the tile, or, when another tile is already
 * held, asks the game manager to swap with it. A drag of at least one cell width along one axis,
 * staying within half a cell on the other, asks for a swap with the neighbour in that direction.
 * One border object, shared by every tile, is found by name once, hidden, and moved onto whichever
 * tile is held. The manager's IsCanSwap gates both paths and is set to false before each swap
 * request, and the static _canDrag flag keeps one drag from asking twice until the mouse is
 * released.
 */
using GARRETRA.Utility;
using UnityEngine;
namespace GARRETRA.MiniGame.MatchThree.Hijaiyah1
{
    /// <summary>
    /// Affected to pattern 1. please bare it in to mind that this matchobject is only 
    /// for swapping strategy (pattern 1) 
    /// </summary>
    public class MatchObject : BaseMatchThreeHijaiyahObject
    {
        [SerializeField]
        private SpriteRenderer _borderRenderer;
        /// <summary>
        /// Static, so all tiles share one border; Awake looks it up only while it is still null, so
        /// only the first tile to wake runs the Find.
        /// </summary>
        private static GameObject _border;

        private GameManager _gameManager;

        /// <summary>
        /// Public and static, so clearing it after one drag-swap blocks dragging on every tile
        /// until OnMouseUp sets it back.
        /// </summary>
        public static bool _canDrag = true;

        protected override void Awake()
        {
            base.Awake();
            if (_border == null)
            {
                _border = GameObject.Find("Border");
                _border.SetActive(false);
            }
        }

        private void Start()
        {
            // The shared manager instance is cast to this pattern's GameManager, so the cast fails
            // if the instance is of another type.
            _gameManager = (GameManager)BaseMatchThreeHijaiyahGameManager<MatchObject>.Instance;
        }

        /// <summary>
        /// If the blackborder not active and the gamemanager can swap, pick the object. Swap the if border active,
        /// and because we know the _gameManager will active the deactive the border for border when the object is being swapped,
        /// we can ignore the detail.
        /// </summary>
        private void OnMouseDown()
        {
            if (_gameManager.IsCanSwap)
            {
                // With nothing held, the click selects this tile and shows the border on it.
                if (_gameManager.HoldObject == null)
                {
                    _gameManager.HoldObject = this;
                    HoldView(true);
                }
                else if (_gameManager.HoldObject != this)
                {
                    // Clicking a different tile while one is held blocks further swaps and hands
                    // this tile to the manager; clicking the held tile again does nothing.
                    _gameManager.IsCanSwap = false;
                    _gameManager.SwapObject(this);
                }
            }
        }

        private void OnMouseDrag()
        {
            if (_canDrag)
            {
                if (_gameManager.IsCanSwap)
                {
                    Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // Horizontal drag: the pointer must be at least one cell width from the tile's
                    // centre on x. Both axes are measured against CellSize.x.
                    if (
                        Mathf.Abs(transform.position.x - mouseWorldPos.x)  // object
                        >=
                        BaseMatchThreeHijaiyahGameManager<MatchObject>.CellSize.x  // cellsize
                        )
                    {

                        // The pointer must also stay within half a cell of the centre on y, which
                        // makes this case and the vertical one below mutually exclusive.
                        if (Mathf.Abs(transform.position.y - mouseWorldPos.y)
                            <
                            BaseMatchThreeHijaiyahGameManager<MatchObject>.CellSize.x / 2
                            )
                        {
                            _gameManager.IsCanSwap = false;
                            Coord currentObject = _gameManager.GetMatchObjectCoord(this);

                            // Pointer to the left gives X-1, to the right X+1; e.g. tile at x=2.0,
                            // cell width 1, pointer at x=0.8 gives a difference of 1.2, positive,
                            // so the swap targets column X-1.
                            currentObject.X = (transform.position.x - mouseWorldPos.x) > 0 ?
                                currentObject.X - 1
                                : currentObject.X + 1;
                            _gameManager.SwapObject(currentObject);
                            // Stops this same drag from asking for another swap on later frames.
                            _canDrag = false;
                        }
                    }

                    // Vertical drag, the same test with the axes exchanged; a pointer below the
                    // tile gives Y-1, above gives Y+1.
                    if (Mathf.Abs(transform.position.y - mouseWorldPos.y) //object
                        >=
                        BaseMatchThreeHijaiyahGameManager<MatchObject>.CellSize.x) //cell size
                    {
                        if (Mathf.Abs(transform.position.x - mouseWorldPos.x)
                            <
                            BaseMatchThreeHijaiyahGameManager<MatchObject>.CellSize.x / 2)
                        {
                            _gameManager.IsCanSwap = false;
                            Coord currentObject = _gameManager.GetMatchObjectCoord(this);

                            currentObject.Y = (transform.position.y - mouseWorldPos.y) > 0 ?
                                currentObject.Y - 1
                                : currentObject.Y + 1;
                            _gameManager.SwapObject(currentObject);
                            _canDrag = false;
                        }
                    }
                }
            }
        }


        private void OnMouseUp()
        {
            // Releasing the mouse re-arms dragging for the next press.
            _canDrag = true;
        }


        /// <summary>
        /// Tints this tile's own border black while held and white otherwise, and shows or hides
        /// the shared border at this tile's position.
        /// </summary>
        public void HoldView(bool isHold)
        {
            _borderRenderer.color = isHold ? Color.black : Color.white;
            _border.SetActive(isHold);
            _border.transform.position = transform.position;
        }
    }
}
