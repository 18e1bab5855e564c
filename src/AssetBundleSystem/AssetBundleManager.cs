using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.Data;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA.AssetBundleSystem
{
    /// <summary>
    /// Keeps track of the content that is loaded. What is asked for is queued and becomes loaded
    /// when the download runs; a mini-game's bundles are let go when it ends.
    /// </summary>
    public class AssetBundleManager : Singleton<AssetBundleManager>
    {
        private readonly List<string> _queue = new List<string>();
        private readonly HashSet<string> _loaded = new HashSet<string>();

        public void UnloadMiniGame(MiniGameData miniGame)
        {
            if (miniGame == null)
                return;

            _loaded.Remove(miniGame.AssetBundleNameForUI.Name);
            _loaded.Remove(miniGame.AssetBundleNamesForMiniGame.Name);
            _loaded.Remove(miniGame.AssetBundleNameForScenes.Name);
            _loaded.Remove(miniGame.AssetBundleNameForLevelConfiguration.Name);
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
        /// Loads what is queued, one bundle a frame, then calls onSuccess.
        /// </summary>
        public void StartDownload(UnityAction onSuccess, UnityAction onFailed = null, UnityAction<float> onProgress = null, bool showProgress = false)
        {
            StartCoroutine(Download(onSuccess, onProgress));
        }

        private IEnumerator Download(UnityAction onSuccess, UnityAction<float> onProgress)
        {
            int total = _queue.Count;
            while (_queue.Count > 0)
            {
                yield return null;
                _loaded.Add(_queue[0]);
                _queue.RemoveAt(0);
                if (onProgress != null)
                    onProgress((float)(total - _queue.Count) / total);
            }

            if (onSuccess != null)
                onSuccess();
        }
    }
}
