using System;
using UnityEngine;

namespace GARRETRA.Data
{
    /// <summary>
    /// A good-deed card (kartu kebaikan) the child collects; it stays locked until found.
    /// </summary>
    [Serializable]
    public class KartuKebaikanData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;

        public string Id { get { return _id; } set { _id = value; } }
        public string Name { get { return _name; } set { _name = value; } }

        public bool IsLock
        {
            get { return PlayerPrefs.GetInt(PlayerPrefsKey.KartuKebaikanLock(_id), 1) == 1; }
        }
    }
}
