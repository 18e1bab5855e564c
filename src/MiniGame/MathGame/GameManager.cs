/*
 * Runs a timed math mini-game. Each wave spawns floating items showing a number or an expression,
 * and the player must tap them in ascending order of value. Awake reads a LevelConfiguration,
 * sizes the scoring from the total item count of all waves, and sets the Timer to call ShowResult
 * when it expires. After the base countdown, GenerateStage builds a wave: SetStageValues fills
 * _items and _values, items spawn at clear random points, and _values is sorted. Update sends
 * clicks to PlayOnItemClick, which checks each tap against the next expected value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using com.kleberswf.lib.core;
using GARRETRA.Utility;

namespace GARRETRA.MiniGame.MathGame
{
    public class GameManager : BaseGameManager
    {
        [SerializeField] private Camera _minigameCamera;

        [SerializeField] private AudioDetail _rightSFX;
        [SerializeField] private AudioDetail _rightFinishWaveSFX;
        [SerializeField] private AudioDetail _wrongSFX;
        [SerializeField] private AudioDetail _injuryTimeSFX;

        [SerializeField] private LevelConfiguration _defaultConfiguration;
        [SerializeField] private MathItem _mathItemPrefab;

        [SerializeField] private Text _timerText;
        [SerializeField] private Text _waveText;

        [SerializeField] private GameObject _nextStageContainer;

        [SerializeField] private Transform _bottomLeftPoint;
        [SerializeField] private Transform _topRightPoint;
        [SerializeField] private Transform _playerPosition;

        [SerializeField] private UIStarTracker _starTracker;

        [SerializeField] private Animator _playerAnim;
        [SerializeField] private ParticleSystem _bubbles;

        [SerializeField] private GameObject _onItemClickedFX;

        /// <summary>
        /// This static reference is set in Awake and cleared in OnDestroy, so Instance is null
        /// whenever no manager exists.
        /// </summary>
        private static GameManager _instance;

        private MathGameScoringSystem _scoringSystem;
        private Timer _timer;
        private List<float> _values;
        private List<GameObject> _spawnedObjects;
        private List<MathItemData> _items;

        private float _duration;
        /// <summary>
        /// Each entry is the number of items in that wave. The array length is the number of waves.
        /// </summary>
        private int[] _wave;
        /// <summary>
        /// Index into the sorted _values of the next value the player must tap.
        /// </summary>
        private int _currentWaveItemIndex;
        /// <summary>
        /// SetStageValues first sets this from the wave size. GenerateStage then resets it to the
        /// number of items that actually spawned.
        /// </summary>
        private int _currentWaveTotalCount;
        private int _currentWave;
        private int _currentRetryCount;

        private int _totalItemCount;

        private bool _firstStage;
        private int _minimumValue;
        private int _maximumValue;

        private bool _useNegative = false;
        private bool _useOperator = false;
        /// <summary>
        /// The index order here matches the characters of _operators. Index 4, the space, means "no
        /// operator" and is always enabled.
        /// </summary>
        private bool[] _shownOperators = new bool[5];
        private string _operators = "+-x: ";

        private Vector3 _inputPos;
        private Vector3 _offset;
        private RaycastHit2D _hitInfo;

        private bool _generateStageLock;

        /// <summary>
        /// Counts down real time between injury-time ticks during the last 10 seconds.
        /// </summary>
        private float _secondsCounter = 1;

        public static GameManager Instance
        {
            get { return _instance; }
        }

        protected override void Awake()
        {
            _nextStageContainer.SetActive(false);

            base.Awake();
            // The bubbles' offset from the player is captured before the player is moved. This
            // keeps the bubbles in the same place relative to the player.
            _offset = _bubbles.gameObject.transform.position - _playerAnim.gameObject.transform.position;
            _playerAnim.gameObject.transform.position = _playerPosition.transform.position;
            _bubbles.gameObject.transform.position = _playerPosition.transform.position + _offset;

            _instance = this;

            // If GameData holds no configuration of this game's type, the serialized default is
            // used.
            LevelConfiguration configuration = GameData.Instance.LevelConfiguration as LevelConfiguration;
            if (configuration == null)
            {
                configuration = _defaultConfiguration;
            }

            _values = new List<float>();
            _items = new List<MathItemData>();
            _spawnedObjects = new List<GameObject>();

            _duration = configuration.Duration;
            _wave = configuration.Waves;
            _minimumValue = configuration.Minimum;
            _maximumValue = configuration.Maximum;

            _useNegative = configuration.UseNegatives;

            // Operators are used only if at least one of the four flags is set. Otherwise each
            // item shows a plain number.
            _useOperator =
                configuration.UsePembagian ||
                configuration.UsePenjumlahan ||
                configuration.UsePengurangan ||
                configuration.UsePerkalian;

            _shownOperators[0] = configuration.UsePenjumlahan; // +
            _shownOperators[1] = configuration.UsePengurangan; // -
            _shownOperators[2] = configuration.UsePerkalian; // *
            _shownOperators[3] = configuration.UsePembagian; // :
            _shownOperators[4] = true;

            _totalItemCount = 0;
            // The total item count over all waves drives the scoring. For example, waves {5, 7}
            // give 12.
            for (int a = 0; a < _wave.Length; a++) _totalItemCount += _wave[a];

            _generateStageLock = false;

            _timer = GetComponent<Timer>();
            // When the countdown runs out, ShowResult is called in the same way as when the last
            // item is tapped.
            _timer.OnCountDownComplete = ShowResult;
            _timer.SetDuration(_duration);
            _timer.IsCountDown = true;
            _timerText.text = string.Empty + (int) _duration;

            _bubbles.Stop(true);

            _scoringSystem = GetComponent<MathGameScoringSystem>();
            // The base score is split evenly, and each retry costs a third of it. With integer
            // division and 20 items, that gives 500 per item and 166 per retry.
            _scoringSystem.BaseScorePerQuestion = 10000 / _totalItemCount;
            _scoringSystem.PenaltyPerRetry = 10000 / _totalItemCount / 3;
            _scoringSystem.SetMaxScore(_totalItemCount);
            _scoringSystem.ResetScore();

            _starTracker.InitView(_scoringSystem);

            _currentRetryCount = 0;
            _currentWave = 0;

            _firstStage = true;
        }

        protected override void Update()
        {
            base.Update();

            if (_timer.IsActive)
            {
                // Whole seconds are shown rounded up, and the display never goes below 0. For
                // example, 9.2 shows as 10.
                _timerText.text = (_timer.GetCurrentTimer() > 0 ? Mathf.Ceil(_timer.GetCurrentTimer()) : 0) + string.Empty;

                if (_timer.GetCurrentTimer() < 10f)
                {
                    _secondsCounter -= Time.deltaTime;

                    if (_secondsCounter < 0)
                    {
                        AudioManager.Instance.PlaySFX(_injuryTimeSFX);
                        // In the last 10 seconds a tick plays every second. Once 3 or fewer
                        // seconds remain, it plays every half second.
                        _secondsCounter = _timer.GetCurrentTimer() > 3 ? 1 : 0.5f;
                    }
                }

                // Clicks are handled only while the timer runs, so taps during stage generation or
                // after the end are ignored.
                DetectTouch();
            }

            // The wave number is shown 1-based, for example "2 / 3".
            _waveText.text = string.Format("{0} / {1}", _currentWave + 1, _wave.Length);
        }

        protected override void OnCountDownCompleted()
        {
            // The first wave is built only after the base class's countdown completes.
            StartCoroutine(GenerateStage());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _minigameCamera = null;

            _rightSFX = null;
            _rightFinishWaveSFX = null;
            _wrongSFX = null;
            _injuryTimeSFX = null;

            _defaultConfiguration = null;
            _mathItemPrefab = null;

            _timerText = null;
            _waveText = null;

            _nextStageContainer = null;

            _bottomLeftPoint = null;
            _topRightPoint = null;
            _playerPosition = null;

            _starTracker = null;

            _playerAnim = null;
            _bubbles = null;

            _onItemClickedFX = null;

            _scoringSystem = null;
            _timer = null;
            _values = null;
            _spawnedObjects = null;
            _items = null;

            _wave = null;
            _shownOperators = null;

            _instance = null;
        }

        private IEnumerator GenerateStage()
        {
            // The timer is stopped while the wave is built, so spawning time does not count
            // against the player.
            _timer.StopTimer();

            // Destroy previous spawned objects
            if (_spawnedObjects.Count > 0)
            {
                // Items left from the previous wave are destroyed before new values are made.
                for (int a = 0; a < _spawnedObjects.Count; a++) Destroy(_spawnedObjects[a]);
                _spawnedObjects.Clear();
            }

            // Set question & answer sets
            yield return StartCoroutine(SetStageValues());

            // The trigger and the waits give the player's animation and the bubbles time to play
            // before items appear.
            _playerAnim.SetTrigger("Tiup");
            yield return new WaitForSeconds(0.8333333f);

            _bubbles.Play(true);
            yield return new WaitForSeconds(1f);

            // Generate the items
            for (int a = 0; a < _items.Count; a++)
            {
                // A position is clear when no 2D collider lies within 3 units. For the retries,
                // the radius drops to 2 units. The first check plus up to 1001 retries are made
                // before the item is given up.
                int tries = 1000;
                float x = Random.Range(_bottomLeftPoint.position.x, _topRightPoint.position.x);
                float y = Random.Range(_bottomLeftPoint.position.y, _topRightPoint.position.y);
                bool clear = SpawnPosIsClear(new Vector3(x, y), 3f);
                while (tries >= 0 && !clear)
                {
                    x = Random.Range(_bottomLeftPoint.position.x, _topRightPoint.position.x);
                    y = Random.Range(_bottomLeftPoint.position.y, _topRightPoint.position.y);
                    clear = SpawnPosIsClear(new Vector3(x, y), 2f);
                    tries--;
                }

                // If found a clear position, spawn the item. If not skip it and remove it from values list
                if (clear)
                {
                    // Each spawned item waits 1.5 seconds divided by the item count, so the whole
                    // wave appears over about 1.5 seconds.
                    AudioManager.Instance.PlaySFX("select");

                    MathItem item = Instantiate(_mathItemPrefab, new Vector3(x, y), Quaternion.identity);
                    string shownText = !string.IsNullOrEmpty(_items[a].ShownText) ? _items[a].ShownText : _items[a].Value.ToString();
                    // MathItem receives the raw ShownText, and its SetMathItem call restarts its
                    // appearance with the new text.
                    item.SetMathItem(_items[a].ShownText, _items[a].Value);
                    _spawnedObjects.Add(item.gameObject);

                    yield return new WaitForSeconds(1.5f / _items.Count);
                }
                else
                {
                    // An item that could not be placed is removed from both lists. Its value then
                    // takes no part in the order, and the wave shrinks by one.
                    _values.RemoveAll((float val) =>
                    {
                        return val == _items[a].Value;
                    });
                    _items.RemoveAt(a);
                    // The index steps back because RemoveAt shifts the next item into slot a.
                    a--;
                }
            }

            // Start the timer
            if (_firstStage)
            {
                // The first wave starts the timer. Later waves resume it from where it was
                // stopped.
                _firstStage = false;
                _timer.StartTimer();
            }
            else
            {
                _timer.ResumeTimer();
            }

            // Sort the values from small to big
            _values.Sort((a, b) =>
            {
                return a.CompareTo(b);
            });
            // After sorting, _values[0] is the smallest value and is the first one the player must
            // tap.
            _currentWaveTotalCount = _values.Count;
        }

        private IEnumerator SetStageValues()
        {
            // The wave size is read from the configuration for the current wave.
            _currentWaveTotalCount = _wave[_currentWave];

            _items.Clear();
            _items.TrimExcess();
            _values.Clear();
            _values.TrimExcess();

            // Two separate shuffles of every integer in [min, max] supply the left and right
            // numbers. Their positions step forward independently.
            int[] value1Candidates = GenerateRandomIntSequence(_minimumValue, _maximumValue);
            int[] value2Candidates = GenerateRandomIntSequence(_minimumValue, _maximumValue);
            int candidateCount = value1Candidates.Length;

            int candidate1Index = 0;
            int candidate2Index = 0;
            int selector = 0;

            // a advances only when a new distinct value is accepted. Duplicates keep the loop
            // going with a different pair of numbers.
            for (int a = 0; a < _currentWaveTotalCount;)
            {
                float num1 = value1Candidates[candidate1Index];
                float num2 = value2Candidates[candidate2Index];

                // Convert to absolute value if negatives cannot be used
                if (!_useNegative)
                {
                    // Without negatives, candidates drawn from a negative range are mirrored. For
                    // example, -4 becomes 4.
                    if (num1 < 0) num1 = -num1;
                    if (num2 < 0) num2 = -num2;
                }

                string text; float value;

                if (_useOperator)
                {
                    // A random operator slot is chosen, then moved forward cyclically to the next
                    // enabled slot. The space slot is always enabled, so this search always ends.
                    int rand = Random.Range(0, _shownOperators.Length);
                    bool reverse = false;
                    bool noOper = false;

                    while (!_shownOperators[rand])
                    {
                        rand = ++rand % _shownOperators.Length;
                    }
                    char oper = _operators[rand];

                    switch (oper)
                    {
                        // Addition
                        case '+':
                            {
                                value = num1 + num2;
                            }
                            break;

                        // Subtraction
                        case '-':
                            {
                                if (_useNegative)
                                {
                                    value = num1 - num2;
                                }
                                else
                                {
                                    if (num1 > num2)
                                    {
                                        value = num1 - num2;
                                    }
                                    else
                                    {
                                        // Without negatives, the smaller number is subtracted from
                                        // the larger. For example, num1=2 and num2=5 give value 3,
                                        // and reverse makes the text "5-2".
                                        value = num2 - num1;
                                        reverse = true;
                                    }
                                }
                            }
                            break;

                        // Multiplication
                        case 'x':
                            {
                                value = num1 * num2;
                            }
                            break;

                        // Division
                        case ':':
                            {
                                // The dividend is rounded up to the next multiple of the divisor,
                                // so every quotient is a whole number. For example, 7 and 3 have
                                // remainder 1, so 7 becomes 9, the value is 3 and the text is
                                // "9:3". A zero divisor is first raised to 1.
                                if (num1 > num2)
                                {
                                    if (num2 == 0) num2++;

                                    float remainder = num1 % num2;
                                    if (remainder != 0) num1 = num1 + num2 - remainder;
                                    value = num1 / num2;
                                }
                                else
                                {
                                    if (num1 == 0) num1++;

                                    float remainder = num2 % num1;
                                    if (remainder != 0) num2 = num2 + num1 - remainder;
                                    value = num2 / num1;
                                    reverse = true;
                                }
                            }
                            break;
                        default:
                            // Random.Range(0, 100) returns 0 to 99, so results of 0 to 50 pick
                            // num2 (51 in 100) and the rest pick num1.
                            value = Random.Range(0, 100) <= 50 ? num2 : num1;
                            noOper = true;
                            break;
                    }

                    if (noOper)
                    {
                        text = value.ToString();
                    }
                    else if (reverse)
                    {
                        string n1 = num2.ToString();
                        // A negative right operand is put in brackets. For example, 3 and -2 with
                        // '+' show as "3+(-2)".
                        string n2 = num1 < 0 ? '(' + num1.ToString() + ')' : num1.ToString();
                        text = n1 + oper + n2;
                    }
                    else
                    {
                        string n1 = num1.ToString();
                        string n2 = num2 < 0 ? '(' + num2.ToString() + ')' : num2.ToString();
                        text = n1 + oper + n2;
                    }
                }
                else
                {
                    value = Random.Range(0, 100) <= 50 ? num2 : num1;
                    text = value.ToString();
                }

                // Values must be unique within a wave, because taps are matched by value against
                // the sorted list.
                if (_values.Contains(value))
                {
                    // selector % 3 decides which candidate index moves: 1 moves the first, 2 moves
                    // the second, and 0 moves both. Each index wraps with the modulo.
                    selector = Random.Range(0, 98);
                    switch (selector % 3)
                    {
                        case 1:
                            candidate1Index = ++candidate1Index % candidateCount;
                            break;
                        case 2:
                            candidate2Index = ++candidate2Index % candidateCount;
                            break;
                        default:
                            candidate1Index = ++candidate1Index % candidateCount;
                            candidate2Index = ++candidate2Index % candidateCount;
                            break;
                    }
                }
                else
                {
                    // Add values to list
                    MathItemData item = new MathItemData(text, value);
                    _items.Add(item);
                    _values.Add(value);

                    // go to the next value
                    a++;
                    // After a value is accepted, the candidates move on in the same way, so the
                    // next item starts from a different pair.
                    selector = Random.Range(0, 98);
                    switch (selector % 3)
                    {
                        case 1:
                            candidate1Index = ++candidate1Index % candidateCount;
                            break;
                        case 2:
                            candidate2Index = ++candidate2Index % candidateCount;
                            break;
                        default:
                            candidate1Index = ++candidate1Index % candidateCount;
                            candidate2Index = ++candidate2Index % candidateCount;
                            break;
                    }
                }
            }

            // This coroutine has no waits, and its lists are complete by the time GenerateStage
            // continues.
            yield return null;
        }

        private void DetectTouch()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _inputPos = Input.mousePosition;

                // A zero-direction raycast from the click's world point returns the collider under
                // the pointer, if any.
                _hitInfo = Physics2D.Raycast(_minigameCamera.ScreenToWorldPoint(_inputPos), Vector2.zero);
                if (_hitInfo)
                {
                    MathItem item = _hitInfo.transform.gameObject.GetComponent<MathItem>();
                    if (item != null)
                    {
                        StartCoroutine(PlayOnItemClick(_hitInfo.transform.gameObject.GetComponent<MathItem>()));
                    }
                }
            }
        }

        private int[] GenerateRandomIntSequence(int min, int max)
        {
            // The array holds every integer from min to max inclusive. For example, min -2 and max
            // 2 give 5 numbers, shuffled by ItemGenerator.
            int[] numbers = new int[max - min + 1];
            int index = 0;

            for (int a = min; a <= max; a++)
            {
                numbers[index] = a;
                index++;
            }

            numbers = ItemGenerator.Shuffle<int>(numbers);
            return numbers;
        }

        private IEnumerator PlayOnItemClick(MathItem item)
        {
            // A tap is correct only if its value equals the next smallest remaining value in the
            // sorted list.
            if (item.Value == _values[_currentWaveItemIndex])
            {
                // Go to next item
                _currentWaveItemIndex++;

                // Add score for this item
                _scoringSystem.AddScore(_currentRetryCount);
                // The retry count passed to AddScore covers the wrong taps since the last correct
                // one. It resets so the next item starts with no penalty.
                _currentRetryCount = 0;

                // Update the star tracker ui
                _starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);

                // If this item isn't the last item, do the scale up, then scale down
                if (_currentWaveItemIndex < _currentWaveTotalCount)
                {
                    AudioManager.Instance.PlaySFX(_rightSFX);
                    item.GetComponent<Collider2D>().enabled = false;
                    // The item grows by 0.5 over 0.1 seconds, then shrinks to zero over 0.4
                    // seconds.
                    item.transform.DOScale(item.transform.localScale.x + 0.5f, 0.1f)
                        .OnComplete(() =>
                        {
                            item.transform.DOScale(0f, 0.4f);
                        });

                    if (_onItemClickedFX != null)
                    {
                        yield return new WaitForSeconds(0.5f);
                        GameObject fx = Instantiate(_onItemClickedFX, item.transform.position, _onItemClickedFX.transform.rotation);
                    }

                    yield return new WaitForSeconds(0.5f);
                }

                // If this item is the last item,
                else
                {
                    AudioManager.Instance.PlaySFX(_rightFinishWaveSFX);

                    // If this is the last wave, show the win panel
                    if (_currentWave + 1 == _wave.Length)
                    {
                        // On the final wave the timer stops at once, and ShowResult runs 1.5
                        // seconds later through Invoke by method name.
                        _timer.StopTimer();
                        item.transform.DOScale(item.transform.localScale.x + 0.5f, 0.1f)
                            .OnComplete(() =>
                            {
                                item.transform.DOScale(0f, 0.4f);
                            });

                        if (_onItemClickedFX != null)
                        {
                            yield return new WaitForSeconds(0.5f);
                            GameObject fx = Instantiate(_onItemClickedFX, item.transform.position, _onItemClickedFX.transform.rotation);
                        }

                        Invoke("ShowResult", 1.5f);
                    }

                    // If not a last wave, go to the next wave
                    else
                    {
                        // The wave index moves forward and the tap index resets to 0 before
                        // GenerateStage reads _wave[_currentWave].
                        _currentWave++;
                        _currentWaveItemIndex = 0;
                        _timer.StopTimer();

                        item.transform.DOScale(item.transform.localScale.x + 0.5f, 0.1f)
                            .OnComplete(() =>
                            {
                                item.transform.DOScale(0f, 0.4f);
                            });

                        if (_onItemClickedFX != null)
                        {
                            yield return new WaitForSeconds(0.5f);
                            GameObject fx = Instantiate(_onItemClickedFX, item.transform.position, _onItemClickedFX.transform.rotation);
                        }

                        yield return new WaitForSeconds(0.5f);
                        _nextStageContainer.SetActive(true);

                        yield return new WaitForSeconds(1.5f);
                        // The next-stage banner stays shown until the new wave has fully spawned.
                        yield return StartCoroutine(GenerateStage());

                        _nextStageContainer.SetActive(false);
                    }
                }
            }
            else
            {
                // A wrong tap shakes the item, removes 2 seconds and counts a retry. For example,
                // 30.4 seconds left becomes a new 28.4-second countdown.
                item.transform.DOPunchScale(item.transform.localScale / 2f, 0.1f, 10);

                AudioManager.Instance.PlaySFX(_wrongSFX);

                float timer = _timer.GetCurrentTimer();
                timer -= 2f;
                _timer.SetDuration(timer);
                _timer.StartTimer();

                _currentRetryCount++;
            }
        }

        /// <summary>
        /// The remaining time is written raw, without the rounding Update uses. Then the score and
        /// stars go to the base class's result panel.
        /// </summary>
        private void ShowResult()
        {
            _timer.StopTimer();
            _timerText.text = _timer.GetCurrentTimer().ToString();

            AudioManager.Instance.StopSFX(_injuryTimeSFX);

            int resultScore = _scoringSystem.GetResultScore();
            int resultStars = _scoringSystem.GetStar();
            ShowResultPanel(resultScore, resultStars);
        }

        private bool SpawnPosIsClear(Vector3 pos, float radius)
        {
            // A position is clear only when no 2D collider overlaps the circle.
            Collider2D[] insiders = Physics2D.OverlapCircleAll(pos, radius);
            if (insiders.Length > 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Switches between the base class's resumed and paused states, depending on _isGamePaused.
        /// </summary>
        private void TogglePause()
        {
            if (_isGamePaused)
            {
                OnResumed();
            }
            else
            {
                OnPaused();
            }
        }

        /// <summary>
        /// The maximum is exclusive here. For example, minimum 0, maximum 5 and exception {2} give
        /// {0, 1, 3, 4}, shuffled.
        /// </summary>
        private int[] GetDistinctNumbers(int minimum, int maximum, List<int> exception)
        {
            List<int> list = new List<int>();
            for (int index = minimum; index < maximum; ++index)
                if (!exception.Contains(index))
                    list.Add(index);

            return ItemGenerator.Shuffle(list.ToArray());
        }
    }
}
