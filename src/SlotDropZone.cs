/*
 * A drop target that holds one dragged item. Dropping an enabled DragHandler here sends any item
 * already in the slot to the newcomer's previous parent, then parents the newcomer here, records
 * this slot as its old parent and recentres both items.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA
{
    public class SlotDropZone : DropZone
    {
        public override void OnDrop(PointerEventData eventData)
        {
            DragHandler d = eventData.pointerDrag.GetComponent<DragHandler>();
            if (d != null)
            {
                if (d.enabled)
                {
                    // Looked up before the dropped item is reparented below, so it finds the
                    // slot's previous occupant.
                    DragHandler child = gameObject.GetComponentInChildren<DragHandler>();
                    if (child != null)
                    {
                        // When the displaced item moves into a FreeDropZone, its CanvasGroup is
                        // set to block raycasts again so it can be picked up there.
                        if (d.MyOldParent.gameObject.GetComponent<FreeDropZone>() != null)
                        {
                            child.GetComponent<CanvasGroup>().blocksRaycasts = true;
                        }
                        child.transform.SetParent(d.MyOldParent, false);
                        ResetRectTransform(child.gameObject);
                    }

                    d.MyOldParent = transform;
                    d.transform.SetParent(transform, false);
                    ResetRectTransform(eventData.pointerDrag);
                }
            }

        }

        /// <summary>
        /// Reparenting with worldPositionStays false keeps local values, so this centres the
        /// anchors at 0.5, zeroes the position and clears the rotation to sit the item in the
        /// middle of its new parent.
        /// </summary>
        private void ResetRectTransform(GameObject item)
        {
            RectTransform rect = item.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.anchoredPosition = new Vector2(0, 0);
            rect.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
    }
}
