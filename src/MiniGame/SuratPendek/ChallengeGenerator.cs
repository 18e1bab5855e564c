/*
 * Builds a tap-and-hold rhythm track from a LevelConfiguration, turning each NoteData into a
 * moving note on a horizontal line under _noteHolder. A hold entry turns the previous note into a
 * hold start and adds a stretched hold bar plus an end note. All objects are then shifted so the
 * first note sits on _firstPointer, which moves with them; the verse audio starts when that
 * pointer comes within _offset of the touch point. The maximum score is fixed at 10000 and split
 * evenly across the note count, and the result panel opens two seconds after the holder has no
 * children left.
 */
using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.MiniGame.SuratPendek
{
	public class ChallengeGenerator : BaseGameManager
	{
		[SerializeField][Header("Super Game Manager")] private string _level;

		[SerializeField]
		private Transform _noteHolder;
		[SerializeField]
		private Transform _touchManagerTransform;

		[SerializeField]
		private GameObject _notePrefab;
		[SerializeField]
		private GameObject _noteHoldPrefab;
		[SerializeField]
		private GameObject _holdPrefab;
		[SerializeField]
		private Mover _firstPointer;
		[SerializeField]
		private string _fileName;

		[SerializeField]
		private int _defaultScorePerTap = 100;

		[SerializeField]
		private Vector3 _speed;

		[SerializeField]
		private float _holdTapPixelPerUnit;

		[SerializeField]
		private bool _isPositifDirection;

		[SerializeField]
		private LevelConfiguration _defaultConfiguration;

		[SerializeField]
		private UIStarTracker _starTracker;

		[SerializeField]
		private DefaultScoreView _score;

		private NormalScoringSystem _scoringSystem;
		private List<GameObject> _listGeneratedObject = new List<GameObject>();

		/// <summary>
		/// Distance before the touch point at which the verse audio starts; GenerateNotes replaces
		/// it with the configured value.
		/// </summary>
		private float _offset = 1.6f;
		private AudioDetail _suratAudio;

		private bool _isNextScene;

		/// <summary>
		/// Ensures the verse audio starts only once per run.
		/// </summary>
		private bool _hasVersePlay = false;

		private string _totalNoteKey = "TotalNote";
		public int DefaultScorePerTap => _defaultScorePerTap;
		public float Speed => _speed.x;
		public bool IsPositifDirection
		{
			get => _isPositifDirection;
			set => _isPositifDirection = value;
		}

		public float HoldTapPixelPerUnit
		{
			get => _holdTapPixelPerUnit;
			set => _holdTapPixelPerUnit = value;
		}

		public Transform NoteHolder
		{
			get => _noteHolder;
			set => _noteHolder = value;
		}

        protected override void Awake()
        {
            base.Awake();
			// A NormalScoringSystem must sit on the same object.
			_scoringSystem = GetComponent<NormalScoringSystem>();
		}

        protected override void OnStart()
		{
			// Read before GenerateNotes, because GetHoldTapScale multiplies each hold bar's length
			// by this value.
			_holdTapPixelPerUnit = _holdPrefab.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
			GenerateNotes();
			_score.Score = _scoringSystem.Score;
			_score.UpdateView();
		}

		public void GenerateNotes()
		{
			ClearChild();
			// A missing configuration, or one of another type, since the cast uses as, falls back
			// to the inspector default.
			LevelConfiguration configuration = GameData.Instance.LevelConfiguration as LevelConfiguration;

			if (configuration == null)
			{
				Debug.LogWarning("Use Default Configuration");
				configuration = _defaultConfiguration;
			}

			List<NoteData> datas = configuration.NoteDataList;
			// The positions are negated on a copy, so the shared configuration keeps its values and
			// repeated generation from it gives the same result.
			datas = AdjustListNotePosition(datas);
			// The configured speed keeps its sign in the positive direction and is negated
			// otherwise, so a speed of 3 becomes a velocity of -3.
			float postiveSpeed = _isPositifDirection ? configuration.Speed : configuration.Speed * -1f;
			_speed = new Vector3(postiveSpeed, 0, 0);
			_offset = configuration.Offset;
			_suratAudio = configuration.SuratAudio;

			GameObject clone;
			Vector3 spawnPosition;
			int totalNote = 0;
			int lastSortingValue = -1;

			for (int i = 0; i < datas.Count; i++)
			{
				// A hold entry closes the note made from the entry just before it, so it needs an
				// earlier entry.
				if (datas[i].IsHold)
				{
					_listGeneratedObject[_listGeneratedObject.Count - 1].GetComponent<Note>().IsHold = true;
					// The bar is drawn two sorting steps below the current counter, so it stays
					// behind the notes at both of its ends.
					GenerateHoldTap(datas[i - 1].Position, datas[i].Position, lastSortingValue - 2);
					// Together with the increment below, this counts a hold pair as one note, so
					// the entries tap, tap, hold give a total of 2.
					totalNote--;
					spawnPosition = GetSpawnPosition(datas[i].Position);
					clone = Instantiate(_noteHoldPrefab, spawnPosition, Quaternion.identity);
					// After the bar is added, Count - 2 is the hold's start note, which takes on
					// the end-note prefab's sprite.
					_listGeneratedObject[_listGeneratedObject.Count - 2].GetComponent<SpriteRenderer>().sprite = clone.GetComponent<SpriteRenderer>().sprite;
				}
				else
				{
					spawnPosition = GetSpawnPosition(datas[i].Position);
					clone = Instantiate(_notePrefab, spawnPosition, Quaternion.identity);
				}
				clone.name = i.ToString();
				clone.GetComponent<Mover>().SetVelocity(_speed);
				clone.GetComponent<Note>().IsHold = datas[i].IsHold;
				clone.transform.parent = _noteHolder;
				// The first note's prefab sorting order seeds the counter, and each later note
				// gets the next value.
				if (i == 0)
				{
					lastSortingValue = clone.GetComponent<SpriteRenderer>().sortingOrder;
				}
				else
				{
					clone.GetComponent<SpriteRenderer>().sortingOrder = lastSortingValue;
				}
				_listGeneratedObject.Add(clone);
				totalNote++;
				lastSortingValue++;
				// The pointer starts moving when the first note is created, at the same velocity.
				if (_listGeneratedObject.Count == 1)
				{
					_firstPointer.SetVelocity(_speed);
				}
			}

		    Debug.LogFormat("Total Note : {0}", totalNote);
			_scoringSystem.MaxScore = 10000;
			// Integer division: 30 notes give 333 points per tap, 9990 in total.
			_defaultScorePerTap = (_scoringSystem.MaxScore / totalNote);
            _starTracker.InitView(_scoringSystem);

			// Place note after calculate max score
			Vector3 offset = _firstPointer.transform.position - _listGeneratedObject[0].transform.position;
			for (int i = 0; i < _listGeneratedObject.Count; i++)
			{
				_listGeneratedObject[i].transform.position += offset;
			}
		}
		protected override void Update()
		{
             base.Update();
            // _isNextScene makes the result coroutine start only once after the holder empties.
            if (_noteHolder.childCount <= 0 && !_isNextScene)
			{
				_isNextScene = true;
				StartCoroutine(DoShowResult( _scoringSystem.GetResultScore(), _scoringSystem.GetStar() ));
			}
			if (!_hasVersePlay)
			{
				bool isPassed;
				if (IsPositifDirection)
				{
					// Moving right, the audio starts once the pointer reaches the touch x minus
					// _offset, so a touch point at 0 with an offset of 1.6 triggers it at -1.6.
					isPassed = _firstPointer.transform.position.x >= _touchManagerTransform.position.x - _offset;
				}
				else
				{
					isPassed = _firstPointer.transform.position.x <= _touchManagerTransform.position.x + _offset;
				}
				if (isPassed)
				{
					AudioManager.Instance.PlaySFX(_suratAudio, false);
					_hasVersePlay = true;
				}
			}
		}

		protected override void OnPaused()
		{
			base.OnPaused();
		}

		protected override void OnResumed()
		{
			base.OnResumed();
		}

		protected override void OnExit()
		{
			// Sound stops first; then every note still alive is halted, and destroyed ones are
			// skipped by the null check.
			AudioManager.Instance.StopAllSFX();
			base.OnExit();
			for (int i = 0; i < _listGeneratedObject.Count; i++)
			{
				if (_listGeneratedObject[ i ] != null )
				{
					_listGeneratedObject[ i ].GetComponent<Mover >().SetVelocity(Vector3.zero );
				}
			}
			AudioManager.Instance.StopSFX(_suratAudio);
		}

		private void ClearChild()
		{
			// The child count is captured at the start and child 0 is always removed, because
			// DestroyImmediate takes it out of the holder at once and the rest shift down.
			for (int i = _noteHolder.childCount, j = 0; j < i; j++)
			{
				var child = _noteHolder.GetChild(0).gameObject;
				DestroyImmediate(child);
			}
			_listGeneratedObject.Clear();
		}

        private List<NoteData> AdjustListNotePosition(List<NoteData> notes)
        {
			// The copy gets new NoteData objects in place of negated entries, so the
			// configuration's list and entries stay unchanged.
			notes = new List<NoteData>(notes);
			for (int i = 0; i < notes.Count; i++)
			{
				if (_isPositifDirection)
				{
					notes[ i ] = new NoteData(notes[ i ].Position * -1f, notes[ i ].IsHold);
				}
				else
				{
					// The direction never changes inside the loop, so in the negative direction
					// the positions are returned as they are.
					break;
				}
			}

			return notes;
		}

		private void GenerateHoldTap(float startPoint, float endPoint, int sortOrder)
		{
			// The bar is centred on the hold's end point, and its width comes from the distance to
			// the start point.
			var point = GetSpawnPosition(endPoint);

			var newHoldTap = Instantiate(_holdPrefab, point, Quaternion.identity);
			newHoldTap.transform.localScale = GetHoldTapScale(newHoldTap.transform, startPoint, endPoint);
			newHoldTap.GetComponent<Mover>().SetVelocity(_speed);
			newHoldTap.GetComponent<Note>().IsHold = true;
			newHoldTap.transform.parent = _noteHolder;
			newHoldTap.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;

			_listGeneratedObject.Add(newHoldTap);
		}

		private Vector3 GetSpawnPosition(float floatPos)
		{
			return new Vector3(floatPos, 0f, 0f);
		}

		private void CalculateMaxScore()
		{
			int totalNote = 0;
			int totalHold = 0;
			foreach (Transform child in _noteHolder)
			{
				if (child.CompareTag("Note"))
				{
					totalNote++;
				}
				else if (child.CompareTag("Hold"))
				{
					totalHold++;
				}
			}

			Debug.LogFormat("Found, Note : {0}, Hold : {1}", totalNote, totalHold);

			_scoringSystem.MaxScore = (totalNote - totalHold) * _defaultScorePerTap;
		}

		private IEnumerator DoShowResult(int score, int star)
		{
			// After two seconds the music fades, the verse stops and the result panel opens.
			yield return new WaitForSeconds(2f);

			AudioManager.Instance.FadeBGM(0.5f, 0.5f, null);

			AudioManager.Instance.StopSFX(_suratAudio);

			ShowResultPanel(score, star);
		}


		public void UpdateScore(int score)
		{
			_scoringSystem.AddScore(score);
			_score.Score = _scoringSystem.Score;
			_score.UpdateView();

			// The slider shows the fraction of the maximum reached, so 5000 of 10000 gives 0.5.
			_starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);
		}

		public Vector3 GetHoldTapScale(Transform holdTap, float startPoint, float endPoint)
		{
			// Scale grows with the distance between the points, so a start of 2, an end of 5 and
			// 100 pixels per unit give an x scale of 300.
			float newScale = Mathf.Abs(startPoint - endPoint) * _holdTapPixelPerUnit;
			return new Vector3(newScale, holdTap.localScale.y, holdTap.localScale.z);
		}

		public void SetSuratVolume(float volume)
		{
			AudioManager.Instance.SetVolumeSFX(_suratAudio, volume);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			_noteHolder = null;
			_touchManagerTransform = null;
			_notePrefab = null;
			_noteHoldPrefab = null;
			_holdPrefab = null;
			_firstPointer = null;
			_defaultConfiguration = null;
			_starTracker = null;
			_score = null;
			_scoringSystem = null;
			_listGeneratedObject = null;
			_suratAudio = null;
		}
    }
}
