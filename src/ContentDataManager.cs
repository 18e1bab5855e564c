/*
 * Holds the game's content catalogue and answers lookups over it. LoadArcs runs one coroutine that
 * downloads the published list as JSON, replaces the seasons, arcs and characters only when it
 * parses, stamps each episode with its arc's ids, and reports through the On*Arcs* delegates.
 * LoadSeasonAssetBundle should come after a completed LoadArcs, since it queues bundles only for
 * the seasons loaded so far. The id lookups search these lists in order and return null or -1 when
 * nothing matches. Mini-games, comics and good-deed cards come from lists set in the inspector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.AssetBundleSystem;
using GARRETRA.Data;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// The game's content: the published seasons, arcs and episodes from the server, the
    /// characters, mini-games, the comic quiz and what they load.
    /// </summary>
    public class ContentDataManager : Singleton<ContentDataManager>
    {
        /// <summary>
        /// The server's list of published content, as it is sent.
        /// </summary>
        private class PublishedContent
        {
            /// <summary>
            /// These start empty, so a key missing from the JSON leaves an empty list rather than
            /// null; JSON keys are matched to these field names.
            /// </summary>
            public List<SeasonData> Seasons = new List<SeasonData>();
            public List<ArcData> Arcs = new List<ArcData>();
            public List<Character> Characters = new List<Character>();
        }

        [SerializeField] private MiniGameData _quiz;
        /// <summary>
        /// These are set in the inspector, not by the server. LoadArcs never touches them, and the
        /// ById lookups below search only them.
        /// </summary>
        [SerializeField] private List<MiniGameData> _miniGames = new List<MiniGameData>();
        [SerializeField] private List<ComicData> _comics = new List<ComicData>();
        [SerializeField] private List<KartuKebaikanData> _kartuKebaikans = new List<KartuKebaikanData>();

        /// <summary>
        /// A successful LoadArcs replaces these as whole lists. The properties hand out these same
        /// list objects, so a caller that keeps one still holds the old content after a reload.
        /// </summary>
        private List<SeasonData> _seasons = new List<SeasonData>();
        private List<ArcData> _arcs = new List<ArcData>();
        private List<Character> _characters = new List<Character>();
        /// <summary>
        /// Sprites made by GetSeasonIcon, cached by season MongoId for the life of this manager.
        /// </summary>
        private readonly Dictionary<string, Sprite> _seasonIcons = new Dictionary<string, Sprite>();
        /// <summary>
        /// The running fetch, or null; IsLoadingContent reads it.
        /// </summary>
        private Coroutine _loadContent;

        public UnityAction OnLoadArcsCompleted;
        public UnityAction OnLoadArcsFailed;
        public UnityAction<float> OnLoadArcsProgressUpdated;

        public UnityAction OnLoadCharactersCompleted;
        public UnityAction OnLoadCharactersFailed;
        public UnityAction<float> OnLoadCharactersProgressUpdated;

        public UnityAction OnLoadSeasonAssetBundleCompleted;
        public UnityAction OnLoadSeasonAssetBundleFailed;
        public UnityAction<float> OnLoadSeasonAssetBundleProgressUpdated;

        /// <summary>
        /// The quiz played after a comic; it gives no energi kebaikan.
        /// </summary>
        public MiniGameData Quiz { get { return _quiz; } }

        public List<SeasonData> Seasons { get { return _seasons; } }
        public List<ArcData> Arcs { get { return _arcs; } }
        public List<Character> Characters { get { return _characters; } }
        public bool IsLoadingContent { get { return _loadContent != null; } }

        /// <summary>
        /// Returns Unity's operation so a caller can yield on it until unused assets are freed.
        /// </summary>
        public AsyncOperation UnloadUnusedResources()
        {
            return Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Fetches the published seasons, arcs and characters; the On*Arcs* delegates tell how it
        /// went.
        /// </summary>
        public void LoadArcs()
        {
            // Stopping first keeps one fetch at a time; the stopped one raises no delegate,
            // because its coroutine never resumes.
            StopLoadContent();
            _loadContent = StartCoroutine(DoLoadArcs());
        }

        public void StopLoadContent()
        {
            // When nothing is running, this only clears the field.
            if (_loadContent != null)
                StopCoroutine(_loadContent);
            _loadContent = null;
        }

        private IEnumerator DoLoadArcs()
        {
            WWW www = new WWW(ServerSettings.PublishedArcsURL);
            yield return www;
            // Cleared as soon as the response arrives, so IsLoadingContent is already false while
            // the delegates below run.
            _loadContent = null;

            PublishedContent content = null;
            // A transport error, a JSON exception or a body of null all leave content null, which
            // ends in OnLoadArcsFailed with the old lists kept.
            if (string.IsNullOrEmpty(www.error))
            {
                try { content = JsonConvert.DeserializeObject<PublishedContent>(www.text); }
                catch (JsonException e) { Debug.LogErrorFormat("Published arcs unreadable : {0}", e.Message); }
            }

            if (content == null)
            {
                if (OnLoadArcsFailed != null)
                    OnLoadArcsFailed();
                yield break;
            }

            // The three lists switch together, and only after a good parse.
            _seasons = content.Seasons;
            _arcs = content.Arcs;
            _characters = content.Characters;
            foreach (ArcData arc in _arcs)
            {
                // Each episode gets its arc's Id and MongoId here, so code holding only an episode
                // can reach its arc and the key its progress is kept under.
                foreach (EpisodeData episode in arc.Episodes)
                {
                    episode.ArcId = arc.Id;
                    episode.ArcMongoId = arc.MongoId;
                }
            }

            // Progress jumps straight to 1 once the list is parsed; no partial values are sent.
            if (OnLoadArcsProgressUpdated != null)
                OnLoadArcsProgressUpdated(1f);
            if (OnLoadArcsCompleted != null)
                OnLoadArcsCompleted();
        }

        /// <summary>
        /// Downloads each season's bundle (its world and icon); the On*SeasonAssetBundle*
        /// delegates tell how it went.
        /// </summary>
        public void LoadSeasonAssetBundle()
        {
            // Only seasons already loaded are queued; with none loaded, nothing is queued before
            // the download starts.
            foreach (SeasonData season in _seasons)
                Singleton<AssetBundleManager>.Instance.LoadSeason(season);
            // The wrappers read the On*SeasonAssetBundle* fields when they fire, so handlers
            // assigned after this call are still reached.
            Singleton<AssetBundleManager>.Instance.StartDownload(
                delegate { if (OnLoadSeasonAssetBundleCompleted != null) OnLoadSeasonAssetBundleCompleted(); },
                delegate { if (OnLoadSeasonAssetBundleFailed != null) OnLoadSeasonAssetBundleFailed(); },
                delegate (float progress) { if (OnLoadSeasonAssetBundleProgressUpdated != null) OnLoadSeasonAssetBundleProgressUpdated(progress); });
        }

        /// <summary>
        /// The rooms of the episode, one for each of its scenes, given on the next frame.
        /// </summary>
        public void LoadRoom(EpisodeData episode, UnityAction<RoomData[]> onSuccess, UnityAction onFailed)
        {
            StartCoroutine(DoLoadRoom(episode, onSuccess, onFailed));
        }

        private IEnumerator DoLoadRoom(EpisodeData episode, UnityAction<RoomData[]> onSuccess, UnityAction onFailed)
        {
            // Waiting one frame means the callbacks never run inside the caller's own LoadRoom
            // call.
            yield return null;
            // An episode without scenes has no room to start in, so it fails.
            if (episode.SceneNames.Length == 0)
            {
                if (onFailed != null)
                    onFailed();
                yield break;
            }

            // Makes one RoomData per scene, in scene order: SceneNames "A","B" gives rooms with Id
            // "A" then "B".
            RoomData[] rooms = Array.ConvertAll(episode.SceneNames, sceneName => new RoomData { Id = sceneName });
            if (onSuccess != null)
                onSuccess(rooms);
        }

        public SeasonData GetSeasons(string mongoId)
        {
            return _seasons.Find(s => s.MongoId == mongoId);
        }

        public SeasonData GetSeasonOfArc(string arcMongoId)
        {
            // Returns the first season whose arc id list holds arcMongoId, or null when no season
            // lists it.
            return _seasons.Find(s => Array.IndexOf(s.Arcs, arcMongoId) >= 0);
        }

        /// <summary>
        /// The season's icon from its bundle; the bundle holds no art here, so it is a blank
        /// sprite named after the season.
        /// </summary>
        public Sprite GetSeasonIcon(SeasonData season)
        {
            Sprite icon;
            // Icons are keyed by MongoId, so a season keeps the name it had at the first call even
            // if its title changes later.
            if (!_seasonIcons.TryGetValue(season.MongoId, out icon))
            {
                // A 4 by 4 texture with the pivot at its lower left corner.
                icon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
                icon.name = season.Title;
                _seasonIcons[season.MongoId] = icon;
            }
            return icon;
        }

        public string[] GetArcTitleListOfSeason(string seasonMongoId)
        {
            SeasonData season = GetSeasons(seasonMongoId);
            // An unknown season gives an empty array, not null.
            if (season == null)
                return new string[0];
            List<string> titles = new List<string>();
            // Titles follow the season's arc order and skip ids with no loaded arc: arcs
            // "a","x","b" with x not loaded give two titles.
            foreach (string arcId in season.Arcs)
            {
                ArcData arc = _arcs.Find(a => a.MongoId == arcId);
                if (arc != null)
                    titles.Add(arc.Title);
            }
            return titles.ToArray();
        }

        public ArcData GetArcOf(EpisodeData episode)
        {
            // Matches by EpisodeId, so a copy carrying the same id finds the same arc.
            return episode == null ? null : GetArcOf(episode.EpisodeId);
        }

        public ArcData GetArcOf(string episodeId)
        {
            // Searches every episode of every arc; the first arc holding the id wins.
            return _arcs.Find(a => a.Episodes.Exists(e => e.EpisodeId == episodeId));
        }

        public int GetEpisodeIndexOf(ArcData arc, EpisodeData episode)
        {
            // IndexOf compares by reference, as EpisodeData does not override Equals. It finds
            // only the very object stored in the arc and gives -1 for any other.
            return arc == null ? -1 : arc.Episodes.IndexOf(episode);
        }

        /// <summary>
        /// The episode at that place of the arc at that place.
        /// </summary>
        public EpisodeData GetEpisode(int arcIndex, int episodeIndex)
        {
            // Out-of-range indices throw ArgumentOutOfRangeException rather than returning null.
            return _arcs[arcIndex].Episodes[episodeIndex];
        }

        public EpisodeData GetEpisode(string episodeId)
        {
            ArcData arc = GetArcOf(episodeId);
            // Finds the arc first and then the episode inside it, so null means no arc lists that
            // id.
            return arc == null ? null : arc.Episodes.Find(e => e.EpisodeId == episodeId);
        }

        public EpisodeData GetEpisodeBySceneName(string sceneName)
        {
            foreach (ArcData arc in _arcs)
            {
                // Arcs are searched in list order, and the first episode listing the scene wins.
                EpisodeData episode = arc.Episodes.Find(e => Array.IndexOf(e.SceneNames, sceneName) >= 0);
                if (episode != null)
                    return episode;
            }
            return null;
        }

        public MiniGameData GetMiniGameById(string id)
        {
            // Searches only the inspector list, not the mini-games listed on episodes.
            return _miniGames.Find(m => m.Id == id);
        }

        public ComicData GetComicById(string id)
        {
            return _comics.Find(c => c.Id == id);
        }

        public KartuKebaikanData GetKartuKebaikanById(string id)
        {
            return _kartuKebaikans.Find(k => k.Id == id);
        }

        public Sprite GetKartuKebaikanIcon(KartuKebaikanData kartuKebaikan)
        {
            // Loaded from Resources on every call, not cached; a missing icon gives null.
            return Resources.Load<Sprite>(ResourcePaths.KartuKebaikanIconPath(kartuKebaikan.Id));
        }

        public MiniGameData GetMiniGame(int index)
        {
            return _miniGames[index];
        }

        /// <summary>
        /// The level configuration of a mini-game that is not downloaded, from Resources.
        /// </summary>
        public ScriptableObject GetMiniGameLevelConfiguration(MiniGameData miniGame)
        {
            // The path is built from MainIdentifier and ConfigurationIdentifier; the result is
            // null when no ScriptableObject lies there.
            return Resources.Load<ScriptableObject>(ResourcePaths.MiniGameLevelConfigurationPath(miniGame.MainIdentifier, miniGame.ConfigurationIdentifier));
        }
    }
}
