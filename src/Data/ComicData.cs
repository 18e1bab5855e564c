/*
 * Holds a comic's id, the scene it is read in and whether it is downloaded first, in
 * Unity-serialized fields behind properties.
 */
using System;
using UnityEngine;

namespace GARRETRA.Data
{
    [Serializable]
    public class ComicData
    {
        /// <summary>
        /// Matched by GetComicById.
        /// </summary>
        [SerializeField] private string _id;
        [SerializeField] private string _sceneName;
        [SerializeField] private bool _online;

        public string Id { get { return _id; } set { _id = value; } }
        public string SceneName { get { return _sceneName; } set { _sceneName = value; } }

        /// <summary>
        /// Online comics are downloaded before they are read.
        /// </summary>
        public bool Online { get { return _online; } set { _online = value; } }
    }
}
