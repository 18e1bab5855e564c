/*
 * Builds one level's note track from a LevelConfiguration and starts the verse audio when the
 * notes reach the touch area. GenerateNotes, called from Start, clears the note holder and reads
 * speed, offset and audio from the configuration. It then spawns one moving object per note entry
 * along a single axis, horizontal in landscape and vertical otherwise, and shifts the whole row so
 * the first note lines up with the first pointer. Update watches that pointer each frame and plays
 * the verse sound once, when the pointer comes within the offset of the touch area. GenerateNotes
 * must run before Update can trigger, because the audio and offset it uses are loaded there.
 */
using System.Collections.Generic;
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.SuratPendek
{
    public class RecordManager : MonoBehaviour
    {
        [SerializeField]
        private LevelConfiguration          _data;
        [SerializeField]
        private Transform                   _noteHolder;
        [SerializeField]
        private bool                        _isPositifDirection;
        [SerializeField]
        private bool                        _isLandscape;
        [SerializeField]
        private Vector3                     _speed;
        [SerializeField]
        private GameObject                  _notePrefab;
        [SerializeField]   
        private GameObject                  _noteHoldPrefab;
        [SerializeField]
        private GameObject                  _holdPrefab;
        [SerializeField]
        private Mover                       _firstPointer;
        [SerializeField]
        private float                       _holdTapPixelPerUnit;
        [SerializeField]
        private Transform                   _touchArea;
    
        private bool                        _hasVersePlay;
        private AudioDetail                 _suratAudio;

        /// <summary>
        /// This default holds only until GenerateNotes replaces it with the configuration's offset;
        /// Start makes that replacement before the first Update.
        /// </summary>
        private float                       _offset = 1.6f;

        /// <summary>
        /// Objects are kept in spawn order, so index 0 is the first note and the last entry is the
        /// most recent one. The hold branch in GenerateNotes relies on that order.
        /// </summary>
        private List<GameObject>            _listGeneratedObject = new List<GameObject>();

        public bool IsPositifDirection
        {
            get { return _isPositifDirection; }
            set { _isPositifDirection = value; }
        }
        void Start()
        {
            GenerateNotes();
        }
        void Update()
        {
            // The check runs until the verse has played once. Example: landscape, positive
            // direction, touch area at x = 0 and offset 1.6 means the verse triggers once the
            // pointer's x reaches -1.6 or more.
            if (!_hasVersePlay)
            {
                bool isActionTrigger;
                if (_isLandscape)
                {
                    if (IsPositifDirection)
                    {
                        isActionTrigger = _firstPointer.transform.position.x >= _touchArea.position.x - _offset;
                    }
                    else
                    {
                        isActionTrigger = _firstPointer.transform.position.x <= _touchArea.position.x + _offset;
                    }
                }
                else
                {
                    if (IsPositifDirection)
                    {
                        isActionTrigger = _firstPointer.transform.position.y >= _touchArea.position.y - _offset;
                    }
                    else
                    {
                        isActionTrigger = _firstPointer.transform.position.y <= _touchArea.position.y + _offset;
                    }
                }
                if (isActionTrigger)
                {
                    Singleton<AudioManager>.Instance.PlaySFX(_suratAudio, false);
                    _hasVersePlay = true;
                }
            }
        }

        void OnDestroy()
        {
            _data               = null;
            _noteHolder         = null;
            _notePrefab         = null;
            _noteHoldPrefab     = null;
            _holdPrefab         = null;
            _firstPointer       = null;
            _touchArea          = null;
            _suratAudio         = null;
            _listGeneratedObject = null;
        }

        public void GenerateNotes()
        {
            // Children are removed before anything else so a repeated call does not leave the
            // previous notes under the holder or in the list.
            ClearChild();
            var levelConfig = _data;
            // AdjustListNotePosition negates a copy, so calling GenerateNotes again on the same
            // data gives the same positions.
            var datas = levelConfig.NoteDataList;
            datas = AdjustListNotePosition(datas);
            // Direction only flips the sign of the configured speed, and orientation picks the
            // axis it moves along. Example: speed 3 with negative direction in portrait gives a
            // velocity of (0, -3, 0).
            var s = _isPositifDirection ? levelConfig.Speed : levelConfig.Speed * -1f;
            _speed = _isLandscape == false ? new Vector3(0f, s, 0f) : new Vector3(s, 0f, 0f);
            _offset = levelConfig.Offset;
            _suratAudio = levelConfig.SuratAudio;

            GameObject n;
            Vector3 pos;
            int idx = 0;
            int idxParent = -1;

            for (int i = 0; i < datas.Count; i++)
            {
                // A hold entry changes the object spawned just before it: that note is flagged as
                // a hold and takes the hold prefab's sprite. Every hold entry therefore needs an
                // earlier entry in the list.
                if (datas[i].IsHold)
                {
                    _listGeneratedObject[_listGeneratedObject.Count - 1].GetComponent<Note>().IsHold = true;//IsHoldNote
                    pos = GetSpawnPosition(datas[i].Position);
                    n = Instantiate(_noteHoldPrefab, pos, Quaternion.identity);
                    n.GetComponentInChildren<UnityEngine.UI.Text>().text = (idx).ToString();
                    _listGeneratedObject[_listGeneratedObject.Count - 1].GetComponent<UnityEngine.UI.Image>().sprite = n.GetComponent<UnityEngine.UI.Image>().sprite;
                }
                else
                {
                    pos = GetSpawnPosition(datas[i].Position);
                    n = Instantiate(_notePrefab, pos, Quaternion.identity);
                    n.GetComponentInChildren<UnityEngine.UI.Text>().text = (idx).ToString();
                }

                n.name = i.ToString();
                n.GetComponent<Mover>().SetVelocity(_speed);
                n.GetComponent<Note>().IsHold = datas[i].IsHold;
                n.transform.parent = _noteHolder;
                _listGeneratedObject.Add(n);
                idx++;
                idxParent++;
                // The pointer's velocity is set once, when the first object is added, so it moves
                // with the notes.
                if (_listGeneratedObject.Count == 1)
                {
                    _firstPointer.SetVelocity(_speed);
                }
            }
            Debug.LogFormat("Total Note : {0}", idx);
            // Every object is moved by the same offset, so the spacing between notes stays the
            // same while the first note sits on the pointer. Example: pointer at x = -5 and first
            // note at x = 2 gives a shift of -7, which applies to all notes. This step needs at
            // least one generated note.
            var dif = _firstPointer.transform.position - _listGeneratedObject[0].transform.position;
            for (int i = 0; i < _listGeneratedObject.Count; i++)
            {
                _listGeneratedObject[i].transform.position += dif;
            }
        }

        /// <summary>
        /// Positions are negated only when the direction is positive. This mirrors the track so
        /// notes start on the side they move away from.
        /// </summary>
        private List<NoteData> AdjustListNotePosition(List<NoteData> notes)
        {
            notes = new List<NoteData>(notes);
            for (int i = 0; i < notes.Count; i++)
            {
                if (_isPositifDirection)
                {
                    notes[i] = new NoteData(notes[i].Position * -1f, notes[i].IsHold);
                }
                else
                {
                    // The direction flag is the same for every entry, so leaving on the first pass
                    // returns the copy unchanged.
                    break;
                }
            }
            return notes;
        }

        private void ClearChild()
        {
            int count = _noteHolder.childCount;
            // Destroying the child at index 0 moves the next child into that index, so taking
            // index 0 each time, up to the starting count, removes all children.
            for (int i = 0; i < count; i++)
            {
                var child = _noteHolder.GetChild(0).gameObject;
                DestroyImmediate(child);
            }
            _listGeneratedObject.Clear();
        }

        /// <summary>
        /// Spawns one hold bar at the end point, sized to span from start to end. It moves at the
        /// note speed, uses the given sorting order, and is added to the generated list.
        /// </summary>
        private void GenerateHoldTap(float startPoint, float endPoint, int sortOrder)
        {
            var pos = GetSpawnPosition(endPoint);
    
            var ht = Instantiate(_holdPrefab, pos, Quaternion.identity);
            ht.transform.localScale = GetHoldTapScale(ht.transform, startPoint, endPoint);
            ht.GetComponent<Mover>().SetVelocity(_speed);
            ht.GetComponent<Note>().IsHold = true;
            ht.transform.parent = _noteHolder;
            ht.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
            _listGeneratedObject.Add(ht);
        }

        public Vector3 GetHoldTapScale(Transform holdTap, float startPoint, float endPoint)
        {
            // The bar's length along the travel axis is the distance between the two points times
            // the pixels-per-unit factor. Example: points 2 and 5 with a factor of 100 give 300.
            // The other two scale axes keep the transform's current values.
            var pos = Mathf.Abs(startPoint - endPoint) * _holdTapPixelPerUnit;
    
            return _isLandscape == false ? new Vector3(holdTap.localScale.x, pos, holdTap.localScale.z) :
                                        new Vector3(pos, holdTap.localScale.y, holdTap.localScale.z);
        }

        /// <summary>
        /// Converts a single track coordinate into a position on the travel axis, with the other
        /// coordinates set to zero.
        /// </summary>
        private Vector3 GetSpawnPosition(float floatPos)
        {
            return _isLandscape == false ? new Vector3(0f, floatPos, 0f): new Vector3(floatPos, 0f, 0f);
        }
    
    }
}
