using System;
using UnityEngine;

namespace GARRETRA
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
        [SerializeField] private string[] _sceneNames = new string[0];

        public string Id { get { return _id; } set { _id = value; } }
        public string Title { get { return _title; } set { _title = value; } }
        public string ArcId { get { return _arcId; } set { _arcId = value; } }

        /// <summary>
        /// Online episodes are downloaded before they are played.
        /// </summary>
        public bool Online { get { return _online; } set { _online = value; } }

        /// <summary>
        /// The episode's scenes; the first is the one it starts in.
        /// </summary>
        public string[] SceneNames { get { return _sceneNames; } set { _sceneNames = value; } }
    }
}
