/*
 * Moves a computer-controlled rival along the track by following a precomputed list of run and
 * tired segments. Init reads the finish distance and game duration from the game manager and picks
 * one of five randomly chosen speed patterns. Each pattern is built so that distance over time
 * adds up to the finish distance within the game's duration. While both the game and the runner
 * are enabled, Update advances the runner by the current segment's speed and counts that segment's
 * remaining time down. It moves to the next segment when that time goes below zero and stops when
 * the list runs out.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.ButtonMashing
{
    public class ButtonMashRivalInput : MonoBehaviour
    {
        /// <summary>
        /// Only a rival of type Tentacle moves in Update, and any other type stays where it is.
        /// </summary>
        [SerializeField]
        private RivalType _rivalType;

        private float _duration;
        private float _distance;
        private RunPatternData[] _patterns;
        private int _currPattern;
        /// <summary>
        /// Tracks the last animation call (0 for none, 1 for running, 2 for tired), so SetRunning
        /// and SetTired fire only when the action changes and not on every frame.
        /// </summary>
        private int _state;
        private Runner _runner;

        /// <summary>
        /// Returns null once every segment has been used, which makes Update stop moving the rival.
        /// </summary>
        private RunPatternData CurrPattern
        {
            get
            {
                if (_currPattern < _patterns.Length)
                {
                    return _patterns[_currPattern];
                }
                else
                {
                    return null;
                }
            }
        }

        private void Start()
        {
            _runner = GetComponent<Runner>();
        }

        /// <summary>
        /// Must run before Update reaches CurrPattern, because _patterns is null until it does. The
        /// distance is the distance per tap times the number of taps needed to finish.
        /// </summary>
        public void Init()
        {
            _distance = GameManager.Instance.XPerTap * GameManager.Instance.TapToFinish;
            _duration = GameManager.Instance.Duration;
            _patterns = GeneratePattern();
            _currPattern = 0;
            _state = 0;
        }

        void Update()
        {
            if (GameManager.Instance.Enabled && _runner.Enabled)
            {
                if (CurrPattern != null)
                {
                    if (_rivalType == RivalType.Tentacle)
                    {
                        if (CurrPattern.Duration > 0)
                        {
                            if (CurrPattern.Action == RunPatternAction.Run)
                            {
                                if (_state != 1)
                                {
                                    _runner.SetRunning();
                                    _state = 1;
                                }
                                _runner.CurrX += CurrPattern.Speed * Time.deltaTime;
                            }
                            else
                            {
                                if (_state != 2)
                                {
                                    _runner.SetTired();
                                    _state = 2;
                                }
                            }

                            // RunPatternData is a class, so this decrement changes the stored
                            // segment itself, and its remaining time carries over to later frames.
                            CurrPattern.Duration -= Time.deltaTime;
                            if (CurrPattern.Duration < 0)
                            {
                                _currPattern++;
                            }
                        }
                    }
                }
            }
        }

        void OnDestroy()
        {
            _patterns = null;
            _runner = null;
        }

        /// <summary>
        /// Picks one of five plans and returns segments whose speed times duration adds up to
        /// _distance.
        /// </summary>
        private RunPatternData[] GeneratePattern()
        {
            RunPatternData[] patterns = new RunPatternData[0];

            // The int overload of Random.Range excludes its upper bound, so the roll is 0 to 4.
            int patternRoll = Random.Range(0, 5); ;

            if (patternRoll == 0)
            {
                //comeback
                float idleDuration = Random.Range(2, 4);
                // idleDuration comes from the int overload and is 2 or 3 seconds. The rest of the
                // time is spent running at one speed, for example 85 units over 20 seconds with 3
                // idle gives 17 seconds at speed 5.
                float runDuration = _duration - idleDuration;
                float totalSpeed = _distance / runDuration;
                // The run is split at this fraction around the idle pause, and the two run parts
                // still add up to runDuration.
                float percentage = Random.Range(0.35f, 0.75f); //Inclusive;
                patterns = new RunPatternData[3]
                {
                    new RunPatternData(RunPatternAction.Run, totalSpeed, runDuration * percentage),
                    new RunPatternData(RunPatternAction.Tired, 0, idleDuration),
                    new RunPatternData(RunPatternAction.Run, totalSpeed, runDuration * (1-percentage))
                };
            }
            else if (patternRoll == 1)
            {
                //constant speed
                float totalSpeed = _distance / _duration;
                // A single segment covers the whole duration at distance divided by duration.
                patterns = new RunPatternData[1]
                {
                    new RunPatternData(RunPatternAction.Run, totalSpeed, _duration),
                };
            }
            else if (patternRoll == 2)
            {
                //slowly progress
                int n = 8;
                // Step i covers startSpeed + i + 1 units, which is 3 up to 10. With n = 8 the
                // units total 2 × 8 + 36 = 52, the same value totalConstantSpeed adds up to.
                int startSpeed = 2;
                int totalConstantSpeed = (startSpeed * n);
                for (int i = 1; i <= n; i++)
                    totalConstantSpeed += i;
                // forceStep is the distance for one unit. For example 104 distance over 16 seconds
                // gives forceStep 2 and timeStep 2, so the speeds rise from 3 to 10.
                float forceStep = _distance / totalConstantSpeed;
                float timeStep = _duration / n;
                patterns = new RunPatternData[n];
                for (int i = 0; i < n; i++)
                {
                    // Dividing the step's distance by timeStep turns it into a speed that covers
                    // that distance in one step.
                    float speed = forceStep * (startSpeed + i + 1) / timeStep;
                    patterns[i] = new RunPatternData(RunPatternAction.Run, speed, timeStep);
                }
            }
            else if (patternRoll == 3)
            {
                //fast then slow
                int n = 8;
                // Uses the same sum of 52 units as the rising plan, but the units are given in
                // reverse order.
                int startSpeed = 2;
                int totalConstantSpeed = (startSpeed * n);
                for (int i = 1; i <= n; i++)
                    totalConstantSpeed += i;
                float forceStep = _distance / totalConstantSpeed;
                float timeStep = _duration / n;
                patterns = new RunPatternData[n];
                for (int i = 0; i < n; i++)
                {
                    // startSpeed + (n - i) runs from 10 down to 3, so the rival starts fast and
                    // slows down.
                    float speed = forceStep * (startSpeed + (n - i)) / timeStep;
                    patterns[i] = new RunPatternData(RunPatternAction.Run, speed, timeStep);
                }
            }
            else if (patternRoll == 4)
            {
                //Variations
                float totalTired = 8f; //tired about 8 seconds.
                // About 8 seconds in total are spent tired, and the run speed is set so the
                // remaining time covers the whole distance.
                float totalRun = _duration - totalTired;
                float totalSpeed = _distance / totalRun;
                float[] percentages = new float[5]
                {
                    Random.Range(0.1f, 0.15f), //1
                    Random.Range(0.2f, 0.25f), //2
                    Random.Range(0.3f, 0.4f), //3
                    Random.Range(0.5f, 0.65f), //4
                    Random.Range(0.85f, 0.9f), //5
                };

                // The tired time is split evenly over the five pauses, 1.6 seconds each.
                float tiredStep = totalTired / percentages.Length;
                // The 11 entries are laid out as run, then four pairs of tired and run, then a
                // final tired and run.
                patterns = new RunPatternData[percentages.Length * 2 + 1];

                // The percentages are increasing cumulative points on the run. Each run segment
                // covers the gap between two neighbouring points, so together with the first and
                // last parts they add up to all of totalRun.
                patterns[0] = new RunPatternData(RunPatternAction.Run, totalSpeed, totalRun * percentages[0]);
                for (int i = 1; i < percentages.Length; i++)
                {
                    patterns[2 * i - 1] = new RunPatternData(RunPatternAction.Tired, 0, tiredStep);
                    patterns[2 * i] = new RunPatternData(RunPatternAction.Run, totalSpeed, totalRun * (percentages[i] - percentages[i - 1]));
                }

                // The last pause comes after the fifth point, and the final run covers what
                // remains up to 100%.
                patterns[percentages.Length * 2 - 1] = new RunPatternData(RunPatternAction.Tired, 0, tiredStep);
                patterns[percentages.Length * 2] = new RunPatternData(RunPatternAction.Run, totalSpeed, totalRun * (1 - percentages[percentages.Length - 1]));
            }

            return patterns;
        }
    }

    /// <summary>
    /// One segment of a rival's plan. Action chooses between running and tired, Speed is distance
    /// per second while running, and Duration is seconds remaining, which Update counts down in
    /// place.
    /// </summary>
    class RunPatternData
    {
        public RunPatternAction Action;
        public float Speed;
        public float Duration;

        public RunPatternData(RunPatternAction action, float speed, float duration)
        {
            Action = action;
            Speed = speed;
            Duration = duration;
        }
    }

}
