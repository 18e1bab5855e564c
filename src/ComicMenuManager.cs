using com.kleberswf.lib.core;
using GARRETRA.AssetBundleSystem;
using GARRETRA.Data;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// The comic menu: one item for each comic of the loaded episodes, open once its episode has
    /// unlocked it. Choosing an open one hands it to OnComicLoaded, after its download when it is
    /// online.
    /// </summary>
    public class ComicMenuManager : PopupMenuManager<ComicMenuManager>
    {
        [SerializeField] private UIMiniGameItem _UIComicItemPrefab;

        public UnityAction<ComicData> OnComicLoaded;

        public UIPopup UIComic { get { return Menu; } }

        public void OpenUIComic()
        {
            OpenMenu();
        }

        protected override void OnMenuMade()
        {
            foreach (ArcData arc in Singleton<ContentDataManager>.Instance.Arcs)
            {
                foreach (EpisodeData episode in arc.Episodes)
                {
                    if (episode.Comic == null)
                        continue;

                    ComicData comic = episode.Comic;
                    bool isLock = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(arc.MongoId).GetEpisodeProgress(episode.EpisodeId).Comic.IsLock;
                    UIMiniGameItem item = Instantiate(_UIComicItemPrefab);
                    item.transform.SetParent(((UIMiniGameMenu)Menu).ItemHolder, false);
                    item.Init(episode.Title, isLock, delegate { if (!isLock) ReadComic(comic); });
                }
            }
        }

        /// <summary>
        /// Downloads the comic's bundle first when it is online, as an episode's comic does.
        /// </summary>
        private void ReadComic(ComicData comic)
        {
            if (comic.Online)
            {
                Singleton<AssetBundleManager>.Instance.LoadComic(comic, true, false);
                Singleton<AssetBundleManager>.Instance.StartDownload(delegate { OnComicLoaded(comic); });
            }
            else
            {
                OnComicLoaded(comic);
            }
        }
    }
}
