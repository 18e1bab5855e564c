using System;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Marketing Episode Data
    /// </summary>
    [Serializable]
    public class MarketingEpisodeData
    {
        #region serialized fields
        /// <summary>
        /// Episode identifier. Not used as a dictionary key in Init.
        /// </summary>
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _name;
        [SerializeField]
        private MarketingMiniGameData[] _miniGames;
        /// <summary>
        /// Scene names stored for the episode. Init does not read them.
        /// </summary>
        [SerializeField]
        private string[] _scenes;
        [SerializeField]
        private MarketingComicData _comic;
        /// <summary>
        /// Extra trophy type for the episode. TrophyType is defined elsewhere.
        /// </summary>
        [SerializeField]
        private TrophyType _additionalTrophyType;
        [SerializeField]
        private MarketingTriviumData _trivium;
        [SerializeField]
        private MarketingIslamicEncyclopediaData[] _islamicEncyclopedias;
        [SerializeField]
        private MarketingKartuKebaikanData _kartuKebaikan;
        [SerializeField]
        private MarketingCharacterData[] _characters;
        #endregion

        /// <summary>
        /// Getter of Id  (for current editor usage only)
        /// </summary>
        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Getter of Name  (for current editor usage only)
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
        
        /// <summary>
        /// Getter of MiniGames  (for current editor usage only)
        /// </summary>
        public MarketingMiniGameData[] MiniGames
        {
            get { return _miniGames; }
        }

        /// <summary>
        /// Getter of Scenes  (for current editor usage only)
        /// </summary>
        public string[] Scenes
        {
            get { return _scenes; }
        }

        /// <summary>
        /// Getter of Comics  (for current editor usage only)
        /// </summary>
        public MarketingComicData Comic
        {
            get { return _comic; }
        }
        
        public TrophyType AdditionalTrophyType
        {
            get { return _additionalTrophyType; }
        }
        
        public MarketingTriviumData Trivium
        {
            get { return _trivium; }
        }
        
        /// <summary>
        /// Getter of Islamic Encyclopedias  (for current editor usage only)
        /// </summary>
        public MarketingIslamicEncyclopediaData[] IslamicEncyclopedias
        {
            get { return _islamicEncyclopedias; }
        }
        
        /// <summary>
        /// Getter of Kartu Kebaikan  (for current editor usage only)
        /// </summary>
        public MarketingKartuKebaikanData KartuKebaikan
        {
            get { return _kartuKebaikan; }
        }
        
        /// <summary>
        /// Getter of Characters  (for current editor usage only)
        /// </summary>
        public MarketingCharacterData[] Characters
        {
            get { return _characters; }
        }

        /// <summary>
        /// Builds a new array on every read. It throws if the mini-games array or any entry in it
        /// is null.
        /// </summary>
        public string[] MiniGameIds
        {
            get
            {
                var miniGameIds = new string[_miniGames.Length];
                for (var i = 0; i < _miniGames.Length; i++) {
                    miniGameIds[i] = _miniGames[i].Id;
                }

                return miniGameIds;
            }
        }

        /// <summary>
        /// New array on each read, one id per encyclopedia entry, in the same order.
        /// </summary>
        public string[] IslamicEncyclopediaIds
        {
            get
            {
                var islamicEncyclopediaIds = new string[_islamicEncyclopedias.Length];
                for (var i = 0; i < _islamicEncyclopedias.Length; i++)
                {
                    islamicEncyclopediaIds[i] = _islamicEncyclopedias[i].Id;
                }

                return islamicEncyclopediaIds;
            }
        }

        /// <summary>
        /// Empty string when there is no comic. Lookups with it then return null.
        /// </summary>
        public string ComicId
        {
            get { return _comic == null ? string.Empty : _comic.Id; }
        }
        
        public string TriviumId
        {
            get { return _trivium == null ? string.Empty : _trivium.Id; }
        }
        
        public string KartuKebaikanId
        {
            get { return _kartuKebaikan == null ? string.Empty : _kartuKebaikan.Id; }
        }

        /// <summary>
        /// One id per character, in array order. A null entry throws.
        /// </summary>
        public string[] CharacterIds
        {
            get
            {
                var characterIds = new string[_characters.Length];
                for (var i = 0; i < _characters.Length; i++)
                {
                    characterIds[i] = _characters[i].Id;
                }

                return characterIds;
            }
        }
    }
}
