/*
 * Sets up and runs the snake round. Awake applies the level's look from a LevelConfiguration and
 * links the star slider to the scoring system. SnakeManager adds points through AddTheScore, ends
 * the round through ShowTheResult and plays sounds through PlaySFX. Several overrides are empty or
 * only call the base.
 */
using UnityEngine;
using com.kleberswf.lib.core;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA.MiniGame.Snake
{
    public class GameManager : BaseGameManager
    {

        [SerializeField] private DefaultScoreView _score;
        [SerializeField] private UIStarTracker _starTracker;

        [SerializeField] private GameObject _baseground;
        [SerializeField] private Image _background;
        [SerializeField] private LevelConfiguration _defaultConfiguration;

        [SerializeField] private SpriteRenderer[] _borders = new SpriteRenderer[4];
        private NormalScoringSystem _scoringSystem;

        protected override void Awake()
        {
            base.Awake();

            // The as cast gives null when GameData holds no configuration or one of another type,
            // and the default configuration is used instead.
            LevelConfiguration lvlConfig = Singleton<GameData>.Instance.LevelConfiguration as LevelConfiguration;
            if (lvlConfig == null)
                lvlConfig = _defaultConfiguration;

            _background.sprite = lvlConfig.Background;
            _baseground.GetComponent<SpriteRenderer>().sprite = lvlConfig.Baseground;
            // The level's DrawBorders flag shows or hides all borders together; every entry in
            // _borders must be assigned.
            foreach (SpriteRenderer border in _borders)
                border.enabled = lvlConfig.DrawBorders;

            // NormalScoringSystem is read from this same object.
            _scoringSystem = GetComponent<NormalScoringSystem>();
            _starTracker.InitView(_scoringSystem);

            if (lvlConfig.DecorativePrefab != null)
                Instantiate(lvlConfig.DecorativePrefab);
        }


        protected override void OnStart()
        {

        }

        protected override void Update()
        {
            base.Update();

            // The score view is refreshed from the scoring system every frame.
            _score.Score = _scoringSystem.Score;
            _score.UpdateView();
        }

        protected override void OnTutorialClosed()
        {

        }

        protected override void OnCountDownCompleted()
        {

        }

        protected override void OnPaused()
        {
            base.OnPaused();
        }

        protected override void OnResumed()
        {
            base.OnResumed();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _score = null;
            _starTracker = null;
            _baseground = null;
            _background = null;
            _borders = null;
            _defaultConfiguration = null;
            _scoringSystem = null;
        }

        public void AddTheScore(int score)
        {
            _scoringSystem.AddScore(score);
            // Float casts avoid integer division: a score of 30 out of a max of 120 gives 0.25,
            // where int division would give 0.
            _starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);
        }

        public void ShowTheResult()
        {
            // The result panel gets the raw Score.
            ShowResultPanel(_scoringSystem.Score, _scoringSystem.GetStar());
        }

        public void PlaySFX(AudioDetail Clip)
        {
            Singleton<AudioManager>.Instance.PlaySFX(Clip);
        }

        /// <summary>
        /// Switches between pause and resume based on the base class's _isGamePaused.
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
    }
}
