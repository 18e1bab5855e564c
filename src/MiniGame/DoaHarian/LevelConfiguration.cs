/*
 * Stores one level's layout and content as an asset that GameManager reads in InitView and
 * GeneratePuzzle. The piece list sets how many zones and pieces exist, the spawn point list how
 * many of them the player moves (the rest become clues), and the row list the answer column frame.
 * Each property only gets or sets its field.
 */
using System.Collections.Generic;
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian {
    [System.Serializable]
    public class LevelConfiguration : ScriptableObject {
        //setting
        [SerializeField] string _title = string.Empty;
        /// <summary>
        /// x and y become the answer column's anchoredPosition, width and height its sizeDelta.
        /// </summary>
        [SerializeField] Rect _columnAnswerRectData = new Rect(0, 0, 0, 0);
        [SerializeField] Vector2 _dropZoneAnchoredPosition = Vector2.zero;
        /// <summary>
        /// Entry i becomes drop zone i and its correct piece i.
        /// </summary>
        [SerializeField] List<PieceOfVerse> _pieceOfVerseList = new List<PieceOfVerse>();
        [SerializeField] List<RowAnswer> _rowAnswerList = new List<RowAnswer>();
        /// <summary>
        /// Anchored positions of spawn points. GeneratePuzzle indexes the shuffled pieces up to
        /// this count, so it must not exceed the piece count.
        /// </summary>
        [SerializeField] List<Vector2> _spawnPointList = new List<Vector2>();
        [SerializeField] AudioDetail _terjemahanAudio;
        [SerializeField] AudioDetail _fullVerseAudio;

        /// <summary>
        /// Typed out step by step while TerjemahanAudio plays, finishing 2.5 seconds before the
        /// clip ends.
        /// </summary>
        [SerializeField, TextArea] string _terjemahanText = string.Empty;

        public string Title {
            get {
                return _title;
            }
            set {
                _title = value;
            }
        }
        public Rect ColumnAnswerRectData {
            get {
                return _columnAnswerRectData;
            }
            set {
                _columnAnswerRectData = value;
            }
        }
        public Vector2 DropZoneAnchoredPosition {
            get {
                return _dropZoneAnchoredPosition;
            }
            set {
                _dropZoneAnchoredPosition = value;
            }
        }
        public List<PieceOfVerse> PieceOfVerseList {
            get {
                return _pieceOfVerseList;
            }
            set {
                _pieceOfVerseList = value;
            }
        }
        public List<RowAnswer> RowAnswerList {
            get {
                return _rowAnswerList;
            }
            set {
                _rowAnswerList = value;
            }
        }
        public List<Vector2> SpawnPointList {
            get {
                return _spawnPointList;
            }
            set {
                _spawnPointList = value;
            }
        }
        public AudioDetail TerjemahanAudio {
            get {
                return _terjemahanAudio;
            }
            set {
                _terjemahanAudio = value;
            }
        }
        public AudioDetail FullVerseAudio
        {
            get
            {
                return _fullVerseAudio;
            }
            set
            {
                _fullVerseAudio = value;
            }
        }

        public string TerjemahanText {
            get {
                return _terjemahanText;
            }
            set {
                _terjemahanText = value;
            }
        }
    }
}
