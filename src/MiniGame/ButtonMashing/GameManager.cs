/*
 * Runs a tap-to-race minigame between a player Runner and a rival whose prefab and RivalType come
 * from a LevelConfiguration. Awake builds the rival, resets both runners and sets the finish
 * distance. Each frame while Enabled, Update plays random extra sounds, drives the timer, scrolls
 * the scene through UpdatePositions and tests both runners against the finish. AI races end
 * directly through OnFinish, which records the first winner and calls GameOver to show the
 * results. Paper races add a countdown and a chain of tweens and coroutines before OnFinish, and
 * _gameOver and _postGameEnd keep each ending from running twice.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

namespace GARRETRA.MiniGame.ButtonMashing
{
    /// <summary>
    /// Scene-wide manager reached through Instance; Runner calls back into it for XPerTap,
    /// StopThreshold and OnRunnerTired.
    /// </summary>
    public class GameManager : BaseGameManager
    {
        [SerializeField]
        private RectTransform _mainWorld;
        [SerializeField]
        private RectTransform _finishFlag;
        [SerializeField]
        private GameObject _playerPrefab;
        [SerializeField]
        private ParallaxBackground[] _backgrounds;
        [SerializeField]
        private NoScoreView _score;
        [SerializeField]
        private ProgressBar _progressBar;
        
        [SerializeField]
        [Header("Minigame Prefabs")]
        private Text _timerText;
        
        [SerializeField]
        [Header("Rival")]
        private LevelConfiguration _defaultConfiguration;
        
        /// <summary>
        /// World units each tap queues on a Runner; multiplied by _tapToFinish it gives the finish
        /// x, 50 × 50 = 2500 with the defaults.
        /// </summary>
        [SerializeField]
        private float _xPerTap = 50f;
        /// <summary>
        /// Seconds without a tap before a Runner turns tired; Runner also divides by it to set its
        /// glide speed, so it must stay above zero.
        /// </summary>
        [SerializeField]
        private float _stopThreshold = 0.2f;
        [SerializeField]
        private float _startRotation = 10f;
        [SerializeField]
        private float _duration = 20f;
        /// <summary>
        /// How far before the finish the scene stops scrolling: with the defaults the world scrolls
        /// until player x 1600, then the player sprite itself moves over the last 900 units.
        /// </summary>
        [SerializeField]
        private float _cameraStopDistance = 900f;
        [SerializeField]
        private int _tapToFinish = 50;

        #region Additional SFX
        /// <summary>
        /// Seconds until the first random extra sound in Update; after each play it is reset to a
        /// random 3 to 6 seconds.
        /// </summary>
        private float _additionalSFXInterval = 5f;
        #endregion
        [SerializeField]
        [Header("Containers")]
        private GameObject _playerContainer;
        [SerializeField]
        private GameObject _rivalContainer;
        [SerializeField]
        private GameObject _VFXContainer;
        [SerializeField]
        [Header("Background")]
        private RectTransform _background;

        #region Paper Exclusive Variables
        /// <summary>
        /// Extra distance the rival must cover past the finish x to count as finished, so it needs
        /// 2550 on the default track.
        /// </summary>
        private float _rivalHandicap = 50f;
        private float _rivalDelay = 2.5f;
        [SerializeField] [Header("Paper Exclusive")]
        private GameObject _kertasTerbang;
        #endregion

        private GameObject _rivalPrefab;
        private AudioDetail _backgroundSound;
        private AudioDetail[] _additionalSFX;
        private RivalType _rivalType;

        private Runner _player;
        private Runner _rival;
        private Timer _timer;
        private Runner _winner;

        private TargetTimeScoringSystem _scoringSystem;

        
        /// <summary>
        /// _stopDistance is where scrolling stops; _currY stays 0 and is only passed to the
        /// backgrounds as their y.
        /// </summary>
        private float _xToFinish;
        private float _stopDistance;
        private float _currY;

        /// <summary>
        /// _gameOver turns Enabled off and so freezes Update's race logic; _postGameEnd stops
        /// PostGame from starting its tweens twice.
        /// </summary>
        private bool _gameOver;
        private bool _countDownCompleted;
        private bool _positionSet;
        private bool _useBackgroundSound;
        private bool _postGameEnd;
        private bool _malikJumped;

        private static GameManager _instance;
        public static GameManager Instance { get { return _instance; } }
        public float XPerTap { get { return _xPerTap; } }
        public float StopThreshold { get { return _stopThreshold; } }
        /// <summary>
        /// Gate for all per-frame race logic in Update: false while paused, after the game ends,
        /// while the tutorial panel is showing, or before the countdown finishes.
        /// </summary>
        public bool Enabled { get { return !_isGamePaused && !_gameOver && !_tutorial.Panel.activeInHierarchy && _countDownCompleted; } }

        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public int TapToFinish
        {
            get { return _tapToFinish; }
            set
            {
                _tapToFinish = value;
            }
        }

        public RivalType RivalType { get { return _rivalType; } }

        protected override void Awake()
        {
            base.Awake();
            
            // A missing or differently typed shared configuration falls back to the serialized
            // default, so the rest of Awake reads config without further checks.
            LevelConfiguration config = GameData.Instance.LevelConfiguration as LevelConfiguration;
            if (config == null)
            {
                config = _defaultConfiguration;
            }
            _rivalPrefab = config.RivalPrefab;
            _rivalType = config.RivalType;

            _useBackgroundSound = config.UseBGS;
            _additionalSFX = config.AdditionalSFX;
            if (_useBackgroundSound)
            {
                _backgroundSound = config.BGS;
            }

            // The rival is created under its container at unit scale. AI rivals sit at the
            // container origin, while Paper rivals are raised to y 170 and the VFX and
            // _kertasTerbang objects start hidden until the win sequence shows them.
            GameObject rival = Instantiate(_rivalPrefab);
            rival.transform.SetParent(_rivalContainer.transform);
            rival.transform.localScale = Vector3.one;
            //Set rival position based on rival type
            if (_rivalType == RivalType.AI)
            {
                rival.transform.localPosition = Vector3.zero;
            }
            else if (_rivalType == RivalType.Paper)
            {
                rival.transform.localPosition = new Vector3(0, 170, rival.transform.localPosition.z);
                _VFXContainer.SetActive(false);
                _kertasTerbang.SetActive(false);
            }
            // The player Runner is taken from the object referenced by _playerPrefab rather than
            // spawned, and it receives the level's tired sound.
            _player = _playerPrefab.GetComponent<Runner>();
            _player.OnTiredSFX = config.TiredSFX;
            _rival = rival.GetComponent<Runner>();

            _scoringSystem = GetComponent<TargetTimeScoringSystem>();
            _timer = GetComponent<Timer>();
            _timer.SetDuration(_duration);
            
            // Only the first manager registers as Instance; a later one destroys its own
            // GameObject.
            if (_instance == null) _instance = this;
            else
                Destroy(gameObject);
            // Finish x and scroll stop are derived before UpdatePositions and the flag placement
            // need them, e.g. 50 × 50 = 2500, minus 900 gives 1600.
            _xToFinish = _tapToFinish * _xPerTap;
            _stopDistance = _xToFinish - _cameraStopDistance;
            _currY = 0f;
            _gameOver = false;
            _countDownCompleted = false;
            _positionSet = false;
            // Init zeroes each runner's progress and enables it; the rival's input component, when
            // present, is initialised after its Runner.
            _player.Init();
            _rival.Init();

            if (_rival.GetComponent<ButtonMashRivalInput>() != null)
            {
                _rival.GetComponent<ButtonMashRivalInput>().Init();
            }
            
            _winner = null;
            
            // The flag sits at the finish x inside the scrolling world and keeps its own y.
            _finishFlag.anchoredPosition = new Vector2(_xToFinish, _finishFlag.anchoredPosition.y);

            // The countdown text and its parent are shown only in Paper races, the only mode whose
            // Update spends _duration.
            if (_rivalType != RivalType.Paper)
            {
                _timerText.gameObject.SetActive(false);
                _timerText.transform.parent.gameObject.SetActive(false);
            }
            // Lays out the runners, progress bar and backgrounds once, so the first frame matches
            // zero progress.
            UpdatePositions();
            
        }

        protected override void OnStart()
        {
            // Starts the timer and shows the starting score and the duration in whole seconds.
            _timer.StartTimer();
            _score.Score = _scoringSystem.Score;
            _score.UpdateView();
            _timerText.text = string.Format("{0}", (int)_duration);
        }

        protected override void Update()
        {
            base.Update();

            // Runs once, on the first Update, so the Paper rival's head start is applied after
            // Awake has set up both runners.
            if (!_positionSet)
            {
                if (_rivalType == RivalType.Paper)
                {
                    PreGamePositions((int)_rivalType);
                }
                _positionSet = true;
            }

            if (Enabled)
            {
                #region Additional SFX
                // Extra sounds play only when the level lists some; the countdown advances only on
                // frames where Enabled is true.
                if (_additionalSFX.Length > 0)
                {
                    if (_additionalSFXInterval > 0f)
                    {
                        _additionalSFXInterval -= Time.deltaTime;
                    }
                    else
                    {
                        Singleton<AudioManager>.Instance.PlaySFX(_additionalSFX[Random.Range(0, _additionalSFX.Length)]);
                        _additionalSFXInterval = Random.Range(3f, 6f);
                    }
                }
                #endregion
                // The timer runs on every enabled frame until the player has been recorded as the
                // winner.
                if (_winner != _player)
                {
                    _timer.ResumeTimer();
                }
                else
                {
                    _timer.StopTimer();
                }
                
                UpdatePositions();
                _timerText.text = string.Format("{0}", (int)_duration);

                //Game Over when time is up
                if (_rivalType == RivalType.Paper)
                {
                    // Paper races spend _duration by frame time until the game ends.
                    if (!_gameOver)
                    {
                        _duration -= Time.deltaTime;
                    }
                    // Running out of time stops the player, its button and the timer, then starts
                    // the losing sequence. Setting _gameOver turns Enabled off, so this branch
                    // runs once.
                    if (_duration < 0)
                    {
                        _gameOver = true;
                        _player.SetTired();
                        _player.SetEnabled(false);
                        _player.GetComponent<ButtonMashPlayerInput>().EnableButton(false);
                        _timer.StopTimer();
                        PostGame(_rivalType, false);
                    }
                }

                //If player reached threshold distance
                if (_winner != _player && Mathf.Round(_player.CurrX) >= _xToFinish)
                {
                    // Reached when the player's rounded x hits the finish, e.g. 2499.6 rounds to
                    // 2500 and counts; the tap and tired sounds are cut first.
                    _player.GetComponent<ButtonMashPlayerInput>().StopTapSFX();
                    Singleton<AudioManager>.Instance.StopSFX(_player.OnTiredSFX);

                    // Only a first finisher plays the win animation and tires the other runner; in
                    // Paper races the player's Win call is skipped.
                    if (_winner == null)
                    {
                        if (_rivalType != RivalType.Paper)
                        {
                            _player.Win();
                        }
                        _rival.SetTired();
                    }

                    // In every mode the player stops moving and its button is disabled once across
                    // the line.
                    _player.SetEnabled(false);
                    _player.GetComponent<ButtonMashPlayerInput>().EnableButton(false);

                    //If minigame type is paper, then the win sequence will be different.
                    if (_rivalType == RivalType.Paper)
                    {
                        //This version only counts up player won.
                        if ((int)_duration > 0)
                        {
                            // With at least one whole second left the win sequence starts after a
                            // 2 second pause; at 0.x seconds left, (int) truncates to 0 and the
                            // else branch treats it as a loss.
                            _gameOver = true;
                            StartCoroutine(WaitForSeconds(2f));
                        }
                        //GameOver if time is up.
                        else
                        {
                            // Out of whole seconds: the timer is stopped if it is still running
                            // and the losing sequence plays.
                            _gameOver = true;
                            if (_timer.IsActive)
                            {
                                _timer.StopTimer();
                            }
                            PostGame(_rivalType, false);
                        }
                    }
                    //Else if normal random opponent
                    else if (_rivalType == RivalType.AI)
                    {
                        // In an AI race the player's finish ends the game at once.
                        OnFinish(_player);
                    }


                }
                //If rival reached threshold distance
                else if (_winner != _rival && Mathf.Round(_rival.CurrX) >= _xToFinish + _rivalHandicap)
                {
                    // If the rival reaches finish plus handicap first, it wins, the player tires,
                    // and OnFinish ends the game as a loss.
                    if (_winner == null)
                    {
                        _rival.Win();
                        _player.SetTired();
                    }

                    _rival.SetEnabled(false);
                    OnFinish(_rival);
                }
            }
            
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Drops references on destroy; the static Instance is cleared only if it still points
            // to this manager, so a destroyed duplicate leaves the live one registered.
            _mainWorld = null;
            _finishFlag = null;
            _playerPrefab = null;
            _backgrounds = null;
            _score = null;
            _progressBar = null;

            _timerText = null;
            _defaultConfiguration = null;
            _playerContainer = null;
            _rivalContainer = null;
            _VFXContainer = null;
            _background = null;

            _kertasTerbang = null;

            _rivalPrefab = null;
            _backgroundSound = null;
            _additionalSFX = null;


            _player = null;
            _rival = null;
            _timer = null;
            _winner = null;

            _scoringSystem = null;

            if (_instance == this) _instance = null;
        }
        
        protected override void OnCountDownCompleted()
        {
            _countDownCompleted = true;
        }

        protected override void OnTutorialClosed()
        {
            // Closing the tutorial starts the background sound, when the level uses one, and one
            // random extra sound right away; OnFinish stops the background sound.
            if (_useBackgroundSound)
            {
                AudioManager.Instance.PlaySFX(_backgroundSound);
            }
            #region Additional SFX
            if (_additionalSFX.Length > 0)
            {
                AudioManager.Instance.PlaySFX(_additionalSFX[Random.Range(0, _additionalSFX.Length)]);
            }
            #endregion
        }

        /// <summary>
        /// With type 1 the rival gets a 350 unit head start in both position and CurrX, so its
        /// progress icon matches its place; any other value puts both runners at local x 0.
        /// </summary>
        public void PreGamePositions(int type)
        {
            if (type == 1)
            {
                _rival.transform.localPosition = new Vector3(350, _rival.transform.localPosition.y, 0);
                _rival.CurrX = 350;
            }
            else
            {
                _player.transform.localPosition = new Vector3(0, _player.transform.localPosition.y, 0);
                _rival.transform.localPosition = new Vector3(0, _rival.transform.localPosition.y, 0);
            }
        }

        /// <summary>
        /// Turns progress into screen positions. Before _stopDistance the player stays at local x 0
        /// and the world scrolls by CurrX; past it the scroll holds at _stopDistance and the player
        /// moves, e.g. CurrX 2000 with stop 1600 puts the player at x 400. stopPos carries the
        /// scroll amount to the backgrounds.
        /// </summary>
        public void UpdatePositions()
        {
            float stopPos = _player.CurrX;

            //For random opponent, the players position and opponents position should be updated separately.
            if (_rivalType == RivalType.AI)
            {
                // AI rivals are drawn at their own CurrX minus the same scroll, so the gap on
                // screen is the real gap in progress.
                if (_player.CurrX < _stopDistance)
                {
                    _player.transform.localPosition = new Vector3(0, _player.transform.localPosition.y, 0);
                    _rival.transform.localPosition = new Vector3(_rival.CurrX - _player.CurrX, _rival.transform.localPosition.y, 0);
                }
                else
                {
                    _player.transform.localPosition = new Vector3(_player.CurrX - _stopDistance, _player.transform.localPosition.y, 0);
                    _rival.transform.localPosition = new Vector3(_rival.CurrX - _stopDistance, _rival.transform.localPosition.y, 0);
                    stopPos = _stopDistance;
                }
            }
            //Otherwise, the distance between the players position and the opponent wont be updated.
            else
            {
                // Other types keep the rival a fixed 400 units ahead of the player on screen,
                // whatever its CurrX.
                if (_player.CurrX < _stopDistance)
                {
                    _player.transform.localPosition = new Vector3(0, _player.transform.localPosition.y, 0);
                }
                else
                {
                    _player.transform.localPosition = new Vector3(_player.CurrX - _stopDistance, _player.transform.localPosition.y, 0);
                    stopPos = _stopDistance;
                }
                _rival.transform.localPosition = new Vector3(_player.transform.localPosition.x + 400, _rival.transform.localPosition.y, 0);
            }

            // Progress goes out as fractions of the finish x; the rival's can exceed 1 because it
            // must also pass the handicap, e.g. 2550 / 2500 = 1.02.
            _progressBar.UpdateProgress(_player.CurrX / _xToFinish, _rival.CurrX / _xToFinish);

            foreach (ParallaxBackground background in _backgrounds)
            {
                background.Set(stopPos, _currY);
            }

        }

        public void OnRunnerTired(Runner runner)
        {
        }

        /// <summary>
        /// Keeps only the first runner passed in as winner, so a later call still reports that
        /// first result. It then stops the background sound and ends the game, as a win only if
        /// that winner is the player.
        /// </summary>
        public void OnFinish(Runner runner)
        {
            if (_winner == null)
            {
                _winner = runner;
            }

            
            if (_useBackgroundSound)
            {
                AudioManager.Instance.StopSFX(_backgroundSound);
            }

            GameOver(_winner == _player);
        }

        /// <summary>
        /// Marks the game over and takes score and star from the scoring system, zeroing both on a
        /// loss. It then stops the player's tired sound and shows the result panel.
        /// </summary>
        public void GameOver(bool win = false)
        {
            _gameOver = true;

            int score = _scoringSystem.GetResultScore();
            int star = _scoringSystem.GetStar();

            //Set score to 0 if player lost.
            if (!win)
            {
                score = 0;
                star = 0;
            }

            AudioManager.Instance.StopSFX(_player.OnTiredSFX);

            ShowResultPanel(score, star);
        }

        /// <summary>
        /// Plays Paper-only endings; other types do nothing here. On a win the rival moves to 150
        /// units behind the player over 2 s, starting TweenCamera as it begins and hiding the rival
        /// when done. On a loss the rival moves 400 units further right over 6 s, then the game
        /// ends with the rival as winner.
        /// </summary>
        private void PostGame(RivalType rivalType,bool isPlayerWin)
        {
            //Winning Sequence
            if (isPlayerWin == true)
            {
                if (rivalType == RivalType.Paper)
                {
                    if (!_postGameEnd)
                    {
                        _player.Anim.SetBool("IsRunning", true);
                        _gameOver = true;
                        _postGameEnd = true;
                        //Move the rival behind the player
                        _rival.transform.DOLocalMoveX(_player.transform.localPosition.x - 150f, 2f)
                            .SetAutoKill()
                            .OnStart(() => TweenCamera())
                            .OnComplete(() => HidePaperRival());
                    }
                }
            }
            //Losing Sequence
            else
            {
                if (rivalType == RivalType.Paper)
                {
                    if (!_postGameEnd)
                    {
                        _gameOver = true;
                        _postGameEnd = true;
                        //Move the rival away
                        _rival.transform.DOLocalMoveX(_rival.transform.localPosition.x + 400f, 6f)
                            .SetAutoKill()
                            .OnComplete(() => OnFailedPaperCatch());
                    }
                }
            }
        }

        private void HidePaperRival()
        {
            _rival.gameObject.SetActive(false);
        }

        private void OnFailedPaperCatch()
        {
            OnFinish(_rival);
        }

        private void OnSucceedPaperCatch()
        {
            StartCoroutine(PostGameCoroutine(2f));
        }

        /// <summary>
        /// Sets the paper-win animation state and makes the player jump 60 units once in place over
        /// 2 s, then continues to OnSucceedPaperCatch.
        /// </summary>
        private void MalikJump()
        {
            _player.Anim.SetBool("IsRunning", true);
            _player.Anim.SetBool("IsPaper", true);
            _player.Anim.SetTrigger("PaperWin");
            _player.transform.DOLocalJump(_player.transform.localPosition, 60f, 1, 2f).OnComplete(() => OnSucceedPaperCatch());
        }

        private void OnFinishPlayer()
        {
            _VFXContainer.SetActive(false);
            OnFinish(_player);
        }

        /// <summary>
        /// Started by the rival tween in PostGame: shifts the background 400 and the player 200
        /// units left over 2 s, then runs MalikJump.
        /// </summary>
        public void TweenCamera()
        {
            _background.DOLocalMoveX(_background.transform.localPosition.x - 400f, 2f);
            _player.transform.DOLocalMoveX(_player.transform.localPosition.x - 200f, 2f).OnComplete(() => MalikJump());
        }    

        /// <summary>
        /// Last step of the Paper win: shows the VFX, waits value seconds, sets the shocked
        /// animation and shows _kertasTerbang. After another 2 s it brings the hidden rival back
        /// and moves it 600 units right, then OnFinishPlayer hides the VFX and ends the game as a
        /// win.
        /// </summary>
        IEnumerator PostGameCoroutine(float value)
        {
            _VFXContainer.SetActive(true);
            yield return new WaitForSeconds(value);
            _player.Anim.SetBool("IsShocked", true);
            yield return new WaitForSeconds(0f);
            _kertasTerbang.SetActive(true);
            yield return new WaitForSeconds(2f);
            _rival.gameObject.SetActive(true);
            _rival.transform.DOLocalMoveX(_rival.transform.localPosition.x + 600f, 2f).SetAutoKill().OnComplete(() => OnFinishPlayer());
        }

        /// <summary>
        /// Stops the timer so the remaining time freezes, waits value seconds, silences the tired
        /// sound, then starts the Paper winning sequence.
        /// </summary>
        IEnumerator WaitForSeconds(float value)
        {
            _timer.StopTimer();
            yield return new WaitForSeconds(value);
            Singleton<AudioManager>.Instance.StopSFX(_player.OnTiredSFX);
            _player.Anim.SetBool("IsRunning", true);
            PostGame(_rivalType, true);
        }

        IEnumerator WaitWhile(Animator anim)
        {
            yield return new WaitWhile(() => anim.GetCurrentAnimatorStateInfo(0).IsName("Avatar Malik Lompat"));
        }
    }
}
