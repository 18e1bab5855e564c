/*
 * Runs the food-matching minigame. Each stage shows a character from a shuffled sequence and a
 * goal sprite for the food that character wants, and fills the option holder with foods to drag.
 * Food is dropped through OnFoodDropped, and ValidateAnswer checks it by Id, adds combo-weighted
 * score, then moves to the next wanted food or the next stage. A single countdown Timer runs
 * across all stages and calls ShowResult when it ends. _currentStage and _currentShownFood are the
 * shared cursors into _charaSequence and _preferredFoods.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using com.kleberswf.lib.core;
using GARRETRA.Data;
using GARRETRA.Script.Core;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;
using DragState = GARRETRA.MiniGame.DoaHarian.GameManager.DragState;

namespace GARRETRA.MiniGame.PilihMakan2
{
	[RequireComponent(typeof(NormalScoringSystem))]
	[RequireComponent(typeof(Timer))]
	public class GameManager : BaseGameManager
	{
        [Header("Game")]
		[SerializeField]
		private float _scorePerCorrect;
		[SerializeField]
		private float _comboScore;
		[SerializeField]
		private float _duration;
		[SerializeField]
		private LevelConfiguration _defaultConfiguration;

		[Header("Minigame Prefabs")]
        [SerializeField]
        private Text _timerText;
        [SerializeField]
        private UIStarTracker _starTracker;
		
		[Header("UI")]
        [SerializeField]
        private OptionHolder _optionHolder;
        [SerializeField]
        private Image _tutorialHolder;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Image _characterHolder;
        [SerializeField]
        private Image _dishesHolder;
        [SerializeField]
        private Image _tableHolder;
        [SerializeField]
        private Image _plateHolder;
        [SerializeField]
        private Image _goalHolder;
		[SerializeField]
		private FoodDropZone _plate;

		[Header("Audio")]
		[SerializeField]
		private AudioDetail _onCorrectSFX;
		[SerializeField]
		private AudioDetail _onClearStageSFX;
		[SerializeField]
		private AudioDetail _onWrongSFX;
		[SerializeField]
		private AudioDetail _timeUpSFX;
		[Header("Effects")]
		[SerializeField]
		private ParticleSystem _onCorrectFX;
		[SerializeField]
		private ParticleSystem _onClearStageFX;

		private NormalScoringSystem _scoringSystem;
        private Timer _timer;
        private FoodData[] _foodListData;
        private Food[] _preferredFoods;
        private Food[] _foodList;
        private Character[] _characters;
		private Character[] _charaSequence;
		private DragState _dragState;
        private int _currentStage;
        private int _currentShownFood;
        private int _comboCount;
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so Instance is null after the manager is
        /// destroyed.
        /// </summary>
        private static GameManager _instance;
		private bool _resultShown;
		/// <summary>
		/// Time left until the next warning tick in the last seconds of the timer. It starts at 1,
		/// so the first tick plays one second after the timer drops below 11.
		/// </summary>
		private float _secondsCounter = 1f;

		public static GameManager Instance => _instance;
		public string PlateName => _plate.name;
		public int FoodCount => _foodList.Length;
		public DragState DragState
		{
			get => _dragState;
			set => _dragState = value;
		}

		protected override void Awake()
		{
			// The instance and drag state are set before base.Awake runs.
			_instance = this;
			_dragState = DragState.Idle;
			base.Awake();
			_currentStage = 0;
			_scoringSystem = GetComponent<NormalScoringSystem>();
            _timer = GetComponent<Timer>();

			_starTracker.InitView(_scoringSystem);
			_timerText.text = _duration + string.Empty;
			// The goal image stays invisible until the first stage begins in OnCountDownCompleted.
			_goalHolder.color = Color.clear;
            SetLevelConfiguration();
			_resultShown = false;
		}

		protected override void OnStart()
		{
            _charaSequence = InitCharacterSequence(_characters);
            // Shows the character for stage 0 before the countdown, so the player sees who comes
            // first.
            _characterHolder.sprite = _charaSequence[_currentStage % _charaSequence.Length].CharacterSprite;
            _timer.SetDuration(_duration);
            _timer.IsCountDown = true;
            // The game ends only when this timer runs out. Clearing stages never ends it.
            _timer.OnCountDownComplete = ShowResult;
		}

		protected override void OnCountDownCompleted()
		{
			//start game
			SetCurrentStageData(_charaSequence[_currentStage]);
			// _currentShownFood is 0 here, so the goal shows the first wanted food of the first
			// character.
			_goalHolder.sprite = _preferredFoods[_currentShownFood].Sprite;
			_timer.StartTimer();
			_goalHolder.color = Color.white;
		}

		protected override void Update()
        {
            base.Update();
            if (_timer.IsActive)
            {
				_timerText.text = Mathf.CeilToInt(_timer.GetCurrentTimer()) + string.Empty;
				// Below 11 seconds a warning sound plays once per second, and below 4 seconds
				// twice per second. For example, at 3.8 seconds left the counter is reset to 0.5
				// after each tick.
				if(_timer.GetCurrentTimer() < 11f)
				{
					_secondsCounter -= Time.deltaTime;
					if(_secondsCounter <= 0f)
					{
						Singleton<AudioManager>.Instance.PlaySFX(_timeUpSFX);
						if(_timer.GetCurrentTimer() < 4f)
							_secondsCounter = .5f;
						else
							_secondsCounter = 1f;
					}
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			_defaultConfiguration = null;
			_timerText = null;
			_starTracker = null;
			_optionHolder = null;
			_tutorialHolder = null;
			_background = null;
			_characterHolder = null;
			_dishesHolder = null;
			_tableHolder = null;
			_plateHolder = null;
			_goalHolder = null;
			_plate = null;
			_onCorrectSFX = null;
			_onClearStageSFX = null;
			_onWrongSFX = null;
			_timeUpSFX = null;
			_onCorrectFX = null;
			_onClearStageFX = null;
			_scoringSystem = null;
			_timer = null;
			_foodListData = null;
			_preferredFoods = null;
			_foodList = null;
			_characters = null;
			_charaSequence = null;
			_instance = null;
		}

		public void OnFoodDropped(Food value)
        {
			StartCoroutine(ValidateAnswer(value));
        }

        /// <summary>
        /// Uses the same Id comparison as ValidateAnswer, but changes no state.
        /// </summary>
        public bool IsCorrect(Food value)
        {
            if(value.Id == _preferredFoods[_currentShownFood].Id)
                return true;
            else
                return false;
        }

        private void SetLevelConfiguration()
        {
            // The `as` cast gives null when the stored configuration is missing or of another
            // type, and _defaultConfiguration is then used.
            var config = Singleton<GameData>.Instance.LevelConfiguration as LevelConfiguration;
            if(config == null)
                config = _defaultConfiguration;
            
            _characters = new Character[config.Characters.Length];
            _characters = config.Characters;

            _foodListData = new FoodData[config.Foods.Length];
            _foodListData = config.Foods;

            //set all images
            if(config.TableSprite == null)
            {
                // With no table sprite, the table image is made fully transparent so it is not
                // drawn.
                _tableHolder.color = Color.clear;
            }
            else
            {
                _tableHolder.sprite = config.TableSprite;
            }
            _tutorialHolder.sprite = config.Tutorial;
            _background.sprite = config.Background;
            _plateHolder.sprite = config.PlateSprite;
            _dishesHolder.sprite = config.DishesHolderSprite;
        }

        /// <summary>
        /// Shuffles a copy, so the configuration's own Characters array keeps its order.
        /// </summary>
        private Character[] InitCharacterSequence(Character[] data)
        {
            var value = new Character[data.Length]; 
            System.Array.Copy(data, value, data.Length);
            value = ItemGenerator.Shuffle(value);
            return value;
        }

		/// <summary>
		/// Builds the options and the wanted-food list for one character. A picky character wants
		/// exactly one food, taken at random from its PreferredFoods, and that food is passed to
		/// AddToHolder as a must-have so it appears among the options. Any other character wants 2
		/// to 4 foods, one for each FoodType value from 1 upward. These are picked from the options
		/// already spawned, so each wanted food can be dragged.
		/// </summary>
		private void SetCurrentStageData(Character chara)
		{
			if(chara.IsPicky)
			{
				_preferredFoods = new Food[1];
				var temp = new FoodData[chara.PreferredFoods.Length];
				System.Array.Copy(chara.PreferredFoods, temp, chara.PreferredFoods.Length);
				temp = ItemGenerator.Shuffle(temp);
				var d = new FoodData[1] { temp[0] };
				// Only Id and Sprite of this built Food are read later, for matching and for the
				// goal image.
				_preferredFoods[0] = ConvertFromData(temp[0]);
				_foodList = new Food[_optionHolder.HolderCapacity];
				_foodList = _optionHolder.AddToHolder(_foodListData, true, d);
			}
			else
			{
				_foodList = new Food[_optionHolder.HolderCapacity];
				_foodList = _optionHolder.AddToHolder(_foodListData, false);
				// Random.Range with integer bounds excludes the upper bound, so tempInt is 2, 3 or
				// 4. For example, 3 asks for one food of each FoodType value 1, 2 and 3.
				var tempInt = Random.Range(2, 5);
				_preferredFoods = new Food[tempInt];
				for (int i = 0; i < tempInt; i++)
				{
					_preferredFoods[i] = GetFood((FoodType)(i + 1));
				}
			}
			// The wanted foods are asked for in random order, not in FoodType order.
			_preferredFoods = ItemGenerator.Shuffle(_preferredFoods);
		}

        /// <summary>
        /// Picks a random spawned option of the given type. At least one option of that type must
        /// exist in _foodList, because s[0] is read unchecked.
        /// </summary>
        private Food GetFood(FoodType type)
        {
            var temp = new List<Food>();
            for (int i = 0; i < _foodList.Length; i++)
            {
                if(_foodList[i].FoodType == type)
                {
                    temp.Add(_foodList[i]);
                }
            }
            
            var s = ItemGenerator.Shuffle(temp.ToArray());
            
			return s[0];
        }

		private Food ConvertFromData(FoodData data)
		{
			var food = new Food();
			food.SetFood(data.Id, data.Sprite, data.FoodType);
			return food;
		}

        private IEnumerator ValidateAnswer(Food answer)
        {
			// The timer is paused while the feedback plays and resumed on every path, so the
			// animation time is not counted against the player.
			_timer.StopTimer();

			if(answer.Id == _preferredFoods[_currentShownFood].Id)
            {
                _currentShownFood++;
                // The combo bonus uses the count before the increment. With _scorePerCorrect 10
                // and _comboScore 5, three correct drops in a row score 10, 15 and 20. A wrong
                // drop resets the count to 0.
                _scoringSystem.AddScore(_scorePerCorrect + (_comboScore * _comboCount));
                _starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);
                _comboCount++;
                // More foods are still wanted from this character: play the correct feedback and
                // swap the goal sprite while it is faded out.
                if (_currentShownFood < _preferredFoods.Length)
                {
					_characterHolder.rectTransform.DOPunchAnchorPos(Vector2.up * 10f, .3f);
					Singleton<AudioManager>.Instance.PlaySFX(_onCorrectSFX);
					Instantiate(_onCorrectFX, _plate.transform.position, _onCorrectFX.transform.rotation);
					// WaitForSeconds(0f) waits one frame before the fade starts.
					yield return new WaitForSeconds(0f);
					_goalHolder.DOFade(0f, .25f);
					yield return new WaitForSeconds(.5f);
					_goalHolder.sprite = _preferredFoods[_currentShownFood].Sprite;
					yield return new WaitForSeconds(.5f);
					_goalHolder.DOFade(1f, .25f);
					_timer.ResumeTimer();
				}
				else
                {
					_characterHolder.rectTransform.DOPunchAnchorPos(Vector2.up * 10f, .3f);
					Singleton<AudioManager>.Instance.PlaySFX(_onClearStageSFX);
					Instantiate(_onClearStageFX, _plate.transform.position, _onClearStageFX.transform.rotation);
					Instantiate(_onClearStageFX, _characterHolder.transform.position, _onClearStageFX.transform.rotation);
					// Both cursors move before the new stage is built, so the goal sprite below is
					// read from index 0 of the new list.
					_currentShownFood = 0;
					_currentStage++;
					yield return new WaitForSeconds(0f);
					_characterHolder.DOFade(0f, .25f);
					_goalHolder.DOFade(0f, .25f);
					// Old options are destroyed before SetCurrentStageData spawns new ones into
					// the same holders.
					_optionHolder.RemoveFromHolder();
					yield return new WaitForSeconds(.5f);
					// The modulo cycles through the shuffled characters again once every character
					// has had a stage. With 3 characters, stage 4 uses the character at index 1.
					SetCurrentStageData(_charaSequence[_currentStage % _charaSequence.Length]);
					_characterHolder.sprite = _charaSequence[_currentStage % _charaSequence.Length].CharacterSprite;
					_goalHolder.sprite = _preferredFoods[_currentShownFood].Sprite;
					yield return new WaitForSeconds(.5f);
					// Sends the foods on the plate back, and shows the new character and goal only
					// after the swap is done.
					_plate.ResetFoodOnPlate();
					_characterHolder.DOFade(1f, .25f);
					_goalHolder.DOFade(1f, .25f);
					_timer.ResumeTimer();
				}
			}
            else
            {
                Singleton<AudioManager>.Instance.PlaySFX(_onWrongSFX);
                _timer.ResumeTimer();
                _comboCount = 0;
            }
        }

        private void ShowResult()
        {
			Singleton<AudioManager>.Instance.StopSFX(_timeUpSFX);
            _timer.StopTimer();
			_timerText.text = "0";
			// The result panel is shown only when _result is still null, so a second call does not
			// open another panel.
			if (_result == null)
				ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
        }
	}
}
