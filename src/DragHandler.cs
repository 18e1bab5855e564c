using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA
{
    /// <summary>
    /// Lets a UI item (with a CanvasGroup) be dragged. While held it is lifted to the top of its canvas and lets
    /// raycasts pass, so the drop target under the pointer is found; when let go it returns to
    /// MyOldParent, which a drop zone may have changed to itself.
    /// </summary>
    public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// The item held at the moment, or null between drags.
        /// </summary>
        public static GameObject ItemDragged;

        public Transform MyOldParent { get; set; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            ItemDragged = gameObject;
            MyOldParent = transform.parent;
            transform.SetParent(transform.root, true);
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            transform.position = eventData.position;
        }

        /// <summary>
        /// Also called without event data, when a held item is sent home.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            ItemDragged = null;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            transform.SetParent(MyOldParent, true);
        }

        protected virtual void OnDestroy()
        {
            MyOldParent = null;
        }
    }
}
