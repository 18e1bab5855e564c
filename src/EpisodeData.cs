using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.Data
{
    /// <summary>
    /// One episode of a story arc.
    /// </summary>
    [Serializable]
    public class EpisodeData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _title;
        [SerializeField] private string _arcId;
        [SerializeField] private bool _online;
        [SerializeField] private string _episodeId;
        [SerializeField] private string _arcMongoId;
        [SerializeField] private int _episodeNumber;
        [SerializeField] private string[] _sceneNames = new string[0];
        [SerializeField] private TrophyType _additionalTrophyType;
        [SerializeField] private List<MiniGameData> _miniGames = new List<MiniGameData>();
        [SerializeField] private ComicData _comic;

        public string Id { get { return _id; } set { _id = value; } }
        public string Title { get { return _title; } set { _title = value; } }
        public string ArcId { get { return _arcId; } set { _arcId = value; } }

        /// <summary>
        /// Online episodes are downloaded before they are played.
        /// </summary>
        public bool Online { get { return _online; } set { _online = value; } }

        /// <summary>
        /// The server's id of the episode; progress is kept under it.
        /// </summary>
        public string EpisodeId { get { return _episodeId; } set { _episodeId = value; } }
        public string ArcMongoId { get { return _arcMongoId; } set { _arcMongoId = value; } }
        public int EpisodeNumber { get { return _episodeNumber; } set { _episodeNumber = value; } }

        /// <summary>
        /// The episode's scenes; it starts in the first.
        /// </summary>
        public string[] SceneNames { get { return _sceneNames; } set { _sceneNames = value; } }
        public TrophyType AdditionalTrophyType { get { return _additionalTrophyType; } set { _additionalTrophyType = value; } }
        public List<MiniGameData> MiniGames { get { return _miniGames; } set { _miniGames = value; } }

        /// <summary>
        /// The episode's comic, or null; the comic menu opens it once the episode has unlocked it.
        /// </summary>
        public ComicData Comic { get { return _comic; } set { _comic = value; } }

        public MiniGameData GetMiniGame(string mongoId)
        {
            return _miniGames.Find(m => m.MongoId == mongoId);
        }
    }
}
