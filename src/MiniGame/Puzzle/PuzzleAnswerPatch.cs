/*
 * A draggable puzzle piece that is either a group parent or a child cell of a group. Children
 * forward every drag event to the component on their transform parent, so a multi-cell group moves
 * as one unit. When a drop lands on an object whose name contains "CorrectPatch" and whose id
 * matches any patch in the dragged group, the target group's fill is shown, the game manager is
 * told how many cells were placed, and the dragged object is destroyed. Any other drop animates
 * the piece back to where the drag began. Ids and the touch lock are static and shared by every
 * instance until RefreshStatics resets them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.Puzzle
{
    [RequireComponent(typeof(CanvasGroup))]
    public class PuzzleAnswerPatch : DragHandler
    {
        /// <summary>
        /// Shared across all instances. SelfAssignID hands out consecutive ids from it, so after
        /// RefreshStatics the first id is 1.
        /// </summary>
        private static int _lastUsedID = 0;

        [SerializeField]
        private int _id;

        [SerializeField]
        private Image _mask;
        [SerializeField]
        private Image _fill;
        /// <summary>
        /// Local position captured at drag start. Failed drops animate back to it, and a successful
        /// drop resets to it before destroying.
        /// </summary>
        private Vector3 _oldPosition;

        [SerializeField]
        private bool _isParent;
        [SerializeField]
        private bool _isChild;

        /// <summary>
        /// When false, the parent drag handlers log and return before doing any work. It is changed
        /// only through SetInteractable.
        /// </summary>
        private bool _isMovable = true;

        /// <summary>
        /// Id of the parent currently being dragged, or -1 when none. It is shared by every
        /// instance.
        /// </summary>
        private static int _touchLockId = -1;

        public int Id { get { return _id; } }

        public Image Fill
        {
            get { return _fill; }
            // Reparents the new image under the mask without keeping world position, so the fill
            // is laid out in the mask's local space. _mask must already be assigned.
            set
            {
                _fill = value;
                _fill.transform.SetParent(_mask.transform, false);
            }
        }

        public bool IsParent
        {
            get { return _isParent; }
            set { _isParent = value; }
        }

        public bool IsChild
        {
            get { return _isChild; }
            set { _isChild = value; }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _mask = null;
            _fill = null;
        }

        /// <summary>
        /// Statics outlive a scene, so the manager calls this before any SelfAssignID call. That
        /// makes ids start at 1 again for each new puzzle.
        /// </summary>
        public static void RefreshStatics()
        {
            _lastUsedID = 0;
            _touchLockId = -1;
        }

        /// <summary>
        /// Ids come out in call order. For example, the first call after RefreshStatics gives 1 and
        /// the second gives 2.
        /// </summary>
        public void SelfAssignID()
        {
            _id = _lastUsedID + 1;
            _lastUsedID++;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // A child has no drag state of its own and relies on its transform parent carrying
            // this component. The parent is also pushed 10 units toward the camera on z.
            if (_isChild)
            {
                PuzzleAnswerPatch _parent = transform.parent.GetComponent<PuzzleAnswerPatch>();
                _parent.OnBeginDrag(eventData);
                _parent.transform.position += new Vector3(0f, 0f, -10f);
            }
            else if (_isParent)
            {
                MyDebug("Keping puzzle id " + _id + " : begin drag.");

                // Returning here leaves MyOldParent and _oldPosition unchanged from any earlier
                // drag.
                if (!_isMovable)
                {
                    MyDebug("Keping puzzle id " + _id + " BeginDrag: cannot be dragged." + "touchLockID = " + _touchLockId
                        + " isMovable = " + _isMovable);
                    return;
                }

                _touchLockId = _id;
                // Stored before the base call so that OnEndDrag can restore exactly this parent.
                MyOldParent = transform.parent;
                base.OnBeginDrag(eventData);

                // Captured after the base begin-drag, and used as the return target on a failed
                // drop.
                _oldPosition = transform.localPosition;
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (_isChild)
            {
                PuzzleAnswerPatch _parent = transform.parent.GetComponent<PuzzleAnswerPatch>();
                _parent.OnDrag(eventData);
            }
            else if (_isParent)
            {
                Vector3 beforeDrag = transform.localPosition;

                MyDebug("Keping puzzle id " + _id + " : on drag.");

                if (!_isMovable)
                {
                    MyDebug("Keping puzzle id " + _id + " OnDrag: cannot be dragged. " +
                        "touchLockID = " + _touchLockId + " isMovable = " + _isMovable);
                    return;
                }
                

                base.OnDrag(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (_isChild)
            {
                PuzzleAnswerPatch _parent = transform.parent.GetComponent<PuzzleAnswerPatch>();
                _parent.OnEndDrag(eventData);
            }
            else if (_isParent)
            {
                MyDebug("Keping puzzle id " + _id + " : end drag.");

                if (!_isMovable)
                {
                    MyDebug("Keping puzzle id " + _id + " EndDrag: cannot be dragged. " + 
                        "touchLockID = " + _touchLockId + " isMovable = " + _isMovable);
                    return;
                }

                base.OnEndDrag(eventData);
                // Restores the parent saved in OnBeginDrag, keeping local coordinates, before the
                // drop target is inspected.
                transform.SetParent(MyOldParent, false);
                GameObject pointerEnter = eventData.pointerEnter;

                if (pointerEnter != null)
                {
                    print("under cursor: " + pointerEnter.gameObject.name);
                    // Targets are recognised only by name; the manager names each grid cell
                    // "CorrectPatch" followed by its row and column.
                    if (pointerEnter.name.Contains("CorrectPatch"))
                    {
                        PuzzleAnswerPatch underCursorPatch = pointerEnter.GetComponent<PuzzleAnswerPatch>();
                        if (underCursorPatch != null)
                        {
                            // The result includes this parent's own component as well as every
                            // child cell, so a drop fits if the target id matches any cell in the
                            // group. For example, with group ids 3 and 4, dropping on the target
                            // with id 4 fits.
                            PuzzleAnswerPatch[] allPuzzlePatchs = GetComponentsInChildren<PuzzleAnswerPatch>();
                            bool canFit = false;
                            int i = 0;
                            while (!canFit && i < allPuzzlePatchs.Length)
                            {
                                if (allPuzzlePatchs[i]._id == underCursorPatch.Id)
                                {
                                    canFit = true;
                                }
                                else
                                {
                                    i++;
                                }
                            }
                            if (canFit)
                            {
                                // Showing the target also shows the rest of its group in the
                                // target grid, because EnableGraphicComponent spreads from a
                                // parent or a child to the whole group.
                                underCursorPatch.EnableGraphicComponent();

                                DisableGraphicComponent();
                                SetInteractable(false);
                                print("AYEY");
                                transform.localPosition = _oldPosition;
                                
                                // The cell count of the whole group is passed, so the manager's
                                // remaining-cell counter drops by the group size. Destroy takes
                                // effect at the end of the frame, after the lock reset below.
                                PuzzleGameManager.Instance.CorrectPuzzlePiecePlaced(allPuzzlePatchs.Length);
                                Destroy(gameObject);
                            }
                            else
                            {
                                print("ngawoer ih!");
                                // The id does not match any cell in the group, so the piece slides
                                // back over 0.2 seconds.
                                StartCoroutine(AnimatedMove(_oldPosition, 0.2f));
                            }
                        }
                        else
                        {
                            StartCoroutine(AnimatedMove(_oldPosition, 0.2f));
                        }
                    }
                    else
                    {
                        StartCoroutine(AnimatedMove(_oldPosition, 0.2f));
                    }
                }
                else
                {
                    StartCoroutine(AnimatedMove(_oldPosition, 0.2f));
                }

                // Reached on every path where the piece was movable, including a successful
                // placement, so the lock is always released.
                _touchLockId = -1;
            }
        }

        /// <summary>
        /// Sets both the drag flag and the CanvasGroup, which RequireComponent guarantees is
        /// present.
        /// </summary>
        public void SetInteractable(bool value)
        {
            MyDebug("Keping Puzzle id = " + _id + " set interactable to " + value);
            _isMovable = value;
            GetComponent<CanvasGroup>().interactable = value;
        }

        /// <summary>
        /// A child cell delegates to its parent, so the fills of every cell in the group are shown,
        /// not just its own.
        /// </summary>
        public void EnableGraphicComponent()
        {
            MyDebug("Keping Puzzle id = " + _id + " muncul!!");
            _fill.gameObject.SetActive(true);
            if (_isParent)
            {
                EnableChildrenGraphicComponent();
            }
            else if (_isChild)
            {
                transform.parent.GetComponent<PuzzleAnswerPatch>().EnableChildrenGraphicComponent();
            }
        }

        /// <summary>
        /// Mirror of EnableGraphicComponent: it hides this fill and then every fill in the group.
        /// </summary>
        public void DisableGraphicComponent()
        {
            MyDebug("Keping Puzzle id = " + _id + " hilang!!");
            _fill.gameObject.SetActive(false);
            if (_isParent)
            {
                DisableChildrenGraphicComponent();
            }
            else if (_isChild)
            {
                transform.parent.GetComponent<PuzzleAnswerPatch>().DisableChildrenGraphicComponent();
            }
        }

        /// <summary>
        /// Each frame adds deltaTime/duration to the factor and lerps from the current position,
        /// not the start, so the motion eases out. Vector3.Lerp clamps the factor at 1, so the loop
        /// runs for about 1.5 times the duration and then snaps to the target. For example, with
        /// 0.2 seconds at 60 fps, the factor rises by about 0.083 per frame, giving roughly 19
        /// frames.
        /// </summary>
        public IEnumerator AnimatedMove(Vector3 toPosition, float duration)
        {
            float _dura = 0f;
            while (_dura <= 1.5f)
            {
                _dura += Time.deltaTime / duration;
                Vector3 _temp = Vector3.Lerp(transform.localPosition, toPosition, _dura);
                transform.localPosition = _temp;
                yield return null;
            }
            transform.localPosition = toPosition;
        }

        IEnumerator AnimatedBackToOldPosition()
        {
            float percent = 1f;

            while (percent > 0f)
            {
                Vector3 _temp = transform.position;
                transform.position = Vector3.Lerp(_temp, _oldPosition, percent);
                yield return new WaitForSeconds(0.1f);
                percent -= Time.deltaTime;
            }
        }

        /// <summary>
        /// GetComponentsInChildren also returns this object's own component, so the parent's fill
        /// is included along with the children's.
        /// </summary>
        private void EnableChildrenGraphicComponent()
        {
            PuzzleAnswerPatch[] _childAnswerPatches = GetComponentsInChildren<PuzzleAnswerPatch>();
            foreach(PuzzleAnswerPatch answerPatch in _childAnswerPatches)
            {
                answerPatch._fill.gameObject.SetActive(true);
            }
        }

        private void DisableChildrenGraphicComponent()
        {
            PuzzleAnswerPatch[] _childAnswerPatches = GetComponentsInChildren<PuzzleAnswerPatch>();
            foreach (PuzzleAnswerPatch answerPatch in _childAnswerPatches)
            {
                answerPatch._fill.gameObject.SetActive(false);
            }
        }

        private void MyDebug(string debugInfo)
        {
        }
    }
}
