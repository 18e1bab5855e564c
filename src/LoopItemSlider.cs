/*
 * Presents a fixed pool of instantiated prefab copies as an endlessly looping horizontal strip.
 * The holder is moved by a ScrollRect drag, by Next and Prev tweens or by JumpTo, and Update
 * compares its anchored x with _lastGeneratedPositionX, recycling one slot for each item width
 * crossed. MoveLeft and MoveRight destroy the slot leaving one end, spawn the wrapped-around
 * prefab at the other end, and keep _currentSelectedItem equal to the prefab index in the slot
 * _itemOnLeft places from the left. Init must run before Update does anything; after each frame's
 * recycling OnViewUpdate lets a listener restyle the slots, and OnItemChanged reports recycle
 * steps that JumpTo does not suppress.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class LoopItemSlider : MonoBehaviour
    {
        [SerializeField] private RectTransform _listHolder;
        /// <summary>
        /// Prefabs cloned into slots; a prefab's index here is the item index used by
        /// _currentSelectedItem and by the matching entry in ActionButtons.
        /// </summary>
        [SerializeField] private RectTransform[] _buttons;
        [SerializeField] private UnityEngine.UI.ScrollRect _scrollRect;
        [SerializeField] private UnityEngine.EventSystems.EventTrigger _onEndDrag;
        [SerializeField] private UnityEngine.UI.Button _next;
        [SerializeField] private UnityEngine.UI.Button _prev;

        /// <summary>
        /// Distance between neighbouring slots in the holder's anchored units, and the holder
        /// travel that counts as one item step.
        /// </summary>
        [SerializeField] private float _width = 300f;
        [SerializeField] private float _height = 308f;

        [SerializeField] private float _swipeDuration = 0.2f;
        /// <summary>
        /// Lower bound on the slot count, so a short prefab list still fills the view with repeated
        /// copies.
        /// </summary>
        [SerializeField] private int _minimalItem = 5;
        /// <summary>
        /// Number of slots kept to the left of the selected one; Init places the first slot this
        /// many widths left of zero.
        /// </summary>
        [SerializeField] private int _itemOnLeft = 2;

        [SerializeField] private bool _snap = true;
        /// <summary>
        /// Live instances ordered left to right by position; Init fixes their count and recycling
        /// keeps it constant.
        /// </summary>
        private RectTransform[] _viewSlots;
        private UnityAction[] ActionButtons;

        private bool _initialized;

        [Header("Debug")]
        [SerializeField] private float _lastGeneratedPositionX;
        private int _currentSelectedItem;
        private float _centerPositionX;
        private float _widthInWorldPosition;

        private Tween _slideTween;
        private Tween _slideTweenPrev;
        private Tween _slideTweenNext;

        private bool _isDrag;
        /// <summary>
        /// Set by the Next and Prev buttons so the OnItemChanged calls that follow report true.
        /// </summary>
        private bool _isActionFromButton;
        private bool _ignoredItemChanged;

        public UnityAction OnViewUpdate;
        public UnityAction<bool> OnItemChanged;

        public RectTransform[] ViewSlots { get { return _viewSlots; } }
        public int CurrentSelectedItem { get { return _currentSelectedItem; } }
        public float CenterPositionX { get { return _centerPositionX; } }
        public float WidthInWorldPosition { get { return _widthInWorldPosition; } }

        void Awake ()
        {
            _scrollRect.onValueChanged.AddListener (OnScrolled);

            // Both drag entries are registered on the _onEndDrag trigger; OnBeginDrag and
            // OnEndDrag bracket each drag by setting and clearing _isDrag.
            var onEndDragEntry = new UnityEngine.EventSystems.EventTrigger.Entry ();
            onEndDragEntry.eventID = UnityEngine.EventSystems.EventTriggerType.EndDrag;
            onEndDragEntry.callback.AddListener ((eventData) => { OnEndDrag (); });
            _onEndDrag.triggers.Add (onEndDragEntry);

            var onBeginDragEntry = new UnityEngine.EventSystems.EventTrigger.Entry ();
            onBeginDragEntry.eventID = UnityEngine.EventSystems.EventTriggerType.BeginDrag;
            onBeginDragEntry.callback.AddListener ((eventData) => { OnBeginDrag (); });
            _onEndDrag.triggers.Add (onBeginDragEntry);

            if (_next != null)
            {
                UIUtility.SetButtonAction (_next, () => 
                {
                    // Set before Next so the recycle this tween causes is reported as button
                    // driven.
                    _isActionFromButton = true;
                    Next(); 
                });
            }

            if (_prev != null) {
                UIUtility.SetButtonAction (_prev, () => 
                {
                    _isActionFromButton = true;
                    Prev(); 
                });
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update ()
        {
            // Until Init builds the slots there is nothing to recycle or restyle.
            if (!_initialized )
                return;

            UpdateButtonView ();
            if (OnViewUpdate != null)
                OnViewUpdate ();
        }

        void OnDestroy ()
        {
            _listHolder = null;
            _buttons = null;
            _scrollRect = null;
            _onEndDrag = null;
            _next = null;
            _prev = null;
            _viewSlots = null;
            ActionButtons = null;

            _slideTween = null;

        }

        public void Init (UnityAction[] actions)
        {
            if (_initialized)
                return;

            // With no prefabs nothing is built, yet the slider is still marked initialized, so
            // later Init calls are ignored.
            if (_buttons.Length > 0)
            {
                ActionButtons = actions;
                // Slot count: for 3 prefabs with _itemOnLeft 2 and _minimalItem 5 this is max(5,
                // 5) = 5.
                _viewSlots = new RectTransform[Mathf.Max (_buttons.Length + _itemOnLeft, _minimalItem)];

                // With _width 300 the slots go at -600, -300, 0, 300, 600, and startIndex 1 gives
                // prefabs 1, 2, 0, 1, 2, so prefab 0 sits at x 0 where _currentSelectedItem
                // starts.
                float buttonPositionX = -_itemOnLeft * _width;
                int startIndex = _buttons.Length - _itemOnLeft;
                for (int i = 0; i < _viewSlots.Length; i++)
                {
                    var index = startIndex % _buttons.Length;
                    var generatedButton = SpawnButtonAt (index);
                    generatedButton.anchoredPosition = new Vector2 (buttonPositionX, 0f);
                    buttonPositionX += _width;
                    _viewSlots [i] = generatedButton;
                    startIndex++;
                }

                _lastGeneratedPositionX = 0;
                _listHolder.sizeDelta = new Vector2 (_width * _viewSlots.Length, 100f);
                _currentSelectedItem = 0;

                // The holder's world x at Init time is the reference point that listeners measure
                // slots against.
                _centerPositionX = _listHolder.transform.position.x;
                // World-space distance between two neighbours, which lets listeners turn world
                // offsets into fractions of one slot; this needs at least two slots.
                _widthInWorldPosition = Mathf.Abs (_viewSlots [0].position.x - _viewSlots [1].position.x);

                if (OnViewUpdate != null)
                    OnViewUpdate ();
            }
            _initialized = true;
        }

        public void Init (RectTransform[] buttons, UnityAction[] actions)
        {
            if (_initialized)
                return;
            // Replaces the prefab list only on the first call; once initialized, both overloads
            // return at once.
            _buttons = buttons;
            Init (actions);
        }

        private void UpdateButtonView ()
        {
            // The two checks together return while the holder is less than one _width from
            // _lastGeneratedPositionX on either side.
            if (_listHolder.anchoredPosition.x >= _lastGeneratedPositionX && _listHolder.anchoredPosition.x - _lastGeneratedPositionX < _width)
                return;
            if (_listHolder.anchoredPosition.x < _lastGeneratedPositionX && _lastGeneratedPositionX-_listHolder.anchoredPosition.x< _width)
                return;

            Debug.LogFormat ("UpdateButtonView : {0}, Last : {1}, delta : {2}", _listHolder.anchoredPosition.x, _lastGeneratedPositionX, Mathf.Abs(_listHolder.anchoredPosition.x-_lastGeneratedPositionX));
            // A holder moved right brings earlier items into view, so slots are recycled with
            // MoveRight; moved left, with MoveLeft.
            bool onRight = _listHolder.anchoredPosition.x > _lastGeneratedPositionX;
            // Whole item widths crossed since the last recycle: with _width 300, last 0 and holder
            // x 650, totalMove is 2, two MoveRight calls run and last becomes 600, leaving 50 of
            // offset.
            int totalMove = (int)(Mathf.Abs(_listHolder.anchoredPosition.x - _lastGeneratedPositionX)/_width);
            for (int i = 0; i < totalMove; i++) {
                if (onRight) {
                    MoveRight ();
                    _lastGeneratedPositionX += _width;
                }
                else {
                    MoveLeft ();
                    _lastGeneratedPositionX -= _width;
                }
                // Suppressed while _ignoredItemChanged is set, which only JumpTo does, so item
                // changes from plain Next and Prev tweens and drags are reported.
                if (OnItemChanged != null && !_ignoredItemChanged)
                    OnItemChanged (_isActionFromButton);
            }
            // Only reached after a recycle pass, so a button press stays flagged until its tween
            // crosses a full width.
            _isActionFromButton = false;
        }

        public void Next ()
        {
            // A running slide or an active drag blocks a new step, so repeated presses during a
            // tween are dropped.
            if (_slideTween != null || _isDrag)
                return;

            // Moving the holder left by one width makes Update run MoveLeft once, advancing the
            // selection to the next item.
            _slideTween = _listHolder.DOAnchorPos (_listHolder.anchoredPosition - new Vector2 (_width, 0f), _swipeDuration, false);
            _slideTween.OnComplete (() => {
                _slideTween = null;
            });
            _slideTween.Play ();
        }

        public void Prev ()
        {
            if (_slideTween != null || _isDrag)
                return;

            // Moving right by one width leads to one MoveRight, stepping the selection back.
            _slideTween = _listHolder.DOAnchorPos (_listHolder.anchoredPosition + new Vector2 (_width, 0f), _swipeDuration, false);
            _slideTween.OnComplete (() => {
                _slideTween = null;
            });
            _slideTween.Play ();
        }

        RectTransform SpawnButtonAt (int index)
        {
            RectTransform generatedButton = Instantiate (_buttons [index]);
            // worldPositionStays false keeps the prefab's local layout, so anchoredPosition is
            // then set relative to the holder.
            generatedButton.SetParent (_listHolder, false);
            generatedButton.name = "Item-" + index;

            // Actions are matched to prefabs by index; a prefab without a matching action gets
            // none bound, and when one is bound the clone needs a Button component.
            if (ActionButtons != null && index < ActionButtons.Length)
                UIUtility.SetButtonAction (generatedButton.GetComponent<UnityEngine.UI.Button> (), ActionButtons [index]);

            return generatedButton;
        }

        [ContextMenu ("Move Left")]
        public void MoveLeft ()
        {
            // Slot 0 leaves on the left; shifting the array keeps the slots ordered by position.
            Destroy (_viewSlots [0].gameObject);
            int i = 1;
            for (; i < _viewSlots.Length; i++) {
                _viewSlots[i - 1] = _viewSlots[i];
            }
            _currentSelectedItem++;
            _currentSelectedItem %= _buttons.Length;

            // Prefab for the new rightmost slot, counted from the selected item: with 3 prefabs, 5
            // slots and _itemOnLeft 2, selection 1 gives (1 + 5 - 1 - 2) % 3 = 0, turning
            // 1,2,0,1,2 into 2,0,1,2,0 with 1 in the centre slot.
            int startIndex = (_currentSelectedItem + _viewSlots.Length - 1 - _itemOnLeft)
                             % _buttons.Length;
            var generatedButton = SpawnButtonAt (startIndex);
            generatedButton.anchoredPosition = new Vector2 (_viewSlots [_viewSlots.Length - 1].anchoredPosition.x + _width, 0);
            _viewSlots[_viewSlots.Length - 1] = generatedButton;

            // Widens the holder by two item widths once a new slot lies farther from x 0 than half
            // the holder's width.
            if (Mathf.Abs(generatedButton.anchoredPosition.x) > _listHolder.sizeDelta.x / 2f)
            {
                _listHolder.sizeDelta = new Vector2 (_listHolder.sizeDelta.x + (2 * _width), _listHolder.sizeDelta.y);
            }
        }

        [ContextMenu ("Move Right")]
        public void MoveRight ()
        {
            // The rightmost slot leaves; after the shift _viewSlots[0] still holds the old first
            // slot, which is used to position the new one.
            Destroy (_viewSlots [_viewSlots.Length-1].gameObject);
            int i = _viewSlots.Length - 1;
            for (; i > 0; i--) {
                _viewSlots[i] = _viewSlots[i - 1];
            }
            _currentSelectedItem--;

            // Wraps below zero to the last prefab, since C# % keeps the sign of a negative
            // operand.
            if (_currentSelectedItem < 0)
                _currentSelectedItem = _buttons.Length - 1;

            _currentSelectedItem %= _buttons.Length;

            // Prefab for the new leftmost slot: with 3 prefabs and _itemOnLeft 2, selection 0
            // wraps to 2 and gives (2 + 3 - 2) % 3 = 0, turning 1,2,0,1,2 into 0,1,2,0,1 with 2 in
            // the centre slot.
            int startIndex = (_currentSelectedItem + _buttons.Length - _itemOnLeft) 
                              % _buttons.Length;
            var generatedButton = SpawnButtonAt (startIndex);
            generatedButton.anchoredPosition = new Vector2 (_viewSlots [0].anchoredPosition.x - _width, 0);
            _viewSlots[0] = generatedButton;

            if (Mathf.Abs(generatedButton.anchoredPosition.x) > _listHolder.sizeDelta.x / 2f)
            {
                _listHolder.sizeDelta = new Vector2 (_listHolder.sizeDelta.x + (2 * _width), _listHolder.sizeDelta.y);
            }
        }

        void OnScrolled (Vector2 position)
        {
        }

        public void OnBeginDrag ()
        {
            Debug.LogFormat ("OnBeginDrag");
            // The step buttons are hidden for the length of the drag.
            if (_next != null)
                _next.gameObject.SetActive(false);

            if (_prev != null)
                _prev.gameObject.SetActive(false);

            _isDrag = true;

            // Kill(true) completes the slide first, so the drag starts from the tween's end
            // position.
            if (_slideTween != null)
            {
                _slideTween.Kill (true);
            }
        }

        public void OnEndDrag ()
        {
            // Restores the step buttons hidden in OnBeginDrag.
            if (_next != null)
                _next.gameObject.SetActive(true);

            if (_prev != null)
                _prev.gameObject.SetActive(true);

            if (_snap) {
                // Same window as the early return in UpdateButtonView: the holder is less than one
                // width from _lastGeneratedPositionX.
                if (_listHolder.anchoredPosition.x >= _lastGeneratedPositionX && _listHolder.anchoredPosition.x - _lastGeneratedPositionX < _width ||
                    _listHolder.anchoredPosition.x < _lastGeneratedPositionX && _lastGeneratedPositionX-_listHolder.anchoredPosition.x < _width) {

                    // Past half a width the holder snaps on to the neighbouring item: with _width
                    // 300, last 0 and x 170 it tweens to 300 and Update then runs MoveRight; at x
                    // 120 it tweens back to 0.
                    bool moveItem = Mathf.Abs (_listHolder.anchoredPosition.x - _lastGeneratedPositionX) > (_width / 2f);
                    if (moveItem) {
                        if (_listHolder.anchoredPosition.x > _lastGeneratedPositionX) {
                            JumpTo (new Vector2(_lastGeneratedPositionX + _width, _listHolder.anchoredPosition.y));
                        } else {
                            JumpTo (new Vector2(_lastGeneratedPositionX - _width, _listHolder.anchoredPosition.y));
                        }
                    }

                    else {
                        JumpTo (new Vector2(_lastGeneratedPositionX, _listHolder.anchoredPosition.y));
                    }

                    Debug.LogFormat ("Move : {0}", moveItem);
                }

                else {
                    // Otherwise the holder is tweened back to the last aligned position.
                    JumpTo (new Vector2(_lastGeneratedPositionX, _listHolder.anchoredPosition.y));
                }
            }
            // Cleared after any snap tween has started, so Next and Prev stay blocked by that
            // tween until it completes.
            _isDrag = false;
        }

        public void SetEnabledScroll (bool enabled)
        {
            // Turning the ScrollRect off stops user dragging; Next, Prev and JumpTo still move the
            // holder.
            _scrollRect.enabled = enabled;
        }

        public void JumpTo (int jumpCount, float duration)
        {
            _ignoredItemChanged = true;
            // A positive jumpCount moves the holder left, advancing the selection by that many
            // items as Update recycles; those item changes are not reported until the tween
            // completes.
            _slideTween = _listHolder.DOAnchorPos (_listHolder.anchoredPosition - new Vector2 (_width * jumpCount, 0f), duration, false);
            _slideTween.OnComplete (() => {
                _slideTween = null;
                _ignoredItemChanged = false;
            });
            _slideTween.Play ();
        }

        public void JumpTo (Vector2 targetPosition)
        {
            _ignoredItemChanged = true;
            // Tweens to an absolute anchored position over a fixed 0.5 seconds, with item changes
            // suppressed until it completes.
            _slideTween = _listHolder.DOAnchorPos (targetPosition, 0.5f, false);
            _slideTween.OnComplete (() => {
                _slideTween = null;
                _ignoredItemChanged = false;
            });
            _slideTween.Play ();
        }
    }
}
