using System;
using UnityEngine;

namespace GARRETRA.Data
{
    /// <summary>
    /// A season: a world of arcs, named by the arcs' server ids.
    /// </summary>
    [Serializable]
    public class SeasonData
    {
        [SerializeField] private string _mongoId;
        [SerializeField] private string _title;
        [SerializeField] private bool _specialEvent;
        [SerializeField] private string[] _arcs = new string[0];

        public string MongoId { get { return _mongoId; } set { _mongoId = value; } }
        public string Title { get { return _title; } set { _title = value; } }

        /// <summary>
        /// Special-event seasons are listed apart and are never locked.
        /// </summary>
        public bool SpecialEvent { get { return _specialEvent; } set { _specialEvent = value; } }
        public string[] Arcs { get { return _arcs; } set { _arcs = value; } }
    }
}
