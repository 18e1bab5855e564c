/*
 * Player character built on PlayerController: it mirrors the movement state into the Animator,
 * plays the move sound once per stretch of movement, and halts in place with a collision sound on
 * hitting an Obstacle-tagged collider.
 */
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// Controllable character by player
    /// </summary>
    public class Malik : PlayerController
    {
        private Animator _animator;

        private bool _isSFXPlayed;

        protected override void Start()
        {
            base.Start();
            _animator = GetComponent<Animator>();
            _animator.SetBool("IsMoving", false);
            _isSFXPlayed = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _animator = null;
        }

        protected override void PlayParticlesAndAnim()
        {
            _animator.SetBool("IsMoving", _isMoving);

            if (_isMoving)
            {
                // _isSFXPlayed keeps the sound from restarting on every call while moving; it
                // resets once a call sees _isMoving false.
                if (!_isSFXPlayed)
                {
                    Singleton<AudioManager>.Instance.PlaySFX(_playerSFX.MoveSFX, false);
                    _isSFXPlayed = true;
                }
            }
            else
            {
                Singleton<AudioManager>.Instance.StopSFX(_playerSFX.MoveSFX);
                _isSFXPlayed = false;
            }

            if (MazeGameManager.Instance.IsGameEnded())
            {
                Singleton<AudioManager>.Instance.StopSFX(_playerSFX.MoveSFX);
            }
        }

        private void OnCollisionEnter2D(Collision2D other) 
        {
            if(other.gameObject.CompareTag("Obstacle"))
            {
                // Every movement flag is cleared and _targetPlayerPos is set to where the body
                // stopped, so the stored target matches the halted position.
                _shouldBrake = false;
                _isVelocitySaved = false;
                _isMoving = false;

                player.velocity = Vector2.zero;
                _targetPlayerPos = transform.position;
                transform.position = _targetPlayerPos;

                // _isSFXPlayed is left as is; the next PlayParticlesAndAnim call, seeing _isMoving
                // false, resets it.
                Singleton<AudioManager>.Instance.StopSFX(_playerSFX.MoveSFX);
                Singleton<AudioManager>.Instance.StopSFX(_playerSFX.CollideSFX);
                Singleton<AudioManager>.Instance.PlaySFX(_playerSFX.CollideSFX, false);
            }
        }
    }
}
