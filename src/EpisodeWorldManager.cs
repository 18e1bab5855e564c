/*
 * Builds a season's map of episode buttons from the loaded arcs and the playing child's progress,
 * and moves the map view around them. LoadWorld clears the old buttons, then makes one per episode
 * in arc order, fixing each button's lock state and star count at that moment. Selecting a button
 * either starts the episode through MainMenuManager or shows a notice. Buttons are kept by
 * EpisodeId, so the pion, focus and unlock calls must come after LoadWorld for the same season.
 */
using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.Data;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// The world of a season: one item for each episode of its arcs, drawn from the child's
    /// progress, and the pion standing on the episode played last.
    /// An open episode starts when chosen; a locked one says why.
    /// </summary>
    public class EpisodeWorldManager : MonoBehaviour
    {
        [SerializeField] private RectTransform _worldHolder;
        [SerializeField] private UIEpisodeItem _UIEpisodeItemPrefab;
        [SerializeField] private RectTransform _pion;
        [SerializeField] private Animator _anim;
        /// <summary>
        /// The scale ZoomIn applies to the holder; Open puts it back to 1.
        /// </summary>
        [SerializeField] private float _zoomScale = 1.5f;

        public PopupAnimator _UIEpisodeWorld;

        /// <summary>
        /// The season built last; MoveSeason steps from it and UnloadAssetBundleSeason releases its
        /// bundle.
        /// </summary>
        private SeasonData _season;
        /// <summary>
        /// Buttons of the current world by EpisodeId, filled by LoadWorld and emptied by
        /// UnLoadWorld.
        /// </summary>
        private readonly Dictionary<string, UIEpisodeItem> _UIEpisodes = new Dictionary<string, UIEpisodeItem>();

        public void LoadWorld(SeasonData season)
        {
            // Clearing first keeps a reload from stacking a second set of buttons.
            UnLoadWorld();
            _season = season;
            // Also records the season in the game's temporary progress.
            Singleton<GameData>.Instance.TempProgress.SeasonData = season;

            foreach (string arcId in season.Arcs)
            {
                ArcData arc = Singleton<ContentDataManager>.Instance.Arcs.Find(a => a.MongoId == arcId);
                // Arc ids the season lists but the content lacks are skipped.
                if (arc == null)
                    continue;

                PlayerProgress.ArcProgress arcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(arc.MongoId);
                foreach (EpisodeData episode in arc.Episodes)
                {
                    PlayerProgress.EpisodeProgress progress = arcProgress == null ? null : arcProgress.GetEpisodeProgress(episode.EpisodeId);
                    // Missing progress counts as locked. An episode is open only when its arc
                    // progress exists and is unlocked, and its own progress exists and is
                    // unlocked.
                    bool isUnlocked = arcProgress != null && !arcProgress.IsLock && progress != null && !progress.IsLock;

                    UIEpisodeItem item = Instantiate(_UIEpisodeItemPrefab);
                    item.transform.SetParent(_worldHolder, false);
                    item.name = episode.Id;
                    // The click delegate captures this episode and isUnlocked, so the lock state
                    // is fixed when the world is built; a later unlock needs LoadWorld again.
                    EpisodeData chosen = episode;
                    item.Init(episode.EpisodeNumber, delegate { SelectEpisode(chosen, isUnlocked); });
                    // Locked buttons stay interactable so a tap can say why; stars show only when
                    // the episode is unlocked.
                    SetEpisodeButtonView(item, isUnlocked, true, isUnlocked, false);
                    // An episode with no progress shows zero stars.
                    SetEpisodeStarView(item, isUnlocked, progress == null ? 0 : progress.TotalCollectedAchievement);
                    _UIEpisodes[episode.EpisodeId] = item;
                }
            }
        }

        private void SelectEpisode(EpisodeData episode, bool isUnlocked)
        {
            if (isUnlocked)
                Singleton<MainMenuManager>.Instance.LoadEpisode(episode);
            else
                Singleton<MainMenuManager>.Instance.ShowPopupInfo("Episode ini belum terbuka.");
        }

        public void UnLoadWorld()
        {
            foreach (UIEpisodeItem item in _UIEpisodes.Values)
                Destroy(item.gameObject);
            _UIEpisodes.Clear();
        }

        public void UnloadAssetBundleSeason()
        {
            if (_season != null)
                Singleton<AssetBundleSystem.AssetBundleManager>.Instance.UnloadSeason(_season);
        }

        /// <summary>
        /// The next season's world, after the last one the first.
        /// </summary>
        public void MoveSeason()
        {
            List<SeasonData> seasons = Singleton<ContentDataManager>.Instance.Seasons;
            // With three seasons and the current one at index 2, (2 + 1) % 3 picks index 0. A
            // season not in the list has index -1 and also gives 0.
            LoadWorld(seasons[(seasons.IndexOf(_season) + 1) % seasons.Count]);
        }

        public void Open()
        {
            // Open resets any zoom; calling OpenUI alone keeps it.
            _worldHolder.localScale = Vector3.one;
            OpenUI();
        }

        public void OpenUI()
        {
            _UIEpisodeWorld.Open();
        }

        public void Close()
        {
            _UIEpisodeWorld.Close();
        }

        /// <summary>
        /// The transition into the dream world the episodes are told in.
        /// </summary>
        public void DuniaMimpi()
        {
            _anim.SetTrigger("Dunia Mimpi");
        }

        public void ZoomIn()
        {
            _worldHolder.localScale = Vector3.one * _zoomScale;
        }

        public UIEpisodeItem GetUIEpisode(EpisodeData episode)
        {
            UIEpisodeItem item;
            // Null when the episode has no button in the world built last.
            return _UIEpisodes.TryGetValue(episode.EpisodeId, out item) ? item : null;
        }

        public void SetPionPosition(UIEpisodeItem item)
        {
            _pion.position = item.transform.position;
        }

        /// <summary>
        /// Scrolls the world so the pion stands in the middle.
        /// </summary>
        public void FocusOnPion()
        {
            // Moves the holder by the opposite of the pion's offset: a pion at (200, -50) puts the
            // holder at (-200, 50).
            _worldHolder.anchoredPosition = -_pion.anchoredPosition;
        }

        public void SetEpisodeButtonView(UIEpisodeItem item, bool isUnlocked, bool isInteractable, bool showStar, bool isNew)
        {
            item.SetView(isUnlocked, isInteractable, showStar, isNew);
        }

        public void SetEpisodeStarView(UIEpisodeItem item, bool show, int totalCollectedAchievement)
        {
            item.SetStar(show, totalCollectedAchievement);
        }

        /// <summary>
        /// The episode just opened shows unlocked and marked new.
        /// </summary>
        public IEnumerator ShowGetNewEpisodeAnimation(UIEpisodeItem item)
        {
            item.ShowUnlockAnimation();
            // The unlock animation gets half a second before the button switches to its new look.
            yield return new WaitForSeconds(0.5f);
            SetEpisodeButtonView(item, true, true, true, true);
        }

        /// <summary>
        /// After a moment the pion walks to the episode just opened.
        /// </summary>
        public IEnumerator DelayedAutoOpenEpisodeSelect(EpisodeData episode)
        {
            yield return new WaitForSeconds(1f);
            UIEpisodeItem item = GetUIEpisode(episode);
            // Does nothing when the episode is not in the current world.
            if (item != null)
            {
                SetPionPosition(item);
                FocusOnPion();
            }
        }
    }
}
