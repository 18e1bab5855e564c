using GARRETRA.MiniGame.Maze.Class;
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// One wall block of the field's boundary, placed by LevelGenerator on its cell.
    /// </summary>
    public class StageWall : MonoBehaviour
    {
        public IntVector2 Coordinate { get; set; }
    }
}
