/*
 * A collectible that, when touched by an object tagged Player, gives that player's
 * PlayerController one of four timed buffs, lights the matching HUD slot and removes itself. The
 * buff is chosen in the Inspector. Start caches the renderer's sprite for the HUD icon and loads
 * the field lifetime. If the item is set to age, Update counts that lifetime down, and the last
 * half second fades the item out before it is destroyed. The pickup effect and the base trigger
 * handling come from Pickables.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Maze.Class
{
    public class PowerUp : Pickables
    {
        [SerializeField]
        private PowerUpType _powerUpType;
        [SerializeField]
        private float _buffDuration;
        /// <summary>
        /// When false, the item never counts down and stays until picked up.
        /// </summary>
        [SerializeField]
        private bool _isAged;
        /// <summary>
        /// Seconds an aged item stays on the field, the last 0.5 s of which are spent fading.
        /// </summary>
        [SerializeField]
        private float _stayOnFieldDuration;
        [SerializeField]
        private SpriteRenderer _powerUpSprite;
        [SerializeField]
        private Sprite _inactiveSprite;

        /// <summary>
        /// Field sprite captured in Start and passed to the HUD as the active buff icon.
        /// </summary>
        private Sprite _sprite;
        private bool _isGameOngoing;
        private float _timeRemaining;

        private void Start()
        {
            _isGameOngoing = true;
            _timeRemaining = _stayOnFieldDuration;
            _sprite = _powerUpSprite.sprite;
            
        }

        private void Update()
        {
            if (_isAged)
            {
                _timeRemaining -= Time.deltaTime;

                // From 0.5 s left, DestroyThis runs every frame to fade and finally remove the
                // item.
                if (_timeRemaining < 0.5f)
                {
                    DestroyThis();
                }
            }
        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            base.OnTriggerEnter2D(other);

            if (other.gameObject.CompareTag("Player"))
            {
                _ = Instantiate(_onPickupEffect, transform.position, Quaternion.identity);
                // Looked up in parents, so the touching collider may sit on a child of the player
                // object.
                var player = other.gameObject.GetComponentInParent<PlayerController>();
                // Size buffs share the first HUD slot and speed buffs the second; PlayerController
                // cancels the opposite buff of each pair.
                switch (_powerUpType)
                {
                    case PowerUpType.Expand:
                        player.ActivateExpand(_buffDuration);
                        player.TurnOnSizeBuffIndicator(_sprite, _inactiveSprite);
                        break;
                    case PowerUpType.Shrink:
                        player.ActivateShrink(_buffDuration);
                        player.TurnOnSizeBuffIndicator(_sprite, _inactiveSprite);
                        break;
                    case PowerUpType.Haste:
                        player.ActivateHaste(_buffDuration);
                        player.TurnOnSpeedBuffIndicator(_sprite, _inactiveSprite);
                        break;
                    case PowerUpType.Slow:
                        player.ActivateSlow(_buffDuration);
                        player.TurnOnSpeedBuffIndicator(_sprite, _inactiveSprite);
                        break;
                }
                
                Destroy(gameObject);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _powerUpSprite = null;
            _inactiveSprite = null;
            _sprite = null;
        }

        private void DestroyThis()
        {
            if (!_isGameOngoing)
            {
                Destroy(gameObject);
            }
            else
            {
                // Alpha scales with the last half second: at 0.25 s left it is 0.25 / 0.5 = 0.5,
                // reaching zero as the item is removed.
                GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, _timeRemaining / 0.5f);
                if (_timeRemaining < 0.0f)
                {
                    Destroy(gameObject);
                }
            }
        }

        /// <summary>
        /// Each value maps to one Activate call and one indicator slot in OnTriggerEnter2D.
        /// </summary>
        [System.Serializable]
        enum PowerUpType
        {
            Expand,
            Shrink,
            Haste,
            Slow
        }
    }
}
