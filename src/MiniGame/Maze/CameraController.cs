/*
 * Makes the camera follow the Player-tagged object from LateUpdate, after that frame's Update
 * calls have moved it. The first frame with no player finds it, centres the camera on it and
 * stores the offset; later frames reapply that offset.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    public class CameraController : MonoBehaviour
    {
        GameObject _player;
        Vector3 _offset;
        
        private void Start()
        {
            
        }

        private void Update()
        {
            
        }

        private void LateUpdate()
        {
            //check if player is null
            if (_player == null)
            {
                //find said player
                _player = GameObject.FindGameObjectWithTag("Player");
                transform.position = new Vector3(_player.transform.position.x,
                                                _player.transform.position.y,
                                                transform.position.z);

                // With x and y just copied, the offset holds only the depth gap, which keeps the
                // player centred.
                _offset = transform.position - _player.transform.position;
            }
            else
            {
                //follow player and keep camera position
                transform.position = _player.transform.position + _offset;
            }
        }

        private void OnDestroy()
        {
            _player = null;
        }
    }
}
