/*
 * A ScriptableObject asset that holds the GenerateMatchObject list for one match-three level,
 * exposed through a read-write property.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.MatchThree
{
    [System.Serializable]
    public class LevelConfiguration : ScriptableObject
    {
        [SerializeField] private List<GenerateMatchObject> _hijaiyahList = new List<GenerateMatchObject>();

        public List<GenerateMatchObject> HijaiyahList
        {
            get { return _hijaiyahList; }
            set { _hijaiyahList = value; }
        }
    }
}
