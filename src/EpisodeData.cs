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
        [SerializeField] private bool _online;

        public string Id { get { return _id; } set { _id = value; } }
        public string Title { get { return _title; } set { _title = value; } }

        /// <summary>
        /// Online episodes are downloaded before they are played.
        /// </summary>
        public bool Online { get { return _online; } set { _online = value; } }
    }
}
