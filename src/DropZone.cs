using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA
{
    /// <summary>
    /// A place an item can be dropped on: it takes the item, which returns to it when the drag ends.
    /// </summary>
    public class DropZone : MonoBehaviour, IDropHandler
    {
        public virtual void OnDrop(PointerEventData eventData)
        {
            DragHandler d = eventData.pointerDrag.GetComponent<DragHandler>();
            if (d != null && d.enabled)
                d.MyOldParent = transform;
        }
    }
}
