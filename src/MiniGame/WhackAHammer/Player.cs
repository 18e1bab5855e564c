/*
 * Shows the player character in the hammer mini-game, swapping its sprite to reflect remaining
 * life, a brief happy or sad expression, or an almost-win pose near the end of the timer. Awake
 * starts on the last (healthiest) life sprite and Start publishes the sprite count as the
 * manager's PlayerLife. Each enabled frame Update runs the handler for the current expression;
 * ChangeExpression switches to Happy or Sad and restarts a count-up Timer that returns the state
 * to Normal after one second.
 */
using DG.Tweening;
using UnityEngine;

namespace GARRETRA.MiniGame.WhackAHammer
{
    public class Player : MonoBehaviour
    {
        public enum Expression
        {
            Normal, 
            Happy, 
            Sad
        }

        [SerializeField]
        [Tooltip("From dying to healthy")]
        Sprite[] _playerLifeSprites;

        [SerializeField] Sprite _almostWinSprite;

        [SerializeField] Sprite _happyExpression;
        [SerializeField] Sprite _sadExpression;

        [SerializeField] SpriteRenderer _renderer;
        [SerializeField] Animator _anim;

        Timer _timer;

        int _currentSpriteIdx;
        Expression _currentExpression;

        /// <summary>
        /// Set when the manager's RemainingLife differs from the shown index; the sprite is then
        /// applied on the following Normal frame.
        /// </summary>
        bool _shouldSet;
        /// <summary>
        /// Ensures the almost-win pop animation plays once rather than every frame.
        /// </summary>
        bool _hasChanged;
        

        void Awake()
        {
            _currentSpriteIdx = _playerLifeSprites.Length - 1;
            _renderer.sprite = _playerLifeSprites[_currentSpriteIdx];
            _currentExpression = Expression.Normal;
            _timer = GetComponent<Timer>();
        }

        void Start()
        {
            // The number of life sprites defines how many lives the player has.
            GameManager.Instance.PlayerLife = _playerLifeSprites.Length;
            GameManager.Instance.PlayerPos = transform.position;
        }

        void Update()
        {
            if (!GameManager.Instance.Enabled)
                return;

            switch (_currentExpression)
            {
                case Expression.Normal:
                    Normal();
                    break;
                case Expression.Happy:
                    Happy();
                    break;
                case Expression.Sad:
                    Sad();
                    break;
            }
        }

        void OnDestroy()
        {
            _playerLifeSprites = null;
            _almostWinSprite = null;
            _renderer = null;
            _anim = null;
            _happyExpression = null;
            _sadExpression = null;
            _timer = null;
        }

        void Normal()
        {
            // Under 2 s left the almost-win sprite is shown, but in any frame where _shouldSet is
            // also true the life sprite assigned below replaces it until the next frame.
            if(_almostWinSprite != null && GameManager.Instance.RemainingTime < 2f)
            {
                _renderer.sprite = _almostWinSprite;
                if (!_hasChanged)
                {
                    transform.DOPunchScale(Vector3.one / 4, .3f, 0, 0f);
                    _hasChanged = true;
                }
            }

            if (_shouldSet)
            {
                // RemainingLife is used directly as the sprite index; a negative value skips the
                // sprite swap.
                if (_currentSpriteIdx >= 0)
                {
                    _renderer.sprite = _playerLifeSprites[_currentSpriteIdx];
                    transform.DOPunchScale(Vector3.one / 4, .3f, 0, 0f);
                }
                
                _shouldSet = false;
            }
            // A change in life is only recorded here, so the new sprite and punch appear one frame
            // later through _shouldSet.
            if (_currentSpriteIdx != GameManager.Instance.RemainingLife)
            {
                _shouldSet = true;
                _currentSpriteIdx = GameManager.Instance.RemainingLife;
            }
        }

        void Happy()
        {
            // With no sprite for this expression the state falls straight back to Normal.
            if (_happyExpression == null)
            {
                _currentExpression = Expression.Normal;
                return;
            }

            _renderer.sprite = _happyExpression;

            if (_timer.GetCurrentTimer() > 1f)
            {
                _currentExpression = Expression.Normal;
                // Returning to Normal reapplies the current life sprite over the expression
                // sprite.
                _shouldSet = true;
            }
        }

        void Sad()
        {
            if (_sadExpression == null)
            {
                _currentExpression = Expression.Normal;
                return;
            }

            _renderer.sprite = _sadExpression;

            if (_timer.GetCurrentTimer() > 1f)
            {
                _currentExpression = Expression.Normal;
                _shouldSet = true;
            }
            
        }

        public void ChangeExpression(Expression expression)
        {
            // The timer is restarted so each new expression is held for a full second before Happy
            // or Sad reverts it.
            _timer.ResetTimer();
            _timer.StartCountUp();
            _currentExpression = expression;
            Punch();
        }

        public void Punch()
        {
            transform.DOPunchScale(Vector3.one / 4, .3f, 0, 0f);
        }
    }
}
