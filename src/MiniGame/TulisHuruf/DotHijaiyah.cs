using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA.MiniGame.TulisHuruf
{
    /// <summary>
    /// A dot of a letter. Pressing it starts a line, and dragging over the next dots of the same
    /// stroke connects them, until the finger is lifted.
    /// </summary>
    public class DotHijaiyah : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler
    {
        /// <summary>
        /// The stroke the line being drawn belongs to; null while no line is drawn.
        /// </summary>
        static SetOfDotCoordinator _drawing;

        /// <summary>
        /// Ends the line being drawn, so it does not carry into the next set.
        /// </summary>
        public static void Reset()
        {
            _drawing = null;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _drawing = GetComponentInParent<SetOfDotCoordinator>();
            _drawing.Connect(this);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_drawing != null && _drawing == GetComponentInParent<SetOfDotCoordinator>())
            {
                _drawing.Connect(this);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _drawing = null;
        }
    }
}
