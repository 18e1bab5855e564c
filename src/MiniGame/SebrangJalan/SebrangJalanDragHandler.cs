/*
 * Handles touch or mouse dragging of a crossing character and applies the crossing rules through
 * trigger contacts. A drag grabs whatever collider on the Ground layer is under the pointer, keeps
 * the grab offset, and moves the object with the pointer until release. Touching walls, obstacles
 * or cars, or entering the road area while the light is green, ends the drag, moves the character
 * back and shows one of three popups for three seconds. Reaching the drop zone scores through
 * GameManager and removes the character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.SebrangJalan
{
    public class SebrangJalanDragHandler : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Set when a drag is cut short while the button is still held, so the user must release
        /// before a new drag can begin.
        /// </summary>
        private bool _stillTouch;
        private bool _destroy;
        private bool _isDraggingItem;
        private GameObject _draggedObject;
        private Vector2 _touchOffset;
        /// <summary>
        /// Position of the grabbed object at pickup; ResetPosition moves this character back there.
        /// </summary>
        private Vector2 _startPosition;

        [SerializeField] private GameObject _objClearEffect;
        [SerializeField] private AudioDetail _failSFX;

        [Header("PopUps")]
        public GameObject ZebraCrossText;
        public GameObject GreenLightText;
        public GameObject CarWarningText;

        public GameManager GameMgr;

        #endregion

        #region Properties

        private Vector2 _currentTouchPosition
        {
            get
            {
                Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                return position;
            }
        }
        private bool _hasInput { get { return Input.GetMouseButton(0); } }


        #endregion

        #region Unity Callback

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // A wall is off limits only while TrafficLightState is true.
            if (collision.tag == "Wall" && GameMgr.TrafficLightState == true)
            {
                DropItem();
                ResetPosition();
                StartCoroutine(ShowWarning(1));
            }

            if (collision.tag == "Obstacle")
            {
                DropItem();
                ResetPosition();
                StartCoroutine(ShowWarning(0));
            }

            if (collision.tag == "Interactable Object")
            {
                DropItem();
                // Touching a car sends the character to a fixed point instead of its start
                // position.
                transform.position = new Vector2(3.8f, -3.5f);
                StartCoroutine(ShowWarning(2));
            }

            if (collision.tag == "Drop Zone")
            {
                GameMgr.CharacterFinish();
                Instantiate(_objClearEffect, transform.position, transform.rotation);
                // The object is removed in this frame's LateUpdate.
                _destroy = true;
            }
        }

        /// <summary>
        /// Runs on every physics step, so standing in a Hold area while the light is green, or
        /// staying on an obstacle, keeps sending the character back.
        /// </summary>
        private void OnTriggerStay2D(Collider2D collision)
        {
            if (collision.tag == "Hold" && GameMgr.TrafficLightState == true)
            {
                DropItem();
                transform.position = new Vector2(3.8f, -3.5f);
                StartCoroutine(ShowWarning(1));
            }

            if (collision.tag == "Obstacle")
            {
                DropItem();
                ResetPosition();
                StartCoroutine(ShowWarning(0));
            }

        }

        /// <summary>
        /// Stops every sound effect, plays the fail sound and shows one popup for 3 seconds: 0 is
        /// the zebra-cross text, 1 is the green-light text, and any other value is the car warning.
        /// </summary>
        IEnumerator ShowWarning(int idxWarning)
        {
            AudioManager.Instance.StopAllSFX();
            AudioManager.Instance.PlaySFX(_failSFX, false);
            if (idxWarning == 0)
            {
                ZebraCrossText.SetActive(true);
                yield return new WaitForSeconds(3f);
                ZebraCrossText.SetActive(false);
            }
            else if (idxWarning == 1)
            {
                GreenLightText.SetActive(true);
                yield return new WaitForSeconds(3f);
                GreenLightText.SetActive(false);
            }
            else
            {
                CarWarningText.SetActive(true);
                yield return new WaitForSeconds(3f);
                CarWarningText.SetActive(false);
            }
        }

        private void LateUpdate()
        {
            if (_destroy == true)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// While the button is held and no forced drop has happened, HandleDrag runs every frame.
        /// On release any drag ends and the lock is cleared.
        /// </summary>
        private void Update()
        {
            if (_hasInput)
            {
                if (!_stillTouch)
                {
                    HandleDrag();
                }

            }
            else
            {
                if (_isDraggingItem)
                {
                    DropItem();
                }

                _stillTouch = false;
            }
        }

        #endregion

        #region Custom Function

        /// <summary>
        /// Either continues a drag or raycasts at the pointer against the Ground layer. A hit
        /// becomes the dragged object, and its offset from the pointer is kept so it does not jump
        /// to the cursor.
        /// </summary>
        private void HandleDrag()
        {
            Vector2 position = _currentTouchPosition;
            if (_isDraggingItem)
                _draggedObject.transform.position = position + _touchOffset;
            else
            {
                RaycastHit2D hit = Physics2D.Raycast(position, position, 0.5f, 1 << LayerMask.NameToLayer("Ground"));
                if (hit && hit.transform != null)
                {
                    _isDraggingItem = true;
                    _draggedObject = hit.transform.gameObject;
                    _startPosition = hit.transform.position;
                    _touchOffset = (Vector2)hit.transform.position - position;
                }
            }
        }

        /// <summary>
        /// Ends the drag; if the button is still down, the lock stops Update from starting a new
        /// drag right away.
        /// </summary>
        private void DropItem()
        {
            _isDraggingItem = false;

            if (_hasInput)
            {
                _stillTouch = true;
            }

        }

        public void ResetPosition()
        {
            transform.position = _startPosition;
        }

        #endregion
    }
}
