/*
 * Integer cell coordinate, used as StageWall and GoalItem grid positions, with component-wise add,
 * subtract and divide-by-int.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Maze.Class
{ 
    /// <summary>
    /// Describe cell partionings in sequentialcoordinates
    /// </summary>
    [System.Serializable]
    public struct IntVector2
    {
        public int x, y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static IntVector2 operator +(IntVector2 a, IntVector2 b)
        {
            // a is a struct copy, so changing it leaves the caller's operand untouched.
            a.x += b.x;
            a.y += b.y;
            return a;
        }

        public static IntVector2 operator -(IntVector2 a, IntVector2 b)
        {
            a.x -= b.x;
            a.y -= b.y;
            return a;
        }

        public static IntVector2 operator /(IntVector2 a, int b)
        {
            // Integer division truncates toward zero: (5, -3) / 2 gives (2, -1).
            a.x /= b;
            a.y /= b;
            return a;
        }
    }
}
