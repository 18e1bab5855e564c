/*
 * Moves one racer along the track from taps: each Tap queues GameManager.XPerTap of distance and
 * restarts a tired countdown of StopThreshold seconds. FixedUpdate feeds the queued distance into
 * CurrX, which GameManager reads to place the runner and judge the finish. Update turns the runner
 * tired when the countdown runs out. Pause freezes movement, countdown and animation; SetEnabled
 * stops only movement.
 */
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.MiniGame.ButtonMashing
{
    public class Runner : MonoBehaviour
    {
        private Animator _anim;

        private float _xRemaining;
        private float _xThreshold = 1f;
        private float _deceleration;
        private bool _paused;
        private bool _enabled;

        private AudioDetail _onTiredSFX;


        /// <summary>
        /// Animator found in children on first use and cached; SetTired, SetRunning and Win do
        /// nothing when none exists, while Pause expects one.
        /// </summary>
        public Animator Anim
        {
            get
            {
                if (_anim == null) _anim = GetComponentInChildren<Animator>();
                return _anim;
            }
        }
        public int TapCount { get; private set; }
        public bool Enabled
        {
            get { return _enabled; }
        }
        public float CurrX { get; set; }

        public AudioDetail OnTiredSFX
        {
            get { return _onTiredSFX; }
            set { _onTiredSFX = value; }
        }

        public void Init()
        {
            TapCount = 0;
            _xRemaining = 0f;
            CurrX = 0f;
            _deceleration = 0f;
            _enabled = true;
        }

        /// <summary>
        /// Counts down from the last tap; reaching zero calls SetTired once, because the countdown
        /// then stays at or below zero until the next Tap.
        /// </summary>
        private void Update()
        {
            if (!_paused && _deceleration > 0f)
            {
                _deceleration -= Time.deltaTime;
                if (_deceleration <= 0f)
                {
                    SetTired();
                }
            }
        }

        private void OnDestroy()
        {
            _anim = null;
            _onTiredSFX = null;
        }

        public void Tap()
        {
            TapCount += 1;
            _xRemaining += GameManager.Instance.XPerTap;
            _deceleration = GameManager.Instance.StopThreshold;
            SetRunning();
        }

        public void SetTired()
        {
            if (Anim != null)
            {
                Anim.SetBool("IsRunning", false);
                GameManager.Instance.OnRunnerTired(this);
                AudioManager.Instance.PlaySFX(_onTiredSFX);
            }

        }
        public void SetRunning()
        {
            if (Anim != null)
            {
                Anim.SetBool("IsRunning", true);
                AudioManager.Instance.StopSFX(_onTiredSFX);
            }

        }

        /// <summary>
        /// Eases toward the queued distance. Above 1 unit each step moves remaining / StopThreshold
        /// × fixedDeltaTime × 2, e.g. 50 / 0.2 × 0.02 × 2 = 10, leaving 40. At 1 unit or less the
        /// rest is taken at once, so the glide ends exactly.
        /// </summary>
        private void FixedUpdate()
        {
            if (!_paused && _enabled)
            {
                if (_xRemaining > 0f)
                {
                    float xPerFrame = _xRemaining;

                    if (xPerFrame > _xThreshold)
                    {
                        xPerFrame = (_xRemaining / GameManager.Instance.StopThreshold) * Time.fixedDeltaTime * 2f;
                    }
                    _xRemaining -= xPerFrame;
                    CurrX += xPerFrame;
                }
            }

        }

        public void Win()
        {
            if (Anim != null)
            {
                Anim.SetBool("IsRunning", true);
                Anim.SetTrigger("Win");
                AudioManager.Instance.StopSFX(_onTiredSFX);
            }
        }

        public void Pause(bool pause)
        {
            _paused = pause;
            if (pause)
            {
                Anim.speed = 0f;
            }
            else
            {
                Anim.speed = 1f;
            }
        }

        public void SetEnabled(bool enabled)
        {
            _enabled = enabled;
        }
    }
}
