/*
 * Drives one expandable arc row in an achievement list. InitView sets the numbered title and shows
 * only as many episode children as the arc has episodes. It also picks the theme and side-trophy
 * icons from the arc's subscription state. Expand tweens the description panel open, then
 * re-enables its ContentSizeFitter and, when a trophy was earned, plays a one-shot character
 * animation that returns to a looping idle. Every frame, in the editor too, the LayoutElement's
 * preferred height copies whichever of the description or title rect is showing, so the parent
 * layout follows the expansion. Awake caches the episode children, so it must run before InitView.
 */
using System;
using DG.Tweening;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// ExecuteInEditMode makes Update, and so the height sync, run in the editor as well, so the
    /// layout preview matches the current expanded or folded state.
    /// </summary>
    [ExecuteInEditMode]
    public class UIAchievementItem : MonoBehaviour
    {
        [SerializeField]
        private LayoutElement
            _layoutElement;

        [SerializeField]
        private RectTransform
            _descriptionRect;

        [SerializeField]
        private RectTransform
            _titleRect;

        [SerializeField]
        private Text
            _title;

        [SerializeField]
        private Text
            _arcNumber;

        [SerializeField]
        private RectTransform
            _uiAchievementEpisodeHolder;

        [SerializeField]
        private Button
            _expandButton;

        [SerializeField]
        private GameObject
            _sideTrophy;

        [SerializeField]
        private Image
            _themeIcon;

        [SerializeField]
        private Image
            _sideTrophyIcon;

        [SerializeField]
        private Color[]
            _episodeColors;

        /// <summary>
        /// Theme icon shown instead of any trophy when the arc is not subscribed.
        /// </summary>
        [SerializeField]
        private Sprite
            _lockIcon;

        [SerializeField]
        private Text
            _trophyTitle;

        /// <summary>
        /// InitTrophyView indexes this from 0 (no tier) to 3 (top tier), so it needs at least four
        /// entries.
        /// </summary>
        [SerializeField]
        private Sprite[]
            _trophyIcons;

        /// <summary>
        /// Indexed 0 to 2 for the three earned tiers, one below the matching _trophyIcons index.
        /// </summary>
        [SerializeField]
        private Sprite[]
            _sideTrophyIcons;

        [Header("Malik")]
        [SerializeField]
        private Spine.Unity.SkeletonGraphic
            _malik;

        /// <summary>
        /// Length passed to ToDigitalNumber when formatting the arc number label.
        /// </summary>
        private const int digitNumberLength = 3;
        /// <summary>
        /// Set true by InitTrophyView when a tier is reached; OnExpanded reads it to decide whether
        /// to play the jump animation.
        /// </summary>
        private bool _isGetTrophy = false;

        /// <summary>
        /// One entry per child of the episode holder, in child order.
        /// </summary>
        private UIAchievementEpisode[] _uiEpisodes;

        public RectTransform DescriptionRect { get { return _descriptionRect; } }
        private void Awake()
        {
            // The array is sized from the holder's child count at Awake, so children added later
            // are not tracked.
            _uiEpisodes = new UIAchievementEpisode[_uiAchievementEpisodeHolder.childCount];
            for (int i = 0; i < _uiEpisodes.Length; i++)
            {
                _uiEpisodes[i] = _uiAchievementEpisodeHolder.GetChild(i).GetComponent<UIAchievementEpisode>();
            }
        }
        private void Update()
        {
            UpdateHeight();
        }

        private void OnDestroy()
        {
            _layoutElement = null;
            _descriptionRect = null;
            _titleRect = null;
            _title = null;
            _arcNumber = null;
            _uiAchievementEpisodeHolder = null;
            _expandButton = null;
            _sideTrophy = null;
            _themeIcon = null;
            _sideTrophyIcon = null;
            _episodeColors = null;
            _lockIcon = null;
            _trophyTitle = null;
            _trophyIcons = null;
            _sideTrophyIcons = null;
            _malik = null;
            _uiEpisodes = null;
        }

        private void UpdateHeight()
        {
            // Skips the sync while a needed reference is unassigned, for example in edit mode
            // before the Inspector is filled in.
            if (_layoutElement == null || _descriptionRect == null || _titleRect == null) return;
            // activeInHierarchy is used, so a description hidden by Fold, or under an inactive
            // parent, falls back to the title height.
            float f = _descriptionRect.gameObject.activeInHierarchy ? _descriptionRect.rect.height : _titleRect.rect.height;
            if (_layoutElement.preferredHeight == f) return;
            _layoutElement.preferredHeight = f;
        }

        /// <summary>
        /// Full setup for a list row. index is zero-based and shown one-based, so index 0 is
        /// displayed as number 1. The same zero-based index is what Expand receives when the button
        /// is clicked.
        /// </summary>
        public void InitView(int index, Data.ArcData data, UnityAction<Data.EpisodeData> LoadEpisode, UnityAction<int> Expand)
        {
            InitTitle(index + 1, data.Title);
            InitEpisodeView(data, LoadEpisode);
            InitTrophyView(data);
            SetExpandButtonAction(index, Expand);
        }

        /// <summary>
        /// Lighter refresh that updates episode visibility and trophy state but leaves the title
        /// and the expand callback as the full overload set them.
        /// </summary>
        public void InitView(Data.ArcData data)
        {
            InitEpisodeView(data);
            InitTrophyView(data);
        }

        private void InitTitle(int number, string title)
        {
            // The label is a fixed prefix, a space, then the formatted number.
            _arcNumber.text = string.Format("{0} {1}", "TEMA", number.ToString().ToDigitalNumber(digitNumberLength));
            _title.text = title;
        }
        private void SetExpandButtonAction(int index, UnityAction<int> Expand)
        {
            // Clearing first keeps repeated InitView calls from stacking several callbacks on the
            // same button.
            _expandButton.onClick.RemoveAllListeners();
            // The delegate captures this row's index, so the caller learns which row asked to
            // expand.
            _expandButton.onClick.AddListener(delegate { Expand(index); });
        }
        /// <summary>
        /// Unsubscribed arcs get the lock icon and a disabled expand button. Subscribed arcs get a
        /// tier by comparing earned stars with all, 80 percent and 40 percent of the possible
        /// stars, checked from the top down. Tier n uses _trophyIcons[n] and, above tier 0,
        /// _sideTrophyIcons[n - 1] with the side trophy shown.
        /// </summary>
        private void InitTrophyView(Data.ArcData data)
        {
            if (data.IsSubscribed)
            {
                int totalEarnedStars = 0;
                int totalPossibleStars = 0;
                if (totalEarnedStars >= totalPossibleStars)
                {
                    _themeIcon.sprite = _trophyIcons[3];
                    _sideTrophyIcon.sprite = _sideTrophyIcons[2];
                    _sideTrophy.SetActive(true);
                    _trophyTitle.text = "EMAS";
                    _isGetTrophy = true;
                }
                else if (totalEarnedStars >= totalPossibleStars * 0.8f)
                {
                    _themeIcon.sprite = _trophyIcons[2];
                    _sideTrophyIcon.sprite = _sideTrophyIcons[1];
                    _sideTrophy.SetActive(true);
                    _trophyTitle.text = "PERAK";
                    _isGetTrophy = true;
                }
                else if (totalEarnedStars >= totalPossibleStars * 0.4f)
                {
                    _themeIcon.sprite = _trophyIcons[1];
                    _sideTrophyIcon.sprite = _sideTrophyIcons[0];
                    _sideTrophy.SetActive(true);
                    _trophyTitle.text = "PERUNGGU";
                    _isGetTrophy = true;
                }
                else
                {
                    _themeIcon.sprite = _trophyIcons[0];
                    // No tier reached: only the base icon is set and the side trophy is hidden.
                    _sideTrophy.SetActive(false);
                }
                // Only subscribed arcs can be expanded.
                _expandButton.interactable = true;
            }
            else
            {
                _themeIcon.sprite = _lockIcon;
                _expandButton.interactable = false;
            }
        }

        /// <summary>
        /// Activates the first Episodes.Count episode children and hides the rest. For example,
        /// with five children and three episodes, children 0 to 2 are active and 3 and 4 are
        /// hidden. Episodes beyond the child count get no row.
        /// </summary>
        private void InitEpisodeView(Data.ArcData data, UnityAction<Data.EpisodeData> LoadEpisode)
        {
            for (int i = 0; i < _uiEpisodes.Length; i++)
            {
                if (i < data.Episodes.Count)
                {
                    _uiEpisodes[i].gameObject.SetActive(true);
                }
                else
                {
                    _uiEpisodes[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Same visibility rule as the overload above; the refresh InitView uses this one.
        /// </summary>
        private void InitEpisodeView(Data.ArcData data)
        {
            for (int i = 0; i < _uiEpisodes.Length; i++)
            {
                if (i < data.Episodes.Count)
                {
                    _uiEpisodes[i].gameObject.SetActive(true);
                }
                else
                {
                    _uiEpisodes[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// This setter and GetDescriptionSize below form the getter/setter pair handed to DOTween,
        /// so the tween reads and writes the description's sizeDelta.
        /// </summary>
        private void SetDescriptionSize(Vector2 size)
        {
            _descriptionRect.sizeDelta = size;
        }
        private Vector2 GetDescriptionSize()
        {
            return _descriptionRect.sizeDelta;
        }
        /// <summary>
        /// Runs when the expand tween completes. Turning the ContentSizeFitter back on lets the
        /// description size itself to its content again after the tween held it at fixed sizes.
        /// </summary>
        private void OnExpanded()
        {
            var c = _descriptionRect.GetComponent<ContentSizeFitter>();
            c.enabled = true;
            if (_isGetTrophy)
            {
                _malik.AnimationState.SetAnimation(0, "jump happy", false);
                // The handler unsubscribes itself on the first completion, so the looping idle
                // that follows does not keep retriggering it.
                _malik.AnimationState.Complete += OnAnimationJumpCompleted;
            }
        }

        private void OnAnimationJumpCompleted(Spine.TrackEntry track)
        {
            _malik.AnimationState.Complete -= OnAnimationJumpCompleted;

            // Switches track 0 to a looping idle once the jump finishes.
            _malik.AnimationState.SetAnimation(0, "idle biasa", true);
        }

        /// <summary>
        /// The steps run in a fixed order. The panel is activated first so its current sizeDelta
        /// can be saved as the target. The fitter is then disabled so it won't override the size
        /// during the tween. Next the height is zeroed and tweened back to the saved size over 0.5
        /// seconds; a 400x300 panel starts at 400x0 and grows to 400x300. Meanwhile Update feeds
        /// the growing height to the LayoutElement.
        /// </summary>
        public void Expand()
        {
            _descriptionRect.gameObject.SetActive(true);
            Vector2 temp = _descriptionRect.sizeDelta;
            var c = _descriptionRect.GetComponent<ContentSizeFitter>();
            c.enabled = false;
            _descriptionRect.sizeDelta = new Vector2(temp.x, 0);
            DOTween.To(GetDescriptionSize, SetDescriptionSize, temp, 0.5f).OnComplete(OnExpanded).Play();
        }

        /// <summary>
        /// Only hides the panel; Update then switches the row height back to the title's height.
        /// </summary>
        public void Fold()
        {
            _descriptionRect.gameObject.SetActive(false);
        }
    }
}
