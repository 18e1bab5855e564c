/*
 * Goal collectible: on contact with a Player-tagged collider it plays the inherited pickup sound,
 * reports to MazeGameManager, spawns the pickup effect and removes itself.
 */
using GARRETRA.MiniGame.Maze.Class;
using UnityEngine;

namespace GARRETRA.MiniGame.Maze.Class
{
    /// <summary>
    /// Object to be caught inside 
    /// thus advancing the game
    /// </summary>
    public class GoalItem : Pickables
    {
        private IntVector2 _coordinate;

        public IntVector2 Coordinate
        {
            get => _coordinate;
            set => _coordinate = value;
        }

        private void Start()
        {

        }

        private void Update()
        {

        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            base.OnTriggerEnter2D(other);
            if (other.gameObject.CompareTag("Player"))
            {
                MazeGameManager.Instance.AddGoalItem();

                Instantiate(_onPickupEffect, transform.position, Quaternion.identity);

                // The effect is a separate instance, so destroying this item leaves it playing.
                Destroy(this.gameObject);
            }
        }
    }
}
