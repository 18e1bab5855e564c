using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Marketing Content Data Class
    /// </summary>
    public class MarketingContentData : ScriptableObject
    {
        #region serialized fields
        /// <summary>
        /// Seasons Data
        /// </summary>
        [SerializeField]
        private MarketingSeasonData[] _seasons;
        /// <summary>
        /// Arcs Data
        /// </summary>
        [SerializeField]
        private MarketingArcData[] _arcs;
        /// <summary>
        /// Season World that will instantiated
        /// </summary>
        [SerializeField]
        private GameObject _seasonWorld;
        #endregion

        #region private fields
        /// <summary>
        /// Get instance of mini-games
        /// </summary>
        private MarketingMiniGameData[] _miniGames;
        /// <summary>
        /// Get instance of trivia
        /// </summary>
        private MarketingTriviumData[] _trivia;
        /// <summary>
        /// Get instance of comics
        /// </summary>
        private MarketingComicData[] _comics;
        /// <summary>
        /// Filled only by Init. Until Instance has been read once, this and the other derived
        /// arrays stay null.
        /// </summary>
        private MarketingIslamicEncyclopediaData[] _islamicEncyclopedias;
        private MarketingKartuKebaikanData[] _kartuKebaikans;
        private MarketingCharacterData[] _characters;
        /// <summary>
        /// Cached asset, loaded on first use of Instance.
        /// </summary>
        private static MarketingContentData _instance;
        /// <summary>
        /// Dictionary of mini-games
        /// </summary>
        private Dictionary<string, MarketingMiniGameData> _miniGameDict = new Dictionary<string, MarketingMiniGameData>();
        /// <summary>
        /// Dictionary of comics
        /// </summary>
        private Dictionary<string, MarketingComicData> _comicDict = new Dictionary<string, MarketingComicData>();
        /// <summary>
        /// Keyed by id. When two items share an id, the first one met in arc, then episode, order
        /// is kept.
        /// </summary>
        private Dictionary<string, MarketingTriviumData> _triviumDict = new Dictionary<string, MarketingTriviumData>();
        private Dictionary<string, MarketingIslamicEncyclopediaData> _islamicEncyclopediaDict = new Dictionary<string, MarketingIslamicEncyclopediaData>();
        private Dictionary<string, MarketingKartuKebaikanData> _kartuKebaikanDict = new Dictionary<string, MarketingKartuKebaikanData>();
        private Dictionary<string, MarketingCharacterData> _characterDict  = new Dictionary<string, MarketingCharacterData>();
        #endregion

        #region public properties
        /// <summary>
        /// Getter instance of Content Data
        /// </summary>
        public static MarketingContentData Instance
        {
            get 
            {
                // Unity's overloaded null check is also true when the cached asset has been
                // destroyed, so it is reloaded then.
                if (_instance == null)
                {
                    // The asset must sit in a Resources folder under exactly this name. If it does
                    // not, Load returns null and the Init call on the next line throws.
                    _instance = Resources.Load<MarketingContentData>("Marketing Content Data");
                    // Init runs only here, once per load. The id lookups and derived arrays are
                    // empty or null until Instance has been read.
                    _instance.Init();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Seasons Data
        /// </summary>
        public MarketingSeasonData[] Seasons { get { return _seasons; } }
        /// <summary>
        /// Arcs Data
        /// </summary>
        public MarketingArcData[] Arcs { get { return _arcs; } }
        /// <summary>
        /// Season World that will instantiated
        /// </summary>
        public GameObject SeasonWorld { get { return _seasonWorld; } }
        
        /// <summary>
        /// Derived arrays, in arc then episode order. They may hold the same item more than once
        /// when it appears in several episodes.
        /// </summary>
        public MarketingMiniGameData[] MiniGames { get { return _miniGames; } }
        public MarketingComicData[] Comics { get { return _comics; } }
        public MarketingTriviumData[] Trivia { get { return _trivia; } }
        public MarketingIslamicEncyclopediaData[] IslamicEncyclopedias { get { return _islamicEncyclopedias; } }
        public MarketingKartuKebaikanData[] KartuKebaikans { get { return _kartuKebaikans; } }
        public MarketingCharacterData[] Characters { get { return _characters; } }
        #endregion

        /// <summary>
        /// Mapping Content Data to Marketing Data
        /// </summary>
        private void Init()
        {
            //init temporpary list
            List<MarketingTriviumData> trivia = new List<MarketingTriviumData>();
            List<MarketingMiniGameData> miniGames = new List<MarketingMiniGameData>();
            List<MarketingComicData> comics = new List<MarketingComicData>();
            List<MarketingIslamicEncyclopediaData> islamicEncyclopedias = new List<MarketingIslamicEncyclopediaData>();
            List<MarketingKartuKebaikanData> kartuKebaikans = new List<MarketingKartuKebaikanData>();
            List<MarketingCharacterData> characters = new List<MarketingCharacterData>();

            // Every arc, every episode, and each episode's MiniGames, IslamicEncyclopedias and
            // Characters arrays must be non-null, or this loop throws.
            for (int j = 0; j < _arcs.Length; j++)
            {
                MarketingArcData arc = _arcs[j];
                for (int k = 0; k < arc.Episodes.Length; k++)
                {
                    MarketingEpisodeData episode = arc.Episodes[k];
                    // add mini games to mapping dictionary and list
                    for (int l = 0; l < episode.MiniGames.Length; l++) {
                        AddMiniGameToDict(episode.MiniGames[l]);
                        AddMiniGameToList(miniGames, episode.MiniGames[l]);
                    }
                    for (int l = 0; l < episode.IslamicEncyclopedias.Length; l++)
                    {
                        AddIslamicEncyclopediaToDict(episode.IslamicEncyclopedias[l]);
                        AddIslamicEncyclopediaToList(islamicEncyclopedias, episode.IslamicEncyclopedias[l]);
                    }
                    for (int l = 0; l < episode.Characters.Length; l++)
                    {
                        AddCharacterToDict(episode.Characters[l]);
                        AddCharacterToList(characters, episode.Characters[l]);
                    }
                    // Comic, trivium and kartu kebaikan are single optional items per episode.
                    // Their helpers skip null and empty ids.
                    AddComicToDict(episode.Comic);
                    AddComicToList(comics, episode.Comic);
                    AddTriviumToDict(episode.Trivium);
                    AddTriviumToList(trivia, episode.Trivium);
                    AddKartuKebaikanToDict(episode.KartuKebaikan);
                    AddKartuKebaikanToList(kartuKebaikans, episode.KartuKebaikan);
                }
            }
            //convert to array to improve efficiency
            _trivia = trivia.ToArray();
            _miniGames = miniGames.ToArray();
            _comics = comics.ToArray();
            _islamicEncyclopedias = islamicEncyclopedias.ToArray();
            _kartuKebaikans = kartuKebaikans.ToArray();
            _characters = characters.ToArray();
        }

        /// <summary>
        /// Add Mini Game Data to Dictionary mapping
        /// </summary>
        /// <param name="miniGame">Item to be added</param>
        private void AddMiniGameToDict(MarketingMiniGameData miniGame)
        {
            //check is mini game already added
            if (miniGame != null && !_miniGameDict.ContainsKey(miniGame.Id))
            {
                //add mini game to dictionary
                _miniGameDict.Add(miniGame.Id, miniGame);
            }
        }

        /// <summary>
        /// Add Mini Game Data to List's temporary
        /// </summary>
        /// <param name="list">list to be used</param>
        /// <param name="miniGame">item to be added</param>
        private void AddMiniGameToList(List<MarketingMiniGameData> list, MarketingMiniGameData miniGame)
        {
            //add to list (no need to check already added because function be used after AddMiniGameToDict)
            list.Add(miniGame);
        }
        
        /// <summary>
        /// Add Comic Data to Dictionary mapping
        /// </summary>
        /// <param name="comic">Item to be added</param>
        private void AddComicToDict(MarketingComicData comic)
        {
            //check data
            if (comic != null && !string.IsNullOrEmpty(comic.Id))
            {
                //check is comic already added
                if (!_comicDict.ContainsKey(comic.Id))
                {
                    //add comic to dictionary
                    _comicDict.Add(comic.Id, comic);
                }
            }
        }

        /// <summary>
        /// Add Comic Data to List's temporary
        /// </summary>
        /// <param name="list">list to be used</param>
        /// <param name="comic">item to be added</param>
        private void AddComicToList(List<MarketingComicData> list, MarketingComicData comic)
        {
            //check data
            if (comic != null && !string.IsNullOrEmpty(comic.Id))
            {
                //add to list (no need to check already added because function be used after AddComicToDict)
                list.Add(comic);
            }
        }

        /// <summary>
        /// Same rule as comics: null or empty-id trivia are ignored and the first id wins.
        /// </summary>
        private void AddTriviumToDict(MarketingTriviumData trivium)
        {
            if (trivium != null && !string.IsNullOrEmpty(trivium.Id))
            {
                if (!_triviumDict.ContainsKey(trivium.Id))
                {
                    _triviumDict.Add(trivium.Id, trivium);
                }
            }
        }

        private void AddTriviumToList(List<MarketingTriviumData> list, MarketingTriviumData trivium)
        {
            if (trivium != null && !string.IsNullOrEmpty(trivium.Id))
            {
                list.Add(trivium);
            }
        }
        
        /// <summary>
        /// Only null entries are skipped. A null Id still reaches ContainsKey and throws.
        /// </summary>
        private void AddIslamicEncyclopediaToDict(MarketingIslamicEncyclopediaData islamicEncyclopedia)
        {
            if (islamicEncyclopedia != null)
            {
                if(!_islamicEncyclopediaDict.ContainsKey(islamicEncyclopedia.Id))
                {
                    _islamicEncyclopediaDict.Add(islamicEncyclopedia.Id, islamicEncyclopedia);
                }
            }
        }
        
        /// <summary>
        /// Added without any check, so null entries from the episode array end up in the list.
        /// </summary>
        private void AddIslamicEncyclopediaToList(List<MarketingIslamicEncyclopediaData> list, MarketingIslamicEncyclopediaData islamicEncyclopedia)
        {
            list.Add(islamicEncyclopedia);
        }

        private void AddKartuKebaikanToDict(MarketingKartuKebaikanData kartuKebaikan)
        {
            if (kartuKebaikan != null && !string.IsNullOrEmpty(kartuKebaikan.Id))
            {
                if (!_kartuKebaikanDict.ContainsKey(kartuKebaikan.Id))
                {
                    _kartuKebaikanDict.Add(kartuKebaikan.Id, kartuKebaikan);
                }
            }
        }

        private void AddKartuKebaikanToList(List<MarketingKartuKebaikanData> list, MarketingKartuKebaikanData kartuKebaikan)
        {
            if (kartuKebaikan != null && !string.IsNullOrEmpty(kartuKebaikan.Id))
            {
                list.Add(kartuKebaikan);
            }
        }
        
        private void AddCharacterToDict(MarketingCharacterData character)
        {
            if (character != null && !string.IsNullOrEmpty(character.Id))
            {
                if (!_characterDict.ContainsKey(character.Id))
                {
                    _characterDict.Add(character.Id, character);
                }
            }
        }
        
        private void AddCharacterToList(List<MarketingCharacterData> list, MarketingCharacterData character)
        {
            if (character != null && !string.IsNullOrEmpty(character.Id))
            {
                list.Add(character);
            }
        }
        
        #region get data using ID
        /// <summary>
        /// Get Marketing Mini Game Data with Mini Game ID
        /// </summary>
        /// <param name="miniGameId">Mini Game ID</param>
        /// <returns>Marketing Mini Game Data</returns>
        public MarketingMiniGameData GetMarketingMiniGameData(string miniGameId)
        {
            // Returns null for an unknown id. The id itself must be non-null, or ContainsKey
            // throws.
            if (_miniGameDict.ContainsKey(miniGameId))
                return _miniGameDict[miniGameId];
            return null;
        }
        
        /// <summary>
        /// Null when the id is not indexed.
        /// </summary>
        public MarketingIslamicEncyclopediaData GetMarketingIslamicEncyclopediaData(string islamicEncyclopediaId)
        {
            if (_islamicEncyclopediaDict.ContainsKey(islamicEncyclopediaId))
                return _islamicEncyclopediaDict[islamicEncyclopediaId];
            return null;
        }
        
        public MarketingTriviumData GetMarketingTriviumData(string triviumId)
        {
            if (_triviumDict.ContainsKey(triviumId))
                return _triviumDict[triviumId];
            return null;
        }

        /// <summary>
        /// Get Marketing Comic Data with Comic ID
        /// </summary>
        /// <param name="comicId">Comic ID</param>
        /// <returns>Marketing Comics Data</returns>
        public MarketingComicData GetMarketingComicData(string comicId)
        {
            if (_comicDict.ContainsKey(comicId))
                return _comicDict[comicId];
            return null;
        }
        
        /// <summary>
        /// Null when not found, including for the empty id that an episode without a card reports.
        /// </summary>
        public MarketingKartuKebaikanData GetMarketingKartuKebaikanData(string kartuKebaikanId)
        {
            if (_kartuKebaikanDict.ContainsKey(kartuKebaikanId))
                return _kartuKebaikanDict[kartuKebaikanId];
            return null;
        }
        
        /// <summary>
        /// Null when not found. A null id throws.
        /// </summary>
        public MarketingCharacterData GetMarketingCharacterData(string characterId)
        {
            if (_characterDict.ContainsKey(characterId))
                return _characterDict[characterId];
            return null;
        }
        #endregion
    }
}
