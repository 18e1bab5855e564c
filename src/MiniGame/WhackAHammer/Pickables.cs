/*
 * Drives one falling pickable in the hammer mini-game: either a hammer the player must swat or a
 * non-hammer item the player should let through. On spawn it picks a random sprite, aims a fixed
 * velocity at a randomly chosen object tagged Player, and adjusts life and speed by hammer type.
 * Touching the player or losing all life through Swatted reports to GameManager.Instance, plays an
 * effect and destroys the object. A DOTween tween animates the life slider, and a reference to it
 * is kept so a newer swat can cancel an unfinished one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.WhackAHammer
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Pickables : MonoBehaviour
    {
        [SerializeField] bool _isHammer;
        /// <summary>
        /// Only read when _isHammer is true; its ordinal (A=0 … E=4) is also the score passed to
        /// AddScore when a hammer is destroyed.
        /// </summary>
        [System.Serializable] enum HammerType { A, B, C, D, E }
        [SerializeField] HammerType _hammerType;

        [SerializeField] float _baseSpeed = 1f;
        /// <summary>
        /// Swats needed to destroy this object; Start raises it for hammer types B, C and E.
        /// </summary>
        int _life = 1;

        [SerializeField] SpriteRenderer _renderer;

        [Header("Life bar")]
        [SerializeField] Slider _slider;

        [Header("If hammer's sprite is more than 1, set the sprites here")]
        [SerializeField] Sprite[] _hammerSprites;

        [Header("VFX")]
        [SerializeField] GameObject _onTapFX;
        [SerializeField] GameObject _onDestroyedFX;
        [SerializeField] GameObject _onHitPlayerFX;

        GameObject[] _players;
        Rigidbody2D _rb;
        Vector2 _direction;

        Tweener _slidingTween;
        int _lifeDisableIndex;

        /// <summary>
        /// Life after Start's type adjustment, used as the denominator for the slider fraction;
        /// only set when a slider is assigned.
        /// </summary>
        int _maxLife;

        void Awake()
        {
            if(_hammerSprites.Length > 0)
            {
                int rand = Random.Range(0, _hammerSprites.Length);
                // A SpriteRenderer on this object takes the random sprite; without one, the
                // serialized _renderer (for example on a child) gets it.
                if(GetComponent<SpriteRenderer>() == null)
                {
                    _renderer.sprite = _hammerSprites[rand];
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = _hammerSprites[rand];
                }
            }
        }

        void Start()
        {
            _rb = GetComponent<Rigidbody2D>();
            // Requires at least one object tagged Player; the direction is fixed here and never
            // re-aimed, so the pickable flies straight at that player's position at spawn time.
            _players = GameObject.FindGameObjectsWithTag("Player");
            int rand = Random.Range(0, _players.Length);
            _direction = (_players[rand].transform.position - transform.position).normalized;

            // Type A keeps the defaults (1 life, base speed); D is three times as fast, and E has
            // 5 lives at half speed.
            if(_isHammer)
                switch (_hammerType)
                {
                    case HammerType.B:
                        _life = 2;
                        break;
                    case HammerType.C:
                        _life = 3;
                        break;
                    case HammerType.D:
                        _baseSpeed *= 3f;
                        break;
                    case HammerType.E:
                        _life = 5;
                        _baseSpeed *= .5f;
                        break;
                }

            if (_slider != null)
            {
                _maxLife = _life;
                _slider.value = 1f;
                // Non-hammers keep the slider's state set above but hide it, since they always die
                // on the first swat.
                if (!_isHammer)
                    _slider.gameObject.SetActive(false);
            }

            _rb.velocity = _direction * _baseSpeed;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Hammers cost the player a life on contact, while other pickables reward score and a
            // life for being allowed to reach the player.
            if (other.gameObject.CompareTag("Player"))
            {
                if (_isHammer)
                    GameManager.Instance.ReduceLife();
                else
                {
                    GameManager.Instance.AddScore();
                    GameManager.Instance.AddLife();
                }
                    

                GameManager.Instance.PlayOnHitPlayer(_onHitPlayerFX, transform.position, _isHammer);

                Destroy(gameObject);
            }
        }

        void FixedUpdate()
        {
            // Movement is halted every physics step while the manager reports the game as paused
            // or otherwise disabled.
            if (!GameManager.Instance.Enabled)
            {
                _rb.velocity = Vector2.zero;
            }
        }

        void OnDestroy()
        {
            _renderer = null;
            _slider = null;
            _hammerSprites = null;
            _onTapFX = null;
            _onDestroyedFX = null;
            _onHitPlayerFX = null;
            _players = null;
            _rb = null;
            _slidingTween = null;
        }

        public void Swatted()
        {
            _life--;
            // At zero life a hammer scores its type ordinal, so type A adds 0, while swatting a
            // non-hammer is penalised.
            if (_life <= 0)
            {
                
                if (_isHammer)
                    GameManager.Instance.AddScore((int)_hammerType);
                else
                    GameManager.Instance.ReduceScore();

                GameManager.Instance.PlayOnDestroyed(_onDestroyedFX, transform.position, _isHammer);

                Debug.Log("Destroyed");

                Destroy(gameObject);
            }
            else
            {
                GameManager.Instance.PlayOnTap(_onTapFX, transform.position, _isHammer);

                _renderer.gameObject.transform.DOPunchPosition(Vector3.right * .2f, .2f, 20, 1f);

                if (_slider != null)
                {
                    // A tween still running from an earlier swat is killed without completing, and
                    // its callback is run by hand so the reference is cleared before a new tween
                    // starts.
                    if (_slidingTween != null)
                    {
                        _slidingTween.Kill(false);
                        OnSlideCompleted();
                    }

                    // Example: type C starts with 3 lives, so one swat leaves 2 and the slider
                    // slides to 2/3 ≈ 0.67 over 0.3 s.
                    float newVal = (float)_life / _maxLife;

                    _slidingTween = _slider.DOValue(newVal, .3f).OnComplete(OnSlideCompleted);
                }    
            }
        }

        void OnSlideCompleted()
        {
            _slidingTween = null;
        }
    }
}
