/*
 * Draws an outline by keeping a child SpriteRenderer that copies this object's sprite. The child
 * uses the outline material, is scaled by _outlineSize and is tinted through a property block. The
 * component runs in edit mode as well as play mode. Update refreshes the child every frame so it
 * follows sprite changes, and OnDisable hides the child by scaling it to zero instead of
 * destroying it.
 */
namespace GARRETRA.PAC
{
    using UnityEngine;

    [ExecuteInEditMode]
    public class SpriteOutline : MonoBehaviour
    {
        [SerializeField]
        private Material _outlineMaterial;

        [SerializeField]
        private Color _color = Color.white;

        [SerializeField]
        private Vector2 _outlineSize = new Vector2(1f, 1f);

        /// <summary>
        /// The border renderer: the first existing child's SpriteRenderer, or one added to a new
        /// child named "Border".
        /// </summary>
        private SpriteRenderer _childSpriteRenderer;
        private SpriteRenderer _mySpriteRenderer;

        private void OnEnable()
        {
            _mySpriteRenderer = GetComponent<SpriteRenderer>();

            UpdateOutline(true);
        }

        private void OnDisable()
        {
            UpdateOutline(false);
        }

        private void Update()
        {
            UpdateOutline(true);
        }

        private void OnDestroy()
        {
            _outlineMaterial = null;
            _childSpriteRenderer = null;
            _mySpriteRenderer = null;
        }

        private void UpdateOutline(bool outline)
        {
            // Any existing first child is reused, whatever it is. A new child is made only when
            // there are no children.
            if (_childSpriteRenderer == null)
            {
                GameObject outlineObject = null;

                if (transform.childCount > 0)
                {
                    outlineObject = transform.GetChild(0).gameObject;
                    _childSpriteRenderer = outlineObject.GetComponent<SpriteRenderer>();
                }
                else
                {
                    outlineObject = new GameObject();
                    outlineObject.name = "Border";
                    outlineObject.transform.parent = transform;
                    // The tiny positive z offset keeps the border from sharing the exact depth of
                    // the parent sprite.
                    outlineObject.transform.localPosition = new Vector3(0f, 0f, 0.00005f);
                    _childSpriteRenderer = outlineObject.AddComponent<SpriteRenderer>();
                }
            }

            _childSpriteRenderer.sprite = _mySpriteRenderer.sprite;
            _childSpriteRenderer.material = _outlineMaterial;
            // The Vector2 becomes a scale with z = 0. Hiding sets x and y to zero, which makes the
            // border invisible.
            _childSpriteRenderer.transform.localScale = outline ? _outlineSize : Vector2.zero;

            // Colour is set per renderer through a property block, so the shared outline material
            // is not changed.
            MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
            _childSpriteRenderer.GetPropertyBlock(propertyBlock);
            propertyBlock.SetColor("_Color", _color);
            _childSpriteRenderer.SetPropertyBlock(propertyBlock);
        }
    }
}
