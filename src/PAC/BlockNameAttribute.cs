/*
 * Marker property attribute with no fields; its constructor takes no arguments and does nothing.
 */
using UnityEngine;

namespace GARRETRA.PAC
{
    public class BlockNameAttribute : PropertyAttribute
    {
        public BlockNameAttribute()
        {
        }
    }

}
