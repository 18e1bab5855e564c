/*
 * Judges player input against notes that pass through this object's 2D trigger. Objects entering
 * the trigger are queued in arrival order. A press takes the oldest one and grades a tap by its
 * horizontal distance from the centre, or starts a hold. While a hold lasts, Update takes the bar
 * and end pieces from the queue and shrinks the bar. Release, or the end piece leaving, grades the
 * hold. An object leaving without being tapped counts as a miss. Hold handling reads the challenge
 * generator's note holder by child index, expecting the bar and the end of a hold at indices 1 and
 * 2.
 */
using System.Collections.Generic;
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.SuratPendek
{
    [RequireComponent(typeof(TouchView))]
    public class TouchManager : MonoBehaviour
    {

        public enum Status
        {
            Perfect,
            Great,
            Bad,
            Miss
        }

        [SerializeField]
        private ChallengeGenerator  _challengeGenerator;
        [SerializeField]
        private LayerMask           _mask;
        [SerializeField]
        private TapStatus           _tapStatus;
        [SerializeField]
        private CircleAnimatorController _circleAC;
        [SerializeField]
        private DrumKitAnimatorController _drumAC;
        [SerializeField]
        private AudioDetail         _missAudio;
        [SerializeField]
        private Sprite              _onHoldSprite;
        [SerializeField]
        private GameObject          _perfectAndGreatParticle;

        /// <summary>
        /// Tap thresholds are fractions of the distance measured when the first note entered the
        /// trigger. Example: with a distance of 1.5, a gap under 0.495 is Perfect and under 0.99 is
        /// Great.
        /// </summary>
        [Range(0f, 1f)][Space(1f)]
        [Header("Status Hit Threshold")]
        [SerializeField]
        private float                       _perfectThreshold = 0.33f;
        [SerializeField]
        [Range(0f, 1f)]
        private float                       _greatThreshold = 0.66f;
        /// <summary>
        /// Hold thresholds are fractions of the hold's full length. The held distance must be more
        /// than 90 percent of it for Perfect and more than 70 percent for Great.
        /// </summary>
        [Space(1f)]
        [Range(0f, 1f)]
        [Header("Status Hit Threshold")]
        [SerializeField]
        private float                       _perfectHoldThreshold = 0.9f;
        [SerializeField]
        [Range(0f, 1f)]
        private float                       _greatHoldThreshold = 0.7f;

        private TouchView                   _myTouchView;
        private Queue<GameObject>           _noteQueue = new Queue<GameObject>();
        private bool                        _isPointerDown;
        /// <summary>
        /// The -1 value marks "not measured yet". The first object to enter sets it once, and every
        /// later tap is graded against it.
        /// </summary>
        private float                       _rangeFromFirstNoteCollideToCenterTap = -1f;
        private Vector3                     _startHoldPosition;
        private Vector3                     _endHoldPosition;

        private Vector3                     _actualStartHoldPosition;
        private Vector3                     _actualEndHoldPosition;

        private Vector3                     _targetScale;

        private bool                        _isHold;
        private Transform                   _holder;
        private GameObject                  _endHolder;
        private float                       _lerpCounter;

        private float                       _holdWidth;

        /// <summary>
        /// A trigger exit by this object is ignored, so a note that was already tapped is not also
        /// counted as a miss.
        /// </summary>
        private GameObject                  _tappedNote;

        void Awake()
        {
            _myTouchView       = GetComponent<TouchView>();
            _targetScale       = new Vector3(0f, 1f, 1f);
            _perfectAndGreatParticle.SetActive(false);
        }

        void Start()
        {
            _tapStatus.HideTapStatus();
        }

        void Update()
        {
            if (_isHold)
            {
                // The hold bar is the next object in the queue after the tapped start. Its
                // starting width is its horizontal distance to this object.
                if (_holder == null)
                {
                    if (_noteQueue.Count > 0)
                    {
                        _holder = _noteQueue.Dequeue().transform;

                        float posSpawn = _holder.position.x;
                        float pointerPosX = transform.position.x;
                        _holdWidth = Mathf.Abs(posSpawn - pointerPosX);
                        _holder.transform.localScale = _challengeGenerator.GetHoldTapScale(_holder, posSpawn, pointerPosX);
                        _lerpCounter = 0f;
                    }
                }
                else
                {
                    if (_isPointerDown)
                    {
                        // The counter adds up how far the notes have moved while the pointer is
                        // held, and the bar is shortened by that amount. Example: width 3 at speed
                        // 2 after 0.5 s gives a counter of 1, so the bar's length becomes 2 times
                        // the pixels-per-unit factor.
                        _lerpCounter += (Time.deltaTime * Mathf.Abs(_challengeGenerator.Speed));
                        var len = (_holdWidth - (_lerpCounter)) * _challengeGenerator.HoldTapPixelPerUnit;
                        _holder.localScale = new Vector3(len, _holder.localScale.y, _holder.localScale.z);
                        // Once the bar is in place, the next queued object becomes the hold's end
                        // piece.
                        if(_endHolder == null)
                        {
                            if (_noteQueue.Count > 0)
                            {
                                _endHolder = _noteQueue.Dequeue();
                                _endHoldPosition = _endHolder.transform.position;
                            }
                        }
                    }
                }
            }
        }

        void OnDestroy()
        {
            _challengeGenerator          = null;
            _tapStatus                   = null;
            _circleAC                    = null;
            _drumAC                      = null;
            _missAudio                   = null;
            _onHoldSprite                = null;
            _perfectAndGreatParticle     = null;
            _myTouchView                 = null;
            _noteQueue                   = null;
            _holder                      = null;
            _endHolder                   = null;
            _tappedNote                  = null;
        }

        private void UpdateScore(int score)
        {
            _challengeGenerator.UpdateScore(score);
        }
        void OnTriggerEnter2D(Collider2D other)
        {
            // The current hold bar is not queued again, so it cannot be taken as the next tap
            // target.
            if(_holder != other.gameObject.transform)
            {
                if (_rangeFromFirstNoteCollideToCenterTap < 0f)
                {
                    var dif = (other.gameObject.transform.position - transform.position);
                    _rangeFromFirstNoteCollideToCenterTap = Mathf.Abs(dif.x);
                }
                _noteQueue.Enqueue(other.gameObject);
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (_tappedNote == other.gameObject)
                return;

            // If a hold's end piece is already known, an exit ends the hold the same way a release
            // does: it is graded, its pieces are destroyed, and they are removed from the queue.
            if (_endHolder != null) //IsHoldnote
            {
                CalculateHoldTapScore();
                if (_holder != null)
                {
                    Destroy(_holder.gameObject);
                }
                RemoveNoteFromQueue(_endHolder);
                Destroy(_endHolder);
                _holder = null;
                _endHolder = null;
                _isHold = false;
            }
            else  // Anticipate if user not tapping the note, thus MISS
            {
                Singleton<AudioManager>.Instance.PlaySFX(_missAudio, false);

                _myTouchView.UpdateView(false);
                _challengeGenerator.SetSuratVolume(0.5f);
                _tapStatus.ShowTapStatus(TouchManager.Status.Miss);
                _circleAC.Miss();
                Debug.LogFormat("Note Queue : {0}, Child Count : {1} ", _noteQueue.Count, _challengeGenerator.NoteHolder.childCount);
                // The missed note is the head of the queue, which may not be the object that just
                // left. If that note is a hold start and the holder has more than two children,
                // the bar and end at indices 1 and 2 are cleared with it. Otherwise a hold start
                // is only deactivated.
                if (_noteQueue.Count > 0)
                {
                    var note = _noteQueue.Dequeue();
                    note.SetActive(false);
                    Debug.LogFormat("destroy note {0}", note.name);
                    if (note.GetComponent<Note>().IsHold)
                    {
                        if (_challengeGenerator.NoteHolder.childCount > 2)
                        {
                            var hold = _challengeGenerator.NoteHolder.GetChild(1).gameObject;
                            var endHold = _challengeGenerator.NoteHolder.GetChild(2).gameObject;
                            RemoveNoteFromQueue(hold, endHold);
                            hold.SetActive(false); 
                            endHold.SetActive(false);
                            Destroy(note);
                            Destroy(hold);
                            Destroy(endHold);
                        }
                    }
                    else
                        Destroy(note);
                }
            }
        }

        public void OnPointerDown()
        {
            _drumAC.Hit();
            _isPointerDown = true;
            // With an empty queue, a press only plays the drum animation and sets the pointer
            // flag.
            if (_noteQueue.Count > 0)
            {
                _tappedNote = _noteQueue.Dequeue();
                CheckForHit(_tappedNote);
            }
        }

        public void OnPointerUp()
        {
            if (_endHolder != null)
            {
                CalculateHoldTapScore();
                Destroy(_holder.gameObject);
                Destroy(_endHolder);
                RemoveNoteFromQueue(_endHolder);
                _holder = null;
                _endHolder = null;
            }
            else
            {
                if(_holder != null)
                {
                    _endHolder = _challengeGenerator.NoteHolder.GetChild(1).gameObject;
                    CalculateHoldTapScore();
                    RemoveNoteFromQueue(_endHolder, _challengeGenerator.NoteHolder.GetChild(0).gameObject);
                    Destroy(_challengeGenerator.NoteHolder.GetChild(0).gameObject);
                    Destroy(_endHolder);
                    _holder = null;
                    _endHolder = null;
                }
            }

            // Both flags are reset on every release, so a new press is needed to start another
            // hold.
            _isPointerDown = false;
            _isHold = false;
        }

        private float GetPercentageScore(TouchManager.Status tapStatus)
        {
            switch (tapStatus)
            {
                case TouchManager.Status.Perfect:
                    return 1f;
                case TouchManager.Status.Great:
                    return .5f;
            }
            // Any status other than Perfect and Great, including Bad and Miss, gives 10 percent.
            // With a default of 100 per tap, the scores are 100, 50 and 10.
            return 0.1f;
        }

        private void CalculateHoldTapScore()
        {
            // The held distance runs from the recorded start position to the end piece's current
            // position, and it is divided by the hold's full length. Example: a full length of 4
            // and a held distance of 3.8 give 0.95, which is Perfect.
            var playerHoldRange = _endHolder.transform.position - _startHoldPosition;
            var actualHoldRange = _actualEndHoldPosition - _actualStartHoldPosition;
            var percentage = playerHoldRange.magnitude / actualHoldRange.magnitude;
            Debug.LogFormat("percentage : {0}, playerHoldRange : {1}, actualHoldRange : {2}", percentage, playerHoldRange.magnitude, actualHoldRange.magnitude);
            TouchManager.Status tapStatus;
            if (percentage > _perfectHoldThreshold)
            {
                tapStatus = TouchManager.Status.Perfect;
            }
            else if (percentage > _greatHoldThreshold)
            {
                tapStatus = TouchManager.Status.Great;
            }
            else
            {
                tapStatus = TouchManager.Status.Bad;
            }

            var percentageScore = GetPercentageScore(tapStatus);
            _myTouchView.UpdateView(true);
            _challengeGenerator.SetSuratVolume(1f);
            UpdateScore((int)(_challengeGenerator.DefaultScorePerTap * percentageScore));
            _tapStatus.ShowTapStatus(tapStatus);
            _circleAC.Hit();
            _drumAC.Hit();
        }

        private void CheckForHit(GameObject tapObject)
        {
            //altervatively to determine score, could be measure the distance between
            // both of the objects, but will have difference value if both objects 
            // are different : eq size.
            if (tapObject != null && tapObject.GetComponent<Note>().IsHold)
            {
                _isHold = true;
                _actualStartHoldPosition = tapObject.transform.position;
                _actualEndHoldPosition = _challengeGenerator.NoteHolder.GetChild(2).position;
                _challengeGenerator.NoteHolder.GetChild(1).GetComponent<SpriteRenderer>().sprite = _onHoldSprite;
                _startHoldPosition = _actualEndHoldPosition;
                Destroy(tapObject);
            }
            else
            {
                var dif = (tapObject.transform.position - transform.position);
                // Only the x distance to the centre is compared with the thresholds.
                var difAbs = Mathf.Abs(dif.x);
                TouchManager.Status tapStatus;
                if (difAbs < (_rangeFromFirstNoteCollideToCenterTap * _perfectThreshold))
                {
                    tapStatus = TouchManager.Status.Perfect;
                    PlayPlayAndGreatParticle();
                }
                else if(difAbs < (_rangeFromFirstNoteCollideToCenterTap * _greatThreshold))
                {
                    tapStatus = TouchManager.Status.Great;
                    PlayPlayAndGreatParticle();
                }
                else
                {
                    tapStatus = TouchManager.Status.Bad;
                }
    
                var percentageScore = GetPercentageScore(tapStatus);
                _myTouchView.UpdateView(true);
                _challengeGenerator.SetSuratVolume(1f);
                UpdateScore((int)(_challengeGenerator.DefaultScorePerTap * percentageScore));
                _tapStatus.ShowTapStatus(tapStatus);
                _circleAC.Hit();
                Destroy(tapObject);
            }
            
        }

        /// <summary>
        /// The queue is emptied into a list, the first match of each given object is removed, and
        /// the rest are queued again in their original order. Objects not in the queue are ignored.
        /// </summary>
        private void RemoveNoteFromQueue(params GameObject[] noteList)
        {
            List<GameObject> list = new List<GameObject>();
            while(_noteQueue.Count > 0)
            {
                list.Add(_noteQueue.Dequeue());
            }
            foreach (var item in noteList)
	        {
                list.Remove(item);
	        }
            foreach (var item in list)
	        {
                _noteQueue.Enqueue(item);                
	        }
        }

        private void PlayPlayAndGreatParticle()
        {
            // Turning the particle object off and then on re-enables it even when it is already
            // active, so its on-enable behaviour starts again for each good hit.
            _perfectAndGreatParticle.SetActive(false);
            _perfectAndGreatParticle.SetActive(true);
        }
    }
}
