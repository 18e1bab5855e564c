/*
 * Spins its object about the z axis at 10 times _speed degrees per second, whatever the frame
 * rate.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Maze.Utility
{
    public class Rotator : MonoBehaviour
    {
        [SerializeField]
        private float _speed;

        private void Update()
        {
            var rotationVector = new Vector3(0.0f, 0.0f, 10.0f * _speed);
            transform.Rotate(rotationVector * Time.deltaTime);
        }
    }
}
