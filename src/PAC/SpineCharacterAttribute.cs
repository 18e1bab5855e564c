/*
 * Marker property attribute with no data; it only tags a field.
 */
namespace GARRETRA.PAC
{
    using UnityEngine;

    public class SpineCharacterAttribute : PropertyAttribute
    {
        #region Constructor

        public SpineCharacterAttribute()
        {
        }

        #endregion
    }
}
