using System;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// A clip with the volume and looping it is played with.
    /// </summary>
    [Serializable]
    public class AudioDetail
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField, Range(0f, 1f)] private float _volume = 1f;
        [SerializeField] private bool _loop;

        public AudioClip Clip { get { return _clip; } set { _clip = value; } }
        public float Volume { get { return _volume; } set { _volume = value; } }
        public bool Loop { get { return _loop; } set { _loop = value; } }
    }
}
