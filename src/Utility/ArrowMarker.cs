using UnityEngine;
using System.Linq;

namespace GARRETRA.Utility
{
    /// <summary>
    /// Editor-only marker: draws a gizmo icon at the object's position plus the offset when it is
    /// selected.
    /// </summary>
    public class ArrowMarker : MonoBehaviour
    {
        // path to icon from Gizmos/
        // For example:
        // PathIcon = orb-icon.png, then root is Gizmos/orb-icon.png
        // PathIcon = Wisdom/orb-icon.png, then root is Gizmos/Wisdom/orb-icon.png
        [Header("Path Your Icon, Root 'Gizmos/'")]
        [SerializeField]
        private string _pathIcon;
        [SerializeField]
        private Vector3 _offset;

        public string PathIcon { get { return _pathIcon; } set { _pathIcon = value; } }
        public Vector3 Offset { get { return _offset; } set { _offset = value; } }

        public void OnDrawGizmosSelected()
        {
            // Unity looks for the icon under the Assets/Gizmos folder; a wrong path draws nothing.
            Gizmos.DrawIcon(transform.position + _offset, _pathIcon);
        }

    }
}
