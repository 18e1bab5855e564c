/*
 * Keeps a shadow sprite under the player and mirrors the player's state in an Animator. The first
 * LateUpdate finds the object tagged Player and snaps to it, keeping the shadow's own depth. After
 * that the shadow follows at an offset that grows or shrinks with the player's size buff. Update
 * passes the hit, expand and shrink flags from PlayerController to the animator, and does nothing
 * until LateUpdate has found the player.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    public class ShadowController : MonoBehaviour
    {
        private GameObject _player;
        private Vector3 _offset;
        private Vector3 _initialOffset;
        private float _scaleX;
        private float _scaleY;
        private float _scaleZ;
        private Animator _anim;

        private void Start()
        {
            _anim = GetComponent<Animator>();
        }

        private void Update()
        {
            if (_player != null)
            {
                _anim.SetBool("IsHit", _player.GetComponent<PlayerController>().IsHittingObstacle);
                _anim.SetBool("ExpandActive", _player.GetComponent<PlayerController>().IsExpanded);
                _anim.SetBool("ShrinkActive", _player.GetComponent<PlayerController>().IsShrunk);
            }
        }

        private void LateUpdate()
        {
            if (_player == null)
            {
                _player = GameObject.FindGameObjectWithTag("Player");
                transform.position = new Vector3(_player.transform.position.x, _player.transform.position.y, transform.position.z);
                // The shadow sits 0.6 below the player; expanded makes that -1.2 and shrunk -0.3.
                _offset = new Vector3(0.0f, -0.6f, 0.0f);
                _initialOffset = _offset;
            }
            else
            {
                if (_player.GetComponent<PlayerController>().IsExpanded ||
                    _player.GetComponent<PlayerController>().IsShrunk)
                {
                    if (_player.GetComponent<PlayerController>().IsExpanded)
                    {
                        _offset = _initialOffset * 2.0f;
                    }

                    if (_player.GetComponent<PlayerController>().IsShrunk)
                    {
                        _offset = _initialOffset / 2.0f;
                    }
                }
                else
                {
                    _offset = _initialOffset;
                }

                // Since the offset's z is zero, from here on the shadow takes the player's depth.
                transform.position = _player.transform.position + _offset;
            }
        }

        private void OnDestroy()
        {
            _player = null;
            _anim = null;
        }
    }
}
