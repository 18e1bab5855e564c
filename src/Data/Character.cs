using System;
using UnityEngine;

namespace GARRETRA.Data
{
    /// <summary>
    /// A story character; the AR scene loads one bundle for each.
    /// </summary>
    [Serializable]
    public class Character
    {
        [SerializeField] private string _id;

        public string Id { get { return _id; } set { _id = value; } }
    }
}
