/*
 * Builds the mini-game menu once its menu is made, by walking every arc, episode and mini-game in
 * the content data and creating one item for each distinct MongoId under the menu's item holder.
 * Each item gets its lock state from the mini-game's premium flag and the parent's VIP status, and
 * its stars from the playing child's grinding progress. The dictionary keyed by MongoId stops
 * duplicates and lets callers find items, and the first item made is kept as FirstMiniGame.
 * Tapping an unlocked item fills GameData for a replay and loads that game's scene.
 */
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.AssetBundleSystem;
using GARRETRA.Data;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// The mini-game menu: one item for each mini-game of the loaded episodes, with the stars
    /// its replays gathered. Choosing one starts it as a replay (not inside an episode).
    /// </summary>
    public class MiniGameMenuManager : PopupMenuManager<MiniGameMenuManager>
    {
        [SerializeField] private UIMiniGameItem _UIMiniGameItemPrefab;
        [SerializeField] private Sprite[] _starSprites;

        private readonly Dictionary<string, UIMiniGameItem> _UIMiniGameDict = new Dictionary<string, UIMiniGameItem>();
        private UIMiniGameItem _firstMiniGame;

        public UIMiniGameMenu UIMiniGameMenu { get { return (UIMiniGameMenu)Menu; } }
        public Dictionary<string, UIMiniGameItem> UIMiniGameDict { get { return _UIMiniGameDict; } }
        public UIMiniGameItem FirstMiniGame { get { return _firstMiniGame; } }

        public void OpenUIMiniGame()
        {
            OpenMenu();
        }

        protected override void OnMenuMade()
        {
            foreach (ArcData arc in Singleton<ContentDataManager>.Instance.Arcs)
            {
                foreach (EpisodeData episode in arc.Episodes)
                {
                    foreach (MiniGameData miniGame in episode.MiniGames)
                    {
                        // A mini-game listed in several episodes gets a single item, made from the
                        // first episode walked; a repeat call keeps the items already made.
                        if (_UIMiniGameDict.ContainsKey(miniGame.MongoId))
                            continue;

                        PlayerProgress.MiniGameGrindingProgress progress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetMiniGameGrindingProgress(miniGame.MongoId);
                        // Only premium games are locked, and only for a parent who is not VIP; a
                        // locked item's delegate then does nothing.
                        bool isLock = miniGame.IsPremium && !Singleton<PlayerDataManager>.Instance.Parent.IsVip;
                        UIMiniGameItem item = Instantiate(_UIMiniGameItemPrefab);
                        item.transform.SetParent(UIMiniGameMenu.ItemHolder, false);
                        // The delegate captures this iteration's miniGame and isLock, so each item
                        // plays its own game.
                        item.Init(miniGame.Title, isLock, delegate { if (!isLock) PlayMiniGame(miniGame); });
                        item.SetStar(progress.GrindingStar, false);
                        // StarState indexes _starSprites, so the array needs one sprite for each
                        // state the progress can report.
                        item.SetStarSprite(_starSprites[progress.StarState]);
                        _UIMiniGameDict.Add(miniGame.MongoId, item);
                        if (_firstMiniGame == null)
                            _firstMiniGame = item;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the game's scene; the episode being played is forgotten, so the game knows it is a
        /// replay.
        /// </summary>
        private void PlayMiniGame(MiniGameData miniGame)
        {
            Singleton<GameData>.Instance.CurrentMiniGame = miniGame;
            Singleton<GameData>.Instance.LevelConfiguration = Singleton<ContentDataManager>.Instance.GetMiniGameLevelConfiguration(miniGame);
            Singleton<GameData>.Instance.TempProgress.EpisodeData = null;
            // The menu's own scene name is stored before the mini-game scene replaces it.
            Singleton<GameData>.Instance.NextSceneLoaded = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            Singleton<MainMenuManager>.Instance.ChangeScreen(MainMenuManager.Menu.MiniGame, MainMenuManager.Menu.None);
            Singleton<UIGeneral>.Instance.Loading.LoadScene(miniGame.SceneName);
        }
    }
}
