/*
 * Value type for a grid cell position, compared by X and Y through Equals and the == and !=
 * operators, with NotDefined at (-1, -1) as a marker for no cell.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GARRETRA.MiniGame.MatchThree
{
    public struct Coord : IEquatable<Coord>
    {
        /// <summary>
        /// Negative on both axes, so it never equals a cell with non-negative indices.
        /// </summary>
        public static Coord NotDefined = new Coord(-1, -1);

        private int _x;
        private int _y;

        public Coord(int x, int y)
        {
            this._x = x;
            this._y = y;
        }

        public int X
        {
            get
            {
                return _x;
            }

            set
            {
                _x = value;
            }
        }

        public int Y
        {
            get
            {
                return _y;
            }

            set
            {
                _y = value;
            }
        }

        public override string ToString()
        {
            return string.Format("[Coord: X={0}, Y={1}]", X, Y);
        }

        public bool Equals(Coord other)
        {
            if (this._x == other.X && this._y == other.Y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unboxes the argument, so a non-Coord argument throws InvalidCastException and null
        /// throws NullReferenceException.
        /// </summary>
        public override bool Equals(object other)
        {
            Coord otherCoord = (Coord)other;
            return Equals(otherCoord);
        }

    

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        
        // Must Use use the (!=) and (==) operators
        public static bool operator ==(Coord c1, Coord c2)
        {
            return c1.Equals(c2);
        }

        // Must Use use the (!=) and (==) operators
        public static bool operator !=(Coord c1, Coord c2)
        {
            return !c1.Equals(c2);
        }

        /// <summary>
        /// Linear scan that casts each element to Coord and returns false for an empty sequence.
        /// For items (0,0), (1,2) and other (1,2) it returns true on the second element.
        /// </summary>
        public static bool IEnumerableContaint(IEnumerable items, Coord other)
        {
            foreach (Coord coord in items)
            {
                if (coord.Equals(other))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
