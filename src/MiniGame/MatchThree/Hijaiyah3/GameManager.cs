/*
 * Runs a timed tile-matching round: pressing a tile flood-fills its connected same-type group into
 * _matchObjects and highlights it, and a click then clears the group if it has three or more
 * tiles, scores it and advances the objectives. PlayMatchTween animates the removal, SyncEmpty and
 * DoFillEmptyCellAtColumn pack and refill each column, and a board left without any group of three
 * is regenerated. _isBusy blocks new presses until that finishes. The round ends when all
 * objectives are complete or the timer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityPatterns;
using com.kleberswf.lib.core;
using DG.Tweening;

namespace GARRETRA.MiniGame.MatchThree.Hijaiyah3
{
	public class GameManager : BaseMatchThreeHijaiyahGameManager<MatchObject>
	{
		[SerializeField, Header("Super Game Manager")] private GameObject _starExplotion;
		[SerializeField] private GameObject _pathParticlePrefab;
		[SerializeField] private Transform _scoreBoard;
		[SerializeField] private FireworkManager _firework;
		[SerializeField] private Objective[] _objectives;
		[SerializeField] private Image _bgHolder;

		[SerializeField, Header("Prefab")] private GameObject _matchScoreEffectPrefab;
		[SerializeField] private GameObject _completeTaskEffectPrefab;

		private ScoringSystem _scoringSystem;
		/// <summary>
		/// Set by Match and cleared at the end of PlayMatchTween; while true, TapMatchObject
		/// ignores presses so the group cannot change mid-animation.
		/// </summary>
		private bool _isBusy;
		private Transform _lastHitObject;
		/// <summary>
		/// Group from the last press; a pointer-up keeps it so the click that follows can still
		/// match it.
		/// </summary>
		private List<MatchObject> _matchObjects = new List<MatchObject>();
		private MatchObject _matchObjectTapped;

		[SerializeField] private float _gameDuration = 300;
		[SerializeField] protected int _matchAmountToFinish = 20;
		private bool _objectiveReached;

		protected override void Awake()
		{
			_scoringSystem = GetComponent<ScoringSystem>();

			base.Awake();
		}

		protected override void OnStart()
		{
			base.OnStart();
			_uiStarTracker.InitView(_scoringSystem);

			_score.Score = _scoringSystem.Score;
			_score.UpdateView();

			GameTimerManager.Instance.UpdateTimer();
		}

		protected override void OnCountDownCompleted()
		{
			base.OnCountDownCompleted();

			foreach (Objective objective in _objectives)
			{
				objective.Init();
			}

			GameTimerManager.Instance.StartTimer(_gameDuration);
		}

		protected override void Update()
		{
			base.Update();

			GameTimerManager.Instance.UpdateTimer();

			// Time-up ends the round only while timeScale is 1, _result and _countDownAnim are
			// null and the tutorial panel is inactive.
			if (Time.timeScale == 1
				&& GameTimerManager.Instance.IsTimeUp()
					&& _result == null
					&& _countDownAnim == null
					&& !_tutorial.Panel.activeInHierarchy)
			{
				GameTimerManager.Instance.StopTimer();
				ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
			}
		}

		protected override void SetLevelConfiguration()
		{
			// The as cast gives null when GameData holds no configuration or one of another type,
			// so the scene default is used.
			LevelConfiguration levelConfig = GameData.Instance.LevelConfiguration as LevelConfiguration;
			if (levelConfig == null)
			{
				levelConfig = _defaultConfiguration as LevelConfiguration;
			}

			_bgHolder.sprite = levelConfig.Background;
			_matchObjectViewList = levelConfig.HijaiyahList;

			// Each configured Id indexes HijaiyahList; the loop stops at the shorter of the
			// configured list and the scene slots, so extra slots are not assigned here.
			for (int i = 0; i < levelConfig.Objectives.Count && i < _objectives.Length; i++)
			{
				_objectives[i].MatchObject = levelConfig.HijaiyahList[levelConfig.Objectives[i].Id];
				_objectives[i].Number = levelConfig.Objectives[i].Number;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			_starExplotion = null;
			_pathParticlePrefab = null;
			_scoreBoard = null;
			_firework = null;
			_objectives = null;
			_bgHolder = null;
			_matchScoreEffectPrefab = null;
			_completeTaskEffectPrefab = null;
			_scoringSystem = null;
			_lastHitObject = null;
			_matchObjects = null;
			_matchObjectTapped = null;
		}

		/// <summary>
		/// Pressing passes the tile: the old highlight is dropped, the group is rebuilt by TryMatch
		/// and highlighted. Releasing passes null and only removes the highlight, keeping
		/// _matchObjects for Match on the click.
		/// </summary>
		public void TapMatchObject(MatchObject tappedMatchObject)
		{
			if (_isBusy)
			{
				return;
			}

			_matchObjectTapped = tappedMatchObject;

			if (tappedMatchObject != null)
			{
				if (_matchObjects.Count > 0)
				{
					foreach (MatchObject matchObject in _matchObjects)
					{
						matchObject.Touch(false);
					}

					_matchObjects.Clear();
				}

				Coord coord = GetMatchObjectCoord(_matchObjectTapped);
				TryMatch(coord);

				foreach (MatchObject matchObject in _matchObjects)
				{
					matchObject.Touch(true);
				}
			}

			else
			{
				foreach (MatchObject matchObject in _matchObjects)
				{
					matchObject.Touch(false);
				}
			}
		}

		private void UpdateScore()
		{
			_score.Score = _scoringSystem.Score;
			_score.UpdateView();
		}

		/// <summary>
		/// Groups of two or fewer are ignored. Order matters: the score uses the group size,
		/// UpdateObjective reads the first tile's type, and the grid slots are cleared while the
		/// tiles still resolve to coordinates, before PlayMatchTween recycles them and empties the
		/// list in the part that runs inside StartCoroutine.
		/// </summary>
		public void Match(Vector2 matchObjectPos)
		{
			if (_matchObjects.Count > 2)
			{
				_isBusy = true;

				// With default scores, a group of 4 gives 100 + 4² = 116, shown as +116.
				SpawnMatchScoreEffect(matchObjectPos, _scoringSystem.Match(_matchObjects.Count));
				UpdateScore();

				UpdateObjective(_matchObjects[0].GeneratedMatchObject, matchObjectPos);

				SyncObjectListWithMatchedObject();
				StartCoroutine(PlayMatchTween());

				if (_objectiveReached)
				{
					GameTimerManager.Instance.StopTimer();
					ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
				}
			}
		}

		/// <summary>
		/// Credits the first objective with the same tile type; types without one change nothing.
		/// Each match on an unfinished objective adds one task to the star progress, then
		/// IncrementNumber counts it. _objectiveReached is true when every objective is complete,
		/// including when the array is empty.
		/// </summary>
		private void UpdateObjective(GenerateMatchObject matchObject, Vector2 spawnEffectPos)
		{
			int index;
			for (index = 0; index < _objectives.Length; index++)
			{
				if (_objectives[index].MatchObject == matchObject)
				{
					if (!_objectives[index].IsCompleted)
					{
						_scoringSystem.CompletedATask();
						// Read before IncrementNumber, so the bonus goes to the match that reaches
						// the target, e.g. the third match of a target of 3.
						if (_objectives[index].WillCompleted)
						{
							StartCoroutine(SpawnCompleteTaskScoreEffect(spawnEffectPos, _scoringSystem.FinishTask()));
						}

						_uiStarTracker.UpdateSlider(_scoringSystem.GetProgress());
						UpdateScore();
					}

					_objectives[index].IncrementNumber();

					break;
				}
			}

			bool isCompleted = true;
			for (int i = 0; i < _objectives.Length; i++)
			{
				if (!_objectives[i].IsCompleted)
				{
					isCompleted = false;
					break;
				}
			}
			_objectiveReached = isCompleted;
		}

		/// <summary>
		/// Breadth-first flood fill over horizontal and vertical neighbours with the same
		/// GeneratedMatchObject as the start cell, adding each reached tile to _matchObjects. A
		/// neighbour is queued only inside the _column by _row bounds and when neither visited nor
		/// queued; diagonal tiles never join.
		/// </summary>
		private void TryMatch(Coord coord)
		{
			Queue<Coord> coordQueue = new Queue<Coord>();
			List<Coord> visited = new List<Coord>();

			coordQueue.Enqueue(coord);

			GenerateMatchObject searchType = GetMatchObjectByCoord(coord).GeneratedMatchObject;
			while (coordQueue.Count > 0)
			{
				Coord dequeueItem = coordQueue.Dequeue();
				visited.Add(dequeueItem);

				MatchObject item = GetMatchObjectByCoord(dequeueItem);
				if (item != null)
				{
					if (!_matchObjects.Contains(item))
					{
						_matchObjects.Add(item);
					}
				}

				Coord next = dequeueItem;

				next.X++;
				if (next.X < _column)
				{
					if (!visited.Contains(next) && !coordQueue.Contains(next))
					{
						if (GetMatchObjectByCoord(next).GeneratedMatchObject == searchType)
						{
							coordQueue.Enqueue(next);
						}
					}
				}

				next = dequeueItem;
				next.X--;
				if (next.X >= 0)
				{
					if (!visited.Contains(next) && !coordQueue.Contains(next))
					{
						if (GetMatchObjectByCoord(next).GeneratedMatchObject == searchType)
						{
							coordQueue.Enqueue(next);
						}
					}
				}

				next = dequeueItem;
				next.Y++;
				if (next.Y < _row)
				{
					if (!visited.Contains(next) && !coordQueue.Contains(next))
					{
						if (GetMatchObjectByCoord(next).GeneratedMatchObject == searchType)
						{
							coordQueue.Enqueue(next);
						}
					}
				}

				next = dequeueItem;
				next.Y--;
				if (next.Y >= 0)
				{
					if (!visited.Contains(next) && !coordQueue.Contains(next))
					{
						if (GetMatchObjectByCoord(next).GeneratedMatchObject == searchType)
						{
							coordQueue.Enqueue(next);
						}
					}
				}
			}
		}

		private void SyncObjectListWithMatchedObject()
		{
			for (int i = 0; i < _matchObjects.Count; i++)
			{
				MatchObject matchObject = _matchObjects[i];
				Coord coord = GetMatchObjectCoord(matchObject);

				if (coord.Equals(Coord.NotDefined))
				{
					continue;
				}

				SetMatchObjectAtIndex(coord, null);
			}
		}

		/// <summary>
		/// Packs the column's tiles toward row 0 in the data only; views move later in
		/// PlayRearrangeMatchObjectsPos. At each row, while the base check is false and the cell is
		/// null, everything above shifts down one and the top becomes null. Example, rows 0 to 3
		/// holding A, null, null, B: row 1 shifts twice, giving A, B, null, null.
		/// </summary>
		private void SyncEmpty(int x)
		{
			int yLenght = _objectList.GetLength(1);

			for (int y = 0; y < yLenght; y++)
			{
				while (!IsAllMatchObjectEmptyFromSpecificToEndArray(x, y))
				{
					if (_objectList[x, y] == null)
					{
						for (int move = y + 1; move < yLenght; move++)
						{
							_objectList[x, move - 1] = _objectList[x, move];
						}

						_objectList[x, yLenght - 1] = null;
					}

					else
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// True when no cell starts a connected same-type group of three, meaning no move is left;
		/// each cell gets a fresh visited list and the scan stops at the first group found.
		/// </summary>
		protected override bool IsGameOver()
		{
			for (int y = 0; y < _objectList.GetLength(1); y++)
			{
				for (int x = 0; x < _objectList.GetLength(0); x++)
				{
					Coord coord = new Coord(x, y);
					BaseMatchThreeHijaiyahObject hijaiyahObject = GetMatchObjectByCoord(coord);

					if (hijaiyahObject != null)
					{
						List<Coord> visited = new List<Coord>();

						if (SearchMatch(x, y, hijaiyahObject.GeneratedMatchObject, visited).Count > 2)
						{
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the lowest null row in the column; a full column returns _objectList.Length, the
		/// total cell count, so the fill loop in DoFillEmptyCellAtColumn does not run, e.g. 48 on a
		/// 6 by 8 grid.
		/// </summary>
		private int GetRowIndexOfEmptyCellAtColumn(int column)
		{
			int emptyRow = _objectList.Length;
			for (int row = 0; row < _objectList.GetLength(1); row++)
			{
				if (_objectList[column, row] == null)
				{
					emptyRow = row;
					break;
				}
			}

			return emptyRow;
		}

		/// <summary>
		/// Depth-first search, in the order y+1, y-1, x-1, x+1, that adds matching cells to
		/// visitedList and unwinds as soon as it holds three, since only the existence of a group
		/// is needed. Cells of another type are not added, so they end that branch without being
		/// marked.
		/// </summary>
		private List<Coord> SearchMatch(int x, int y, GenerateMatchObject searchType, List<Coord> visitedList)
		{
			BaseMatchThreeHijaiyahObject baseHijaiyahObject = GetMatchObjectByCoord(x, y);

			if (baseHijaiyahObject.GeneratedMatchObject == searchType)
			{
				visitedList.Add(new Coord(x, y));

				if (visitedList.Count > 2)
				{
					return visitedList;
				}

				Coord nextCoord = new Coord(x, y + 1);
				BaseMatchThreeHijaiyahObject hijaiyahObject = GetMatchObjectByCoord(nextCoord);

				if (hijaiyahObject != null && !visitedList.Contains(nextCoord))
				{
					if (SearchMatch(nextCoord.X, nextCoord.Y, searchType, visitedList).Count > 2)
					{
						return visitedList;
					}
				}

				nextCoord = new Coord(x, y - 1);
				hijaiyahObject = GetMatchObjectByCoord(nextCoord);

				if (hijaiyahObject != null && !visitedList.Contains(nextCoord))
				{
					if (SearchMatch(nextCoord.X, nextCoord.Y, searchType, visitedList).Count > 2)
					{
						return visitedList;
					}
				}

				nextCoord = new Coord(x - 1, y);
				hijaiyahObject = GetMatchObjectByCoord(nextCoord);

				if (hijaiyahObject != null && !visitedList.Contains(nextCoord))
				{
					if (SearchMatch(nextCoord.X, nextCoord.Y, searchType, visitedList).Count > 2)
					{
						return visitedList;
					}
				}

				nextCoord = new Coord(x + 1, y);
				hijaiyahObject = GetMatchObjectByCoord(nextCoord);

				if (hijaiyahObject != null && !visitedList.Contains(nextCoord))
				{
					if (SearchMatch(nextCoord.X, nextCoord.Y, searchType, visitedList).Count > 2)
					{
						return visitedList;
					}
				}
			}

			return visitedList;
		}

		/// <summary>
		/// Flies the particle to a random bend point with an accelerating ease, then on to the
		/// score board, each leg lasting 0.5 to 0.7 seconds, and recycles it at the end.
		/// </summary>
		private void PlayPathParticleTween(GameObject pathParticle)
		{
			Sequence sequence = DOTween.Sequence();
			sequence.OnComplete(() => pathParticle.Recycle());

			Vector3 additionalPoint = GetAdditionalPointOfPathParticle(pathParticle);

			sequence.Append(pathParticle.transform.DOMove(additionalPoint, Random.Range(0.5f, 0.7f)).SetEase(Ease.InExpo));
			sequence.Append(pathParticle.transform.DOMove(_scoreBoard.position, Random.Range(0.5f, 0.7f)));
			sequence.Play();
		}

		/// <summary>
		/// One star explosion at the centre of the group; groups of five or more also fire a
		/// firework. Relies on _matchObjects being non-empty, as it is when PlayMatchTween calls
		/// it.
		/// </summary>
		protected override void SpawnMatchEffect()
		{
			Vector3 spawnPos = CalculateSpawnEffectPosition();

			GameObject starExplotion = _starExplotion.Spawn(spawnPos, Quaternion.identity);

			if (_matchObjects.Count > 4)
				_firework.SpawnFirework();
		}

		/// <summary>
		/// Halves the vector from the score board to the particle, rotates it by a random angle of
		/// -45 to 45 degrees (radius holds degrees, converted below) and adds it to the board
		/// position. Example: particle (4, 0), board (0, 0), angle 30: (2, 0) becomes (1.73, -1).
		/// </summary>
		private Vector3 GetAdditionalPointOfPathParticle(GameObject pathParticle)
		{
			Vector3 sVector = pathParticle.transform.position - _scoreBoard.position;
			sVector = 0.5f * sVector;

			float radius = Random.Range(-45f, 45f);

			float degree = radius * Mathf.PI / 180;

			Vector3 pVector = _scoreBoard.position;
			pVector.x += sVector.x * Mathf.Cos(degree) + sVector.y * Mathf.Sin(degree);
			pVector.y += sVector.y * Mathf.Cos(degree) - sVector.x * Mathf.Sin(degree);
			return pVector;
		}

		/// <summary>
		/// Returns the centre of the group's bounding box. leftItem ends as the tile with the
		/// greatest x and rightItem the smallest, so x is (max - min) / 2 + min; x values 1, 3, 5
		/// give 3. z comes from the top tile.
		/// </summary>
		private Vector3 CalculateSpawnEffectPosition()
		{
			MatchObject topItem = _matchObjects[0];
			MatchObject leftItem = _matchObjects[0];
			MatchObject rightItem = _matchObjects[0];
			MatchObject bottomItem = _matchObjects[0];

			for (int i = 1; i < _matchObjects.Count; i++)
			{
				MatchObject item = _matchObjects[i];

				if (topItem.transform.position.y < item.transform.position.y)
				{
					topItem = item;
				}

				if (leftItem.transform.position.x < item.transform.position.x)
				{
					leftItem = item;
				}

				if (rightItem.transform.position.x > item.transform.position.x)
				{
					rightItem = item;
				}

				if (bottomItem.transform.position.y > item.transform.position.y)
				{
					bottomItem = item;
				}
			}

			float x = (leftItem.transform.position.x - rightItem.transform.position.x) / 2 + rightItem.transform.position.x;
			float y = (topItem.transform.position.y - bottomItem.transform.position.y) / 2 + bottomItem.transform.position.y;
			float z = topItem.transform.position.z;
			return new Vector3(x, y, z);
		}

		private void SpawnMatchScoreEffect(Vector2 spawnPos, int score)
		{
			GameObject matchScoreEffect = Instantiate(_matchScoreEffectPrefab);

			Text matchScoreEffecText = matchScoreEffect.GetComponentInChildren<Text>();
			matchScoreEffecText.text = string.Format("+{0}", score.ToString());
			matchScoreEffect.transform.SetParent(_matchObjectHolder, false);
			matchScoreEffect.transform.position = spawnPos;
		}

		/// <summary>
		/// The 0.5 second wait shows the bonus popup after the match popup made in the same Match
		/// call.
		/// </summary>
		private IEnumerator SpawnCompleteTaskScoreEffect(Vector2 spawnPos, int score)
		{
			yield return new WaitForSeconds(0.5f);

			GameObject completeTaskEffect = Instantiate(_completeTaskEffectPrefab);

			Text matchScoreEffecText = completeTaskEffect.GetComponentInChildren<Text>();
			matchScoreEffecText.text = string.Format("+{0}", score.ToString());
			completeTaskEffect.transform.SetParent(_matchObjectHolder, false);
			completeTaskEffect.transform.position = spawnPos;
		}

		private Tween PlayClearMatchObjectTween(GameObject matchObject)
		{
			Tween tween = matchObject.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() => matchObject.Recycle());
			return tween;
		}

		/// <summary>
		/// Takes every tile out of the grid data, shrinks them all at once and waits for each
		/// tween, ending after about 0.5 seconds.
		/// </summary>
		private IEnumerator PlayClearAllMatchObjectTween()
		{
			List<MatchObject> deletedMatchObjects = GetAndClearMatchObjectsData();

			Tween[] deleteObjectTweens = new Tween[deletedMatchObjects.Count];
			for (int i = 0; i < deletedMatchObjects.Count; i++)
			{
				deleteObjectTweens[i] = PlayClearMatchObjectTween(deletedMatchObjects[i].gameObject);
			}

			for (int i = 0; i < deleteObjectTweens.Length; i++)
			{
				yield return deleteObjectTweens[i].WaitForCompletion();
			}
		}

		private IEnumerator PlaySpawnMatchObjectsTween(List<MatchObject> newMatchObject)
		{
			Tween[] tempTween = new Tween[newMatchObject.Count];

			for (int i = 0; i < tempTween.Length; i++)
			{
				Vector3 initScale = newMatchObject[i].RectTransform.localScale;
				newMatchObject[i].RectTransform.localScale = Vector3.zero;
				tempTween[i] = newMatchObject[i].RectTransform.DOScale(initScale, 0.2f);
			}

			for (int i = 0; i < tempTween.Length; i++)
			{
				yield return tempTween[i].WaitForCompletion();
			}
		}

		/// <summary>
		/// Packs and refills each column with a gap, all in parallel, then waits for each; columns
		/// without a gap leave a null entry, and yielding it waits one frame.
		/// </summary>
		private IEnumerator PlayFillEmptyCellsTween()
		{
			Coroutine[] fillEmptyCoroutine = new Coroutine[_objectList.GetLength(0)];

			for (int x = 0; x < _objectList.GetLength(0); x++)
			{
				if (IsFoundEmpty(x))
				{
					SyncEmpty(x);
					fillEmptyCoroutine[x] = StartCoroutine(DoFillEmptyCellAtColumn(x, _matchObjectViewList));
				}
			}

			for (int i = 0; i < fillEmptyCoroutine.Length; i++)
			{
				yield return fillEmptyCoroutine[i];
			}
		}

		/// <summary>
		/// The first tile plays the match sound, star effect, letter animation and letter audio;
		/// every tile sends a particle to the score board and is recycled. After the refill, a
		/// board without a group of three is regenerated, then the think timer restarts and input
		/// unlocks.
		/// </summary>
		private IEnumerator PlayMatchTween()
		{
			for (int i = 0; i < _matchObjects.Count; i++)
			{
				MatchObject matchObject = _matchObjects[i];

				if (i == 0)
				{
					AudioManager.Instance.PlaySFX(_matchSFX, false);
					SpawnMatchEffect();
					_hijaiyahAnimationManager.ShowAnimation(matchObject.GeneratedMatchObject.HijaiyahAnimation);
					AudioManager.Instance.PlaySFX(matchObject.GeneratedMatchObject.Audio, false);
				}

				GameObject pathParticle = _pathParticlePrefab.Spawn(matchObject.transform.position, Quaternion.identity);
				PlayPathParticleTween(pathParticle);

				matchObject.Recycle();
			}

			_matchObjects.Clear();

			yield return StartCoroutine(PlayFillEmptyCellsTween());

			if (IsGameOver())
			{
				yield return StartCoroutine(ResetMatchObjects());
			}

			_thinkTimer.ResetTimer();
			_thinkTimer.StartTimer();

			_isBusy = false;
		}

		/// <summary>
		/// Tweens the column's tiles that IsMove reports to their row's position over 0.25 seconds,
		/// all at once; the array is indexed by row.
		/// </summary>
		private IEnumerator PlayRearrangeMatchObjectsPos(int column)
		{
			Tween[] tempTween = new Tween[_objectList.Length];

			for (int y = 0; y < _objectList.GetLength(1); y++)
			{
				if (_objectList[column, y] != null)
				{
					if (IsMove(column, y))
					{
						tempTween[y] = _objectList[column, y].RectTransform.DOAnchorPos(GetObjectPositionByCoordY(column, y), 0.25f);
					}
				}
			}

			for (int i = 0; i < _objectList.GetLength(1); i++)
			{
				if (tempTween[i] != null)
				{
					yield return tempTween[i].WaitForCompletion();
				}
			}
		}

		/// <summary>
		/// Clears the board with shrink tweens, regenerates until at least one group of three
		/// exists, clearing the grid data before each retry, and pops all tiles in.
		/// </summary>
		private IEnumerator ResetMatchObjects()
		{
			yield return StartCoroutine(PlayClearAllMatchObjectTween());

			GenerateMatchThree();

			while (IsGameOver())
			{
				ClearMatchObjectsData();
				GenerateMatchThree();
			}

			yield return StartCoroutine(PlaySpawnMatchObjectsTween(ObjectListOneDimensional()));
		}

		/// <summary>
		/// Moves existing tiles first, then fills every null cell from the first empty row up. The
		/// pop-in is started without waiting, so the caller resumes while new tiles are still
		/// growing.
		/// </summary>
		protected override IEnumerator DoFillEmptyCellAtColumn(int coordX,
			List<GenerateMatchObject> generateMatchObjectList)
		{
			yield return StartCoroutine(PlayRearrangeMatchObjectsPos(coordX));

			int startGenerateIndex = GetRowIndexOfEmptyCellAtColumn(coordX);

			List<MatchObject> newMatchObject = new List<MatchObject>();
			for (int y = startGenerateIndex; y < _objectList.GetLength(1); y++)
			{
				if (_objectList[coordX, y] == null)
				{
					InstansiateMatchObject(coordX, y, generateMatchObjectList);
					newMatchObject.Add(_objectList[coordX, y]);
				}
			}

			StartCoroutine(PlaySpawnMatchObjectsTween(newMatchObject));
		}

		public void Pause()
		{
			OnPaused();
		}
	}
}
