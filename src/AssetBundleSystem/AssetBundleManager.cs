using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.Data;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA.AssetBundleSystem
{
    /// <summary>
    /// Keeps track of the content that is loaded. What is asked for is queued and is downloaded
    /// from the asset bundle server, one bundle after the other, when the download runs; a
    /// mini-game's or comic's bundles are let go when it ends.
    /// </summary>
    public class AssetBundleManager : Singleton<AssetBundleManager>
    {
        private readonly List<string> _queue = new List<string>();
        private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
        private Coroutine _download;

        /// <summary>
        /// The bundle every season's world is drawn with.
        /// </summary>
        public string EpisodeWorldCommons { get { return "episodeworld/commons"; } }

        public bool IsDownloading { get { return _download != null; } }

        public void UnloadMiniGame(MiniGameData miniGame)
        {
            if (miniGame == null)
                return;

            _bundles.Remove(miniGame.AssetBundleNameForUI.Name);
            _bundles.Remove(miniGame.AssetBundleNamesForMiniGame.Name);
            _bundles.Remove(miniGame.AssetBundleNameForScenes.Name);
            _bundles.Remove(miniGame.AssetBundleNameForLevelConfiguration.Name);
        }

        /// <summary>
        /// Queues the mini-game's bundles: its game, its scenes, its UI (when asked) and its level
        /// configuration (when it has one).
        /// </summary>
        public void LoadMiniGame(MiniGameData miniGame, bool loadUI, bool showProgress)
        {
            _queue.Add(miniGame.AssetBundleNamesForMiniGame.Name);
            _queue.Add(miniGame.AssetBundleNameForScenes.Name);
            if (loadUI)
                _queue.Add(miniGame.AssetBundleNameForUI.Name);
            if (!string.IsNullOrEmpty(miniGame.ConfigurationIdentifier))
                _queue.Add(miniGame.AssetBundleNameForLevelConfiguration.Name);
        }

        /// <summary>
        /// A bundle that has been downloaded, or null.
        /// </summary>
        public AssetBundle GetAssetBundle(string bundleName)
        {
            AssetBundle bundle;
            return _bundles.TryGetValue(bundleName, out bundle) ? bundle : null;
        }

        /// <summary>
        /// Queues the comic's bundle, the one UnloadComic lets go.
        /// </summary>
        public void LoadComic(ComicData comic, bool loadUI, bool showProgress)
        {
            _queue.Add("comics/" + comic.Id.ToLower());
        }

        public void UnloadComic(ComicData comic)
        {
            _bundles.Remove("comics/" + comic.Id.ToLower());
        }

        public void LoadEpisode(EpisodeData episode, bool loadBg = false, bool loadBgm = false)
        {
            _queue.Add("episodes/" + episode.Id.ToLower());
            if (loadBg)
                _queue.Add("episodes/" + episode.Id.ToLower() + "/bg");
            if (loadBgm)
                _queue.Add("episodes/" + episode.Id.ToLower() + "/bgm");
        }

        /// <summary>
        /// The episode's bundles and each of its rooms' own.
        /// </summary>
        public void LoadEpisode(EpisodeData episode, RoomData[] rooms, bool loadBg, bool loadBgm)
        {
            LoadEpisode(episode, loadBg, loadBgm);
            foreach (RoomData room in rooms)
                _queue.Add(room.AssetBundle.Name);
        }

        public void LoadAR(Character[] characters)
        {
            foreach (Character character in characters)
                _queue.Add("ar/" + character.Id.ToLower());
        }

        public void LoadSeason(SeasonData season)
        {
            _queue.Add("seasons/" + season.MongoId.ToLower());
        }

        public void UnloadSeason(SeasonData season)
        {
            _bundles.Remove("seasons/" + season.MongoId.ToLower());
        }

        public void LoadColoringAR()
        {
            _queue.Add("coloringar");
        }

        /// <summary>
        /// Lets go of the episodes' background bundles, which the menu does not draw.
        /// </summary>
        public void StopEpisodesBackground()
        {
            foreach (string name in new List<string>(_bundles.Keys))
                if (name.StartsWith("episodes/") && name.EndsWith("/bg"))
                    _bundles.Remove(name);
        }

        /// <summary>
        /// Loads what is queued, then calls onSuccess; the first bundle that fails stops the
        /// download and calls onFailed.
        /// </summary>
        public void StartDownload(UnityAction onSuccess, UnityAction onFailed = null, UnityAction<float> onProgress = null, bool showProgress = false)
        {
            List<string> bundles = new List<string>(_queue);
            _queue.Clear();
            _download = StartCoroutine(Download(bundles, onSuccess, onFailed, onProgress));
        }

        public void StopDownload()
        {
            if (_download != null)
                StopCoroutine(_download);
            _download = null;
        }

        /// <summary>
        /// One bundle on its own, for the caller to run as a coroutine.
        /// </summary>
        public IEnumerator LoadAssetBundle(string bundleName, UnityAction onSuccess, UnityAction onFailed, UnityAction<float> onProgress, bool showProgress)
        {
            return Download(new List<string> { bundleName }, onSuccess, onFailed, onProgress);
        }

        private IEnumerator Download(List<string> bundles, UnityAction onSuccess, UnityAction onFailed, UnityAction<float> onProgress)
        {
            for (int i = 0; i < bundles.Count; i++)
            {
                if (!_bundles.ContainsKey(bundles[i]))
                {
                    WWW www = new WWW(ServerSettings.AssetBundleServerUrl + bundles[i]);
                    yield return www;
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogErrorFormat("Failed download bundle {0} : {1}", bundles[i], www.error);
                        _download = null;
                        if (onFailed != null)
                            onFailed();
                        yield break;
                    }
                    _bundles[bundles[i]] = www.assetBundle;
                }
                if (onProgress != null)
                    onProgress((float)(i + 1) / bundles.Count);
            }

            _download = null;
            if (onSuccess != null)
                onSuccess();
        }
    }
}
