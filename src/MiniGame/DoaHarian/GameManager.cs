/*
 * Runs a drag-and-drop verse puzzle. InitView lays out answer rows and spawn points from a
 * LevelConfiguration. After the countdown, GeneratePuzzle builds one drop zone and one matching
 * piece per verse fragment, shuffles the pieces, locks those beyond the spawn point count in place
 * as clues and moves the rest onto spawn points. CheckForValidation starts Validate once every
 * zone holds a piece, and Validate scores placements in zone order, stopping at the first wrong
 * one. A full solution plays the translation and shows the result; otherwise misplaced pieces go
 * back to the spawn points and play resumes.
 */
using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.DoaHarian
{
	public class GameManager : BaseGameManager {
		[SerializeField, Header("Super Game Manager")] string _level = string.Empty;

		/// <summary>
		/// Drag phase recorded through ChangeDragStateTo and read through CurrentState; this class
		/// itself only resets it to Idle in Awake.
		/// </summary>
		public enum DragState {
			Idle,
			PointerDown,
			PointerUp,
			Drag,
			Swap
		}
		[SerializeField] DragState _currentState;
		public DragState CurrentState{
			get { return _currentState; }
		}
		//---------------------------Variables

		[SerializeField] RectTransform _dropZonePanel;
		[SerializeField] RectTransform _columnAnswer;
		[SerializeField] RectTransform _spawnPointHolder;
		[SerializeField] RectTransform _playAllVerseButton;
		[SerializeField] RectTransform _scoreHolder;
		[SerializeField] PlayVerseManager _playAllVerse;
		[SerializeField] Text _titleText;
		[SerializeField] Text _terjemahanTextHolder;
		[SerializeField] Color _clueColor = Color.white;
		[SerializeField] LevelConfiguration _defaultConfiguration;
		[SerializeField] DefaultScoreView _score;
		[SerializeField] Animator _aliAnim;

		[SerializeField, Header("Prefab")] GameObject _rowPrefab;
		[SerializeField] GameObject _headHolderPrefab;
		[SerializeField] GameObject _bodyHolderPrefab;
		[SerializeField] GameObject _tailHolderPrefab;
		[SerializeField] GameObject _dropZonePrefab;
		[SerializeField] GameObject _dragItemPrefab;
		[SerializeField] GameObject _spawnPointPrefab;

		[SerializeField, Header("Bonus Score FX")] GameObject _bonusScoreFX;
		[SerializeField] ParticleSystem _onCorrectFX;
		[SerializeField] ParticleSystem _onWrongFX;

		[SerializeField, Header("SFX")] AudioDetail _wrongSFX;

		BeethovenGoogleScoringSystem _scoringSystem;

		/// <summary>
		/// Filled once in Awake, so only buttons present then are toggled; entries are null-checked
		/// when toggled because cached buttons may have been destroyed.
		/// </summary>
		Button[] _buttonList; // store all buttons to deactive them while window is pop up

		/// <summary>
		/// Pieces locked in their correct zone, meaning clues plus pieces already scored;
		/// membership stops a second score and keeps their drag handler off in
		/// SetItemControllerActive.
		/// </summary>
		List<RectTransform> _notRemovedAnswer = new List<RectTransform>(); // check list if there any right merged answer already
		/// <summary>
		/// Shuffled pieces left in their own zone as pre-placed hints; they get no right symbol or
		/// correct effect when validated.
		/// </summary>
		List<RectTransform> _clueAnswerList = new List<RectTransform>();
		/// <summary>
		/// Piece i is the correct answer for drop zone _answerHolder[i], and both carry VerseID i.
		/// </summary>
		List<RectTransform> _answerList = new List<RectTransform>();
		List<RectTransform> _answerHolder = new List<RectTransform>();
		/// <summary>
		/// Spawn point containers; their count decides how many pieces the player must place.
		/// </summary>
		List<RectTransform> _pieceOfVerseHolder = new List<RectTransform>();
		/// <summary>
		/// Shuffled copy of _answerList. Indices below the spawn point count are player pieces and
		/// the rest are clues, e.g. 6 pieces and 4 spawn points give 4 movable pieces and 2 clues.
		/// </summary>
		RectTransform[] _generatedProblem;
		bool _isValidating = false;
		MiniGame1DragHandler _draggedItem, _clickedItem;
		Timer _totalTimeCounter;
		AudioDetail _terjemahanAudio;

		string _translation;

		public bool IsNewItem{ get; set; }
		private static bool _isNewItem;
		private static GameManager _instance;
		public static GameManager Instance {
			get { return _instance; }
		}

		//--------------------------- Override MonoBehaviour

		protected override void Awake () {
			base.Awake();

			// Instance is set here and cleared in OnDestroy, so other components reach this
			// manager only while it exists.
			_instance = this;
			_buttonList = FindObjectsOfType<Button>();
			_scoringSystem = GetComponent<BeethovenGoogleScoringSystem>();
			_currentState = DragState.Idle;
			_terjemahanTextHolder.gameObject.SetActive(false);
            _totalTimeCounter = GetComponent<Timer>();
		}
		protected override void OnStart () {
			InitView();
		}
		protected override void OnCountDownCompleted() {
			// The timer starts only after the puzzle is built, so countdown time is not part of
			// the time passed to CalculateEndScore.
			GeneratePuzzle();
			_totalTimeCounter.StartTimer();
		}
		protected override void OnPaused () {
			base.OnPaused();
			// A piece still being dragged when the game pauses is reset and its drag ended with no
			// event data.
			if(DragHandler.ItemDragged != null){
				_draggedItem = DragHandler.ItemDragged.GetComponent<MiniGame1DragHandler>();
				_draggedItem.ResetPosition();
				_draggedItem.OnEndDrag(null);
			}
		}
		protected override void OnResumed() {
			base.OnResumed();
		}
		protected override void OnDestroy() {
			// Drops every reference and clears the static Instance so nothing reaches a destroyed
			// manager through it.
			base.OnDestroy();
			_dropZonePanel = null;
			_columnAnswer = null;
			_spawnPointHolder = null;
			_playAllVerseButton = null;
			_scoreHolder = null;
			_playAllVerse = null;
			_titleText = null;
			_terjemahanTextHolder = null;
			_defaultConfiguration = null;
			_score = null;
			_aliAnim = null;
			_rowPrefab = null;
			_headHolderPrefab = null;
			_bodyHolderPrefab = null;
			_tailHolderPrefab = null;
			_dropZonePrefab = null;
			_dragItemPrefab = null;
			_spawnPointPrefab = null;
			_bonusScoreFX = null;
			_onCorrectFX = null;
			_onWrongFX = null;
			_wrongSFX = null;
			_scoringSystem = null;
			_buttonList = null;
			_generatedProblem = null;
			_notRemovedAnswer = null;
			_clueAnswerList = null;
			_answerList = null;
			_answerHolder = null;
			_pieceOfVerseHolder = null;
			_draggedItem = null;
			_clickedItem = null;
			_totalTimeCounter = null;
			_terjemahanAudio = null;
			_instance = null;
		}

		//---------------------------Custom Function

		bool IsAllAnswerHolderFilled(){
			// True when every drop zone has a DragHandler somewhere below it; with no zones it
			// returns true at once.
			for (int i = 0; i < _answerHolder.Count; i++) {
				RectTransform answerSlot = _answerHolder[i];
				if(answerSlot.GetComponentInChildren<DragHandler>() == null)
					return false;
			}
			return true;
		}
		/// <summary>
		/// Enables the given drag handler one frame later instead of immediately.
		/// </summary>
		IEnumerator WaitOneFrameToActiveDragHandler(MiniGame1DragHandler dragHandler){
			yield return null;
			dragHandler.enabled = true;
		}
		IEnumerator Validate(){
            _totalTimeCounter.StopTimer();
            AudioManager.Instance.FadeBGM(volume: 0.25f, duration: 0.5f);
			// A one-second pause, then stopping sound effects and waiting a frame, all come before
			// any verse playback.
			yield return new WaitForSeconds(1);
			AudioManager.Instance.StopAllSFX();
			yield return null;

			bool IsAnswerRight = true;

			int evaluatedAnswer = 0;
			List<bool> answerStatus = new List<bool>();
			// Zones are checked in index order; each correct piece plays its verse to the end
			// before the next zone is checked, and the first wrong piece ends the loop.
			for (int i = 0; i < _answerList.Count; i++) {
				RectTransform temp = _answerHolder[i];
				GameObject item = temp.GetComponentInChildren<DragHandler>().gameObject;
				PlayVerseManager tempPlayVerse = item.GetComponent<PlayVerseManager>();

				if(item.transform == _answerList[i]){
					RectTransform itemTransform = item.GetComponent<RectTransform>();
					evaluatedAnswer++;

					// Only pieces not yet locked score: the zone's MiniGame1SlotDropZone is
					// removed, the piece is locked and recorded so a later validation cannot score
					// it again. Clues are already in the list and never score.
					if(!_notRemovedAnswer.Contains(itemTransform)){
						_scoringSystem.StepCorrect();
						_score.Score = _scoringSystem.Score;
						_score.UpdateView();
						if(item.transform.parent.gameObject.GetComponent<MiniGame1SlotDropZone>() != null){
							Destroy(item.transform.parent.gameObject.GetComponent<MiniGame1SlotDropZone>());
						}
						SetSolutionNotMoveable(itemTransform);
						_notRemovedAnswer.Add(itemTransform);
					}
					if(!_clueAnswerList.Contains(itemTransform)){
						tempPlayVerse.ShowRightSymbol();
						Instantiate(_onCorrectFX, item.transform.position, _onCorrectFX.transform.rotation);
					}

					yield return StartCoroutine(item.GetComponent<PlayVerseManager>().DoPlayVerse());
				}else{
					// A wrong piece also counts as evaluated, so evaluatedAnswer is below the
					// total only when the loop broke before the last zone.
					AudioManager.Instance.PlaySFX(_wrongSFX);
					tempPlayVerse.ShowWrongSymbol();
					Instantiate(_onWrongFX, item.transform.position, _onWrongFX.transform.rotation);
					evaluatedAnswer++;
					yield return new WaitForSeconds(1);
					IsAnswerRight = false;
					break;
				}
			}
			// Per-zone status is gathered only in that case, e.g. pieces wrong in zones 1 and 3 of
			// 4 give [true, false, true, false].
			if(evaluatedAnswer < _answerList.Count){
				for (int i = 0; i < _answerList.Count; i++) {
					RectTransform temp = _answerHolder[i];
					GameObject item = temp.GetComponentInChildren<DragHandler>().gameObject;
					answerStatus.Add(item.transform == _answerList[i]);
				}
			}
			// On success the elapsed time feeds the end score, then the translation audio plays
			// while the animator's IsPraying flag is on and the text is typed out over the clip
			// length.
			if(IsAnswerRight){
                _totalTimeCounter.StopTimer();
                _scoringSystem.CalculateEndScore(_totalTimeCounter.GetCurrentTimer());
				_terjemahanTextHolder.gameObject.SetActive(true);

                PlayAliDoa(true);
				AudioManager.Instance.PlaySFX(_terjemahanAudio);
				StartCoroutine(AnimateTerjemahanText(_terjemahanAudio.Clip.length));
				yield return new WaitForSeconds(_terjemahanAudio.Clip.length);
				PlayAliDoa(false);

				yield return StartCoroutine(DoShowResult( _scoringSystem.GetResultScore(), _scoringSystem.GetStar()));
			}else{
				foreach (RectTransform item in _answerList) {
					item.GetComponentInChildren<PlayVerseManager>().DisableAllSymbol();
				}
				SetItemControllerActive(true);
				int counter = 0;
				// Misplaced pieces go to spawn points in zone order; with the example above, the
				// piece in zone 1 goes to spawn point 0 and the one in zone 3 to spawn point 1.
				for (int i = 0; i < answerStatus.Count; i++) {
					if(!answerStatus[i]){
						RectTransform temp = _answerHolder[i];
						GameObject item = temp.GetComponentInChildren<DragHandler>().gameObject;
						item.transform.SetParent(_pieceOfVerseHolder[counter].transform, true);
						item.transform.localPosition = Vector3.zero;
						counter++;
					}
				}
				counter = 0;
				// The timer resumes rather than restarting, so retry time adds to the total.
				_totalTimeCounter.ResumeTimer();
                AudioManager.Instance.FadeBGM(volume: 0.5f, duration: 0.5f);
			}

			_isValidating = false;
		}
		/// <summary>
		/// Reveals the translation in length + 1 steps, from empty to the full text, spread over
		/// the clip length minus 2.5 seconds; e.g. a 4-character text and a 7.5 s clip give 5 steps
		/// of 1 s each.
		/// </summary>
		IEnumerator AnimateTerjemahanText(float duration){
			int terjemahanLength = _translation.Length + 1;
			float delay = (duration - 2.5f) / (terjemahanLength);
			for (int i = 0; i < terjemahanLength; i++) {
				_terjemahanTextHolder.text = _translation.Substring(0, i);
				yield return new WaitForSeconds(delay);
			}
		}
		IEnumerator DoShowResult(int score, int star){
			_score.Score = _scoringSystem.Score;
			_score.UpdateView();
			GameObject scoreEffect = Instantiate(_bonusScoreFX);
			Text scoreText = scoreEffect.GetComponentInChildren<Text>();
			// A bonus of zero or less is labelled as a penalty and printed as is; a positive bonus
			// gets a plus sign.
			scoreText.text = (_scoringSystem.BonusScore <= 0 ? "Time Penalty " : "Time Bonus +") + _scoringSystem.BonusScore;
			scoreEffect.transform.SetParent(_scoreHolder.transform, false);
			// After parenting to the score holder, the effect is shifted 1.75 world units right
			// and set to unit scale.
			scoreEffect.transform.position += Vector3.right * 1.75f;
			scoreEffect.transform.localScale = Vector3.one;
			yield return new WaitForSeconds(1.5f);
			// The result panel opens 1.5 seconds after the bonus effect appears; score and star
			// pass through unchanged.
			ShowResultPanel( score, star);
		}

		void SetItemControllerActive(bool status){
			// Drag handlers toggle only for player pieces (index below the spawn point count) not
			// yet locked; the EventTrigger under every piece, clues included, and every cached
			// button toggle regardless.
			for (int i = 0; i < _generatedProblem.Length; i++) {
				RectTransform answer = _generatedProblem[i];
				if(i < _pieceOfVerseHolder.Count && !_notRemovedAnswer.Contains(answer)){
					answer.GetComponent<DragHandler>().enabled = status;
				}
				answer.GetComponentInChildren<UnityEngine.EventSystems.EventTrigger>().enabled = status;
			}
			for (int i = 0; i < _buttonList.Length; i++) {
				Button item = _buttonList[i];
				if(item != null)
					item.enabled = status;
			}
		}

		/// <summary>
		/// Locks a piece: its drag handler is disabled and both the piece and its current parent
		/// zone get a ForbidDropZone.
		/// </summary>
		void SetSolutionNotMoveable(RectTransform solution){
			solution.gameObject.GetComponent<MiniGame1DragHandler>().enabled = false;
			solution.transform.parent.gameObject.AddComponent<ForbidDropZone>();
			solution.gameObject.AddComponent<ForbidDropZone>();
		}
		void InitView(){
			// The GameData level is used only when it is a LevelConfiguration, otherwise the
			// serialized default applies; GeneratePuzzle repeats this choice.
			LevelConfiguration level = GameData.Instance.LevelConfiguration as LevelConfiguration;
			if(level == null)
				level = _defaultConfiguration;
			_titleText.text = level.Title;
			_score.Score = _scoringSystem.Score;
			_score.UpdateView();
			// Rect data maps x and y to anchoredPosition and width and height to sizeDelta, here
			// and for every row, column, zone and piece below.
			_columnAnswer.anchoredPosition = new Vector2(level.ColumnAnswerRectData.x, level.ColumnAnswerRectData.y);
			_columnAnswer.sizeDelta = new Vector2(level.ColumnAnswerRectData.width, level.ColumnAnswerRectData.height);
			// Tracks the leftmost Head holder by world x seen so far across rows.
			float tempPositionX = float.MaxValue;
			GameObject tempRow = null;
			for (int i = 0; i < level.RowAnswerList.Count; i++) {
				RowAnswer item = level.RowAnswerList[i];

				GameObject row = Instantiate(_rowPrefab);
				row.transform.SetParent(_columnAnswer, false);
				row.GetComponent<RectTransform>().anchoredPosition = new Vector2(item.RootRectData.x, item.RootRectData.y);
				row.GetComponent<RectTransform>().sizeDelta = new Vector2(item.RootRectData.width, item.RootRectData.height);

				for (int j = 0; j < item.ColumnAnswerList.Count; j++) {
					ColumnAnswer column = item.ColumnAnswerList[j];

					// Head and Tail positions use their own prefabs; any other position uses the
					// body prefab.
					GameObject col = Instantiate((column.PositionType == ColumnAnswer.Position.Head) ? _headHolderPrefab : (column.PositionType == ColumnAnswer.Position.Tail ? _tailHolderPrefab : _bodyHolderPrefab));
					col.transform.SetParent(row.transform, false);
					col.GetComponent<RectTransform>().anchoredPosition = new Vector2(column.RectData.x, column.RectData.y);
					col.GetComponent<RectTransform>().sizeDelta = new Vector2(column.RectData.width, column.RectData.height);

					if(col.transform.position.x < tempPositionX && column.PositionType == ColumnAnswer.Position.Head){
						tempRow = col;
						tempPositionX = col.transform.position.x;
					}
					// For each Head column in the last row, the leftmost head is shifted left by
					// its preferred width plus half the play-all button width and down by half its
					// preferred height. Its world x is read for the button, placed at this
					// column's height, and for the score holder, then its position is restored.
					if(i == level.RowAnswerList.Count - 1 && column.PositionType == ColumnAnswer.Position.Head){
						RectTransform tempRowRect = tempRow.GetComponent<RectTransform>();
						LayoutElement tempRowLayout = tempRow.GetComponent<LayoutElement>();
						Vector2 prevPosVal = tempRowRect.anchoredPosition;
						tempRowRect.anchoredPosition = tempRowRect.anchoredPosition - new Vector2(tempRowLayout.preferredWidth + _playAllVerseButton.rect.width/2f, tempRowLayout.preferredHeight/2f);
						RectTransform colRect = col.GetComponent<RectTransform>();
						_playAllVerseButton.position = new  Vector3(tempRowRect.transform.position.x, colRect.transform.position.y, tempRowRect.transform.position.z);
						_scoreHolder.position = new Vector3(_playAllVerseButton.position.x, _scoreHolder.position.y, _scoreHolder.position.z);
						tempRowRect.anchoredPosition = prevPosVal;
					}
				}
			}
			//generate spawn point
			for (int i = 0; i < level.SpawnPointList.Count; i++) {
				GameObject go = Instantiate(_spawnPointPrefab);

				RectTransform rect = go.GetComponent<RectTransform>();
				go.name = "Spawn Point " + i;
				rect.SetParent(_spawnPointHolder, false);
				// List order fixes each spawn point's index, which GeneratePuzzle and Validate use
				// to place pieces.
				rect.anchoredPosition = level.SpawnPointList[i];
				//store for game purpose
				_pieceOfVerseHolder.Add(rect);
			}
			// Max score is based on the spawn point count, the number of pieces the player places.
			_scoringSystem.InitMaxScore(level.SpawnPointList.Count);
		}


		//--------------------------- Function

		public void GeneratePuzzle(){
			LevelConfiguration level = GameData.Instance.LevelConfiguration as LevelConfiguration;
			if(level == null)
				level = _defaultConfiguration;
			_dropZonePanel.anchoredPosition = level.DropZoneAnchoredPosition;
			for (int i = 0; i < level.PieceOfVerseList.Count; i++) {
				PieceOfVerse item = level.PieceOfVerseList[i];

				// Drop zone i and piece i are created together with VerseID i, and the piece
				// starts inside its own zone, so before shuffling every piece sits in its correct
				// place.
				RectTransform dropZone = (RectTransform)Instantiate(_dropZonePrefab).transform;
				dropZone.SetParent(_dropZonePanel, false);
				dropZone.anchoredPosition = new Vector2(item.RectData.x, item.RectData.y);
				dropZone.sizeDelta = new Vector2(item.RectData.width, item.RectData.height);
				dropZone.gameObject.AddComponent<VerseID>();
				dropZone.gameObject.GetComponent<VerseID>().Id = i;
				_answerHolder.Add(dropZone);

				RectTransform dragItem = (RectTransform)Instantiate(_dragItemPrefab).transform;
				dragItem.SetParent(dropZone, false);
				dragItem.anchoredPosition = Vector3.zero;
				dragItem.sizeDelta = new Vector2(item.RectData.width, item.RectData.height);
				dragItem.gameObject.AddComponent<VerseID>();
				dragItem.gameObject.GetComponent<VerseID>().Id = i;
				_answerList.Add(dragItem);

				PlayVerseManager tempVerseManager = dragItem.GetComponent<PlayVerseManager>();
				tempVerseManager.InitVerse(item.VerseAudio, item.VerseSprite);
				tempVerseManager.MyImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(item.VerseRectData.x, item.VerseRectData.y);
				tempVerseManager.MyImage.GetComponent<RectTransform>().sizeDelta = new Vector2(item.VerseRectData.width, item.VerseRectData.height);
				tempVerseManager.MyImage.transform.localScale = item.ImageScale;
			}

			_playAllVerse.InitVerse(level.FullVerseAudio);
			_translation = level.TerjemahanText;
			_terjemahanAudio = level.TerjemahanAudio;

			// initialize mini game flow
			_scoringSystem.ResetScore();
			_score.Score = _scoringSystem.Score;
			_score.UpdateView();
			_notRemovedAnswer.Clear();
			// Shuffling and clue selection happen only while _generatedProblem is null, so later
			// calls keep the same order and clues.
			if(_generatedProblem == null){
				_generatedProblem = ItemGenerator.Shuffle<RectTransform>(_answerList.ToArray());
				for (int i = _pieceOfVerseHolder.Count ; i < _generatedProblem.Length; i++) {
					SetSolutionNotMoveable(_generatedProblem[i]);
					_generatedProblem[i].GetComponent<Image>().color = _clueColor;
					_clueAnswerList.Add(_generatedProblem[i]);
				}
			}
			// Clues are marked locked on every call because the list was just cleared.
			for (int i = _pieceOfVerseHolder.Count ; i < _generatedProblem.Length; i++) {
				_notRemovedAnswer.Add(_generatedProblem[i]);
			}
			for (int i = 0; i < _pieceOfVerseHolder.Count; i++) {
				// The zone a player piece leaves gets a MiniGame1SlotDropZone before the piece
				// moves to spawn point i and becomes draggable.
				_generatedProblem[i].transform.parent.gameObject.AddComponent<MiniGame1SlotDropZone>();
				_generatedProblem[i].transform.SetParent(_pieceOfVerseHolder[i], false);
				_generatedProblem[i].anchoredPosition = Vector2.zero;
				_generatedProblem[i].gameObject.GetComponent<MiniGame1DragHandler>().enabled = true;
			}
		}

		public void ChangeDragStateTo(DragState state){
			_currentState = state;
		}

		/// <summary>
		/// Sets blocksRaycasts on every piece except the given one; passing null affects all
		/// pieces.
		/// </summary>
		public void SetActiveRaycastExcept(GameObject except, bool status){
			for (int i = 0; i < _answerList.Count; i++) {
				if(except != _answerList[i].gameObject)
					_answerList[i].gameObject.GetComponent<CanvasGroup>().blocksRaycasts = status;
			}
		}

		public void CheckForValidation(){
			// Does nothing until every zone holds a piece; controls are disabled before Validate
			// starts, so pieces and buttons stay inactive during checking.
			if(IsAllAnswerHolderFilled()){
				SetItemControllerActive(false);
				StartCoroutine(Validate());
			}
		}

        public void PlayAliDoa(bool isPraying)
        {
            // Drives the animator's IsPraying bool, switched on and off around the translation
            // playback.
            _aliAnim.SetBool("IsPraying", isPraying);
        }

		/// <summary>
		/// Plays the same wrong sound and particle effect as a failed validation, at the given
		/// position.
		/// </summary>
		public void PlayWrongAnimation(Vector3 pos){
			AudioManager.Instance.PlaySFX(_wrongSFX);
			Instantiate(_onWrongFX, pos, _onWrongFX.transform.rotation);
		}
	}
}
