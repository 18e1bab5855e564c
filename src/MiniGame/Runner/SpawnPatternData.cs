/*
 * Serializable data for runner obstacle patterns. A pattern holds a flat list of prefab indexes
 * read one row at a time, a cooldown added after it is queued, and a chance compared against a
 * random roll; the collection wraps the list RunnerTrack picks from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.Runner
{
    [Serializable]
    public class SpawnPattern
    {
        [SerializeField] private int _cooldownTime;
        /// <summary>
        /// Read in groups of one value per line; a negative value leaves its slot empty.
        /// </summary>
        [SerializeField] private int[] _tileValues = new int[15];
        [SerializeField] private float _selectedChance = 1.0f;

        public int CooldownTime
        {
            get { return _cooldownTime; }
            set { _cooldownTime = value; }
        }

        public int[] TileValues
        {
            get { return _tileValues; }
            set { _tileValues = value; }
        }

        public float SelectedChance
        {
            get { return _selectedChance; }
            set { _selectedChance = value; }
        }
    }

    [Serializable]
    public class SpawnPatternCollection
    {
        public List<SpawnPattern> Patterns = new List<SpawnPattern>();

        public int Length
        {
            get { return Patterns.Count; }
        }

        public void Add(SpawnPattern pattern)
        {
            if (Patterns == null)
                Patterns = new List<SpawnPattern>();

            Patterns.Add(pattern);
        }

        /// <summary>
        /// Removes an entry only when idx is below the current count.
        /// </summary>
        public void Remove(int idx)
        {
            if (Patterns != null && idx < Length)
            {
                Patterns.RemoveAt(idx);
            }
        }
    }
}
