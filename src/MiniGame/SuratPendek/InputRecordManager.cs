/*
 * Records a note chart from the keyboard while this object rises at a steady speed and the verse
 * audio plays, storing its current y as each entry's position. A small state machine handles
 * input: holding Left Control records a plain entry, releasing it records a hold entry, and Space
 * records one plain tap. The recorded list, exposed through InputInfo, uses the pairing
 * ChallengeGenerator reads, where a hold entry follows the entry that starts it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.SuratPendek
{
    public class InputRecordManager : MonoBehaviour
    {
        [SerializeField]
        private Text _inputStateText;

        [SerializeField]
        private float _speed;

        [SerializeField]
        private AudioDetail _suratAudio;

        [SerializeField]
        private KeyboardState _state;
        private List<NoteData> _inputInfo = new List<NoteData>();

        private Rigidbody2D _myRigidbody;
        private AudioSource _mySource;

        private int _holdCounter;
        private const int _thresholdHoldDetection = 15;

        public List<NoteData> InputInfo
        {
            get => _inputInfo;
            set => _inputInfo = value;
        }

        public float Speed
        {
            get => _speed;
            set => _speed = value;
        }

        public AudioDetail SuratAudio
        {
            get => _suratAudio;
            set => _suratAudio = value;
        }

        public enum KeyboardState
        {
            Idle,
            Hold,
            OnePress
        }

        private void Awake()
        {
            _myRigidbody = GetComponent<Rigidbody2D>();
            _mySource = GetComponent<AudioSource>();
        }

        private void Start()
        {
            // With a speed of 2, y grows by 2 each second, so a press made 3 seconds in is
            // recorded 6 units above the starting y.
            _myRigidbody.velocity = Vector2.up * _speed;
            StartCoroutine(PlayVerse());
        }

        private void Update()
        {
            if (_state == KeyboardState.Idle)
            {
                // GetKey checks whether the key is held, not just pressed, so Hold starts on any
                // idle frame with Left Control down.
                if (Input.GetKey(KeyCode.LeftControl))
                {
                    _state = KeyboardState.Hold;
                    AddData(false);
                }
                else if (Input.GetKeyDown(KeyCode.Space))
                {
                    _state = KeyboardState.OnePress;
                    AddData(false);
                }
            }
            else if (_state == KeyboardState.Hold)
            {
                if (Input.GetKeyUp(KeyCode.LeftControl))
                {
                    _state = KeyboardState.Idle;
                    AddData(true);
                }
            }
            else if (_state == KeyboardState.OnePress)
            {
                // Staying in OnePress until Space is released stops one long press from recording
                // several taps.
                if (Input.GetKeyUp(KeyCode.Space))
                {
                    _state = KeyboardState.Idle;
                }
            }
            _inputStateText.text = _state.ToString();
        }

        private void OnDestroy()
        {
            _inputStateText = null;
            _suratAudio = null;
            _inputInfo = null;
            _myRigidbody = null;
            _mySource = null;
        }

        private void AddData(bool isHold)
        {
           _inputInfo.Add(new NoteData(transform.position.y, isHold));
        }

        private IEnumerator PlayVerse()
        {
            // The audio starts one second after recording begins, so every recorded position
            // includes that lead.
            yield return new WaitForSeconds(1f);

            _mySource.clip = _suratAudio.Clip;
            _mySource.volume = _suratAudio.Volume;
            _mySource.Play();
        }
    }
}
