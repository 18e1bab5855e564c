/*
 * Every frame, including in the editor because of ExecuteInEditMode, copies the serialized layout
 * settings onto the dialog's RectTransforms. The panel moves to one of nine fixed anchored
 * positions. The dialog panel and both text transforms get the sign of their x scale set for
 * flipping. The _curug element is placed at one of four corners with a matching scale sign. The
 * public properties only store values and the next Update applies them, so callers need no
 * particular call order. The gizmo object is hidden whenever the game is playing.
 */
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC {
    [ExecuteInEditMode]
    public class UIGridDialog : Singleton<UIGridDialog> {
        /// <summary>
        /// Nine slots in a 3×3 layout, mapped to positions in UpdateGridPosition; MidCenter has no
        /// case of its own and lands at (0, 0) through the default branch.
        /// </summary>
        public enum Grid {
            TopLeft, TopCenter, TopRight,
            MidLeft, MidCenter, MidRight,
            BottomLeft, BottomCenter, BottomRight
        }
        /// <summary>
        /// Four corners for _curug; BottomRight is reached through the default branch of
        /// UpdateCurug.
        /// </summary>
        public enum CurugPos { TopLeft, TopRight, BottomLeft, BottomRight }

        /// <summary>
        /// Any of these may be unassigned; each Update step returns early when a reference it
        /// checks is null instead of failing.
        /// </summary>
        [SerializeField] private RectTransform _panel, _dialogPanel, _dialogText, _nameText, _curug;
        [SerializeField] private Grid _gridPos;
        [SerializeField] private bool _flip;
        [Header("Curug"), SerializeField] private CurugPos _curugPos;
        [SerializeField] private bool _flipCurug;

        [SerializeField, Header("Gizmos")] private GameObject _gridGizmos;
        /// <summary>
        /// Setters only store the value; nothing moves until the next Update reads it.
        /// </summary>
        public Grid GridPos { get { return _gridPos; } set { _gridPos = value; } }
        public CurugPos CurugPosition { get { return _curugPos; } set { _curugPos = value; } }
        public bool Flip { get { return _flip; } set { _flip = value; } }
        public bool FlipCurug { get { return _flipCurug; } set { _flipCurug = value; } }
        /// <summary>
        /// activeInHierarchy is also false when a parent object is inactive, so IsOpen reports
        /// whether the panel is really shown, not just its own active flag.
        /// </summary>
        public bool IsOpen { get { return _panel.gameObject.activeInHierarchy; } }
        void Start () {

        }
        /// <summary>
        /// Order is position, then flip, then corner; none of the steps reads another's output. In
        /// edit mode the gizmos are left as they are, so the grid stays visible while laying out.
        /// </summary>
        void Update () {
            UpdateGridPosition();
            UpdateFlip();
            UpdateCurug();
            if (Application.isPlaying)
                _gridGizmos.SetActive(false);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            _panel = null;
            _dialogPanel = _dialogText = _nameText = null;
            _curug = null;
            _gridGizmos = null;
        }

        /// <summary>
        /// The columns use x = -176, 0 and 176, and the rows use y = 105, 0 and -155. For example,
        /// BottomRight gives (176, -155). The texts are only checked here, not moved.
        /// </summary>
        private void UpdateGridPosition() {
            if (_panel == null || _dialogText == null || _nameText == null) return;
            switch (_gridPos) {
                case Grid.TopLeft:
                _panel.anchoredPosition = new Vector2(-176f, 105f);
                break;
                case Grid.TopCenter:
                _panel.anchoredPosition = new Vector2(0f, 105f);
                break;
                case Grid.TopRight:
                _panel.anchoredPosition = new Vector2(176f, 105f);
                break;
                case Grid.MidLeft:
                _panel.anchoredPosition = new Vector2(-176f, 0f);
                break;
                case Grid.MidRight:
                _panel.anchoredPosition = new Vector2(176f, 0f);
                break;
                case Grid.BottomLeft:
                _panel.anchoredPosition = new Vector2(-176f, -155f);
                break;
                case Grid.BottomCenter:
                _panel.anchoredPosition = new Vector2(0f, -155f);
                break;
                case Grid.BottomRight:
                _panel.anchoredPosition = new Vector2(176f, -155f);
                break;
                // Reached for MidCenter, which centres the panel at (0, 0).
                default:
                _panel.anchoredPosition = new Vector2(0f, 0f);
                break;
            }
            return;
        }

        /// <summary>
        /// The code sets the sign of the x scale with Mathf.Abs rather than negating it, so
        /// repeating this every frame gives the same result and keeps the magnitude. An x of 2
        /// becomes -2 each frame when flipped and never alternates back.
        /// </summary>
        private void UpdateFlip() {
            if (_dialogPanel == null || _dialogText == null || _nameText == null) return;
            if (_flip) {
                _dialogPanel.localScale = new Vector3(-1f * Mathf.Abs(_dialogPanel.localScale.x), _dialogPanel.localScale.y, _dialogPanel.localScale.z);
                _dialogText.localScale = new Vector3(-1f * Mathf.Abs(_dialogText.localScale.x), _dialogText.localScale.y, _dialogText.localScale.z);
                _nameText.localScale = new Vector3(-1f * Mathf.Abs(_nameText.localScale.x), _nameText.localScale.y, _nameText.localScale.z);
            } else {
                _dialogPanel.localScale = new Vector3(Mathf.Abs(_dialogPanel.localScale.x), _dialogPanel.localScale.y, _dialogPanel.localScale.z);
                _dialogText.localScale = new Vector3(Mathf.Abs(_dialogText.localScale.x), _dialogText.localScale.y, _dialogText.localScale.z);
                _nameText.localScale = new Vector3(Mathf.Abs(_nameText.localScale.x), _nameText.localScale.y, _nameText.localScale.z);
            }
        }

        /// <summary>
        /// Top corners sit at y = 59 with a negative y scale, which mirrors the element vertically.
        /// Bottom corners sit at y = -57 with a positive y scale. Left corners use x = -91 and
        /// right corners x = 91. The y magnitude is taken from |x|.
        /// </summary>
        private void UpdateCurug() {
            if (_curug == null) return;
            switch (_curugPos) {
                case CurugPos.TopLeft:
                _curug.anchoredPosition = new Vector2(-91f, 59f);
                _curug.localScale = new Vector3(Mathf.Abs(_curug.localScale.x), -1f * Mathf.Abs(_curug.localScale.x), _curug.localScale.z);
                break;
                case CurugPos.TopRight:
                _curug.anchoredPosition = new Vector2(91f, 59f);
                _curug.localScale = new Vector3(Mathf.Abs(_curug.localScale.x), -1f * Mathf.Abs(_curug.localScale.x), _curug.localScale.z);
                break;

                case CurugPos.BottomLeft:
                _curug.anchoredPosition = new Vector2(-91f, -57f);
                _curug.localScale = new Vector3(Mathf.Abs(_curug.localScale.x), Mathf.Abs(_curug.localScale.x), _curug.localScale.z);
                break;
                default:
                _curug.anchoredPosition = new Vector2(91f, -57f);
                _curug.localScale = new Vector3(Mathf.Abs(_curug.localScale.x), Mathf.Abs(_curug.localScale.x), _curug.localScale.z);
                break;
            }
            // The horizontal sign is applied after the corner step, so the two combine. TopLeft
            // with _flipCurug set ends with scale (-|x|, -|x|, z).
            if (_flipCurug) {
                _curug.localScale = new Vector3(-1f * Mathf.Abs(_curug.localScale.x), _curug.localScale.y, _curug.localScale.z);
            } else {
                _curug.localScale = new Vector3(Mathf.Abs(_curug.localScale.x), _curug.localScale.y, _curug.localScale.z);
            }
        }
    }
}
