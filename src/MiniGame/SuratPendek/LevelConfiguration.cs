/*
 * ScriptableObject asset holding one level's scroll speed, audio start offset, note list and verse
 * audio.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.SuratPendek
{
    [System.Serializable]
    public class LevelConfiguration : ScriptableObject
    {
        [SerializeField]
        private float _speed;

        [SerializeField]
        private float _offset;

        /// <summary>
        /// Entries are in track order, and a hold entry ends the hold started by the entry before
        /// it.
        /// </summary>
        [SerializeField]
        private List<NoteData> _noteDataList;

        [SerializeField]
        private AudioDetail _suratAudio;

        public float Speed
        {
            get => _speed;
            set => _speed = value;
        }

        public float Offset
        {
            get => _offset;
            set => _offset = value;
        }

        public List<NoteData> NoteDataList
        {
            get => _noteDataList;
            set => _noteDataList = value;
        }

        public AudioDetail SuratAudio
        {
            get => _suratAudio;
            set => _suratAudio = value;
        }
    }
}
