/*
 * When the mouse button is released outside UI, tests the clicked world point against the
 * interactable mask and dispatches on the collider's tag. "Decoration" plays its
 * DecorationObjectHandler, "Balloon Popup" calls Interact on the TwoWayInteractionObject in its
 * parents, and "Tap Object" raises TapObjectHandler.OnObjectTapped. Any other tag or a miss does
 * nothing.
 */
namespace GARRETRA.PAC
{
    using com.kleberswf.lib.core;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class PlayerInteractionHandler : Singleton<PlayerInteractionHandler>
    {
        [SerializeField]
        private LayerMask _interactableObjectMask;

        // Mono

        void Update()
        {
            // This reacts on button release, while PlayerController starts walking on button
            // press.
            if (Input.GetMouseButtonUp(0))
            {
                Click();
            }
        }

        private void Click()
        {
            if (!EventSystem.current.IsPointerOverGameObject(0))
            {
                Vector2 screenPosition = Input.mousePosition;
                Vector3 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);

                RaycastHit2D hit = Physics2D.Raycast(worldPosition, Vector2.zero, Mathf.Infinity, _interactableObjectMask);

                if (hit.collider != null)
                {
                    // Each tag expects its matching component on the hit collider, or on a parent
                    // for balloon popups; the Decoration and Balloon Popup branches call it
                    // without a null check.
                    if (hit.collider.tag == "Decoration")
                    {
                        DecorationObjectHandler handler = hit.collider.GetComponent<DecorationObjectHandler>();
                        handler.Play();
                    }
                    else if (hit.collider.tag == "Balloon Popup")
                    {
                        TwoWayInteractionObject interactionObject = hit.collider.GetComponentInParent<TwoWayInteractionObject>();
                        interactionObject.Interact();
                    }
                    else if (hit.collider.tag == "Tap Object")
                    {
                        TapObjectHandler handler = hit.collider.GetComponent<TapObjectHandler>();
                        if (handler.OnObjectTapped != null)
                            handler.OnObjectTapped();
                    }
                }
            }
        }
    }
}
