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

        public string Id { get { return _id; } set { _id = value; } }

        public bool IsLock
        {
            get { return PlayerPrefs.GetInt(PlayerPrefsKey.KartuKebaikanLock(_id), 1) == 1; }
        }
    }
}
