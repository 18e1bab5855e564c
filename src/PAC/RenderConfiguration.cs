/*
 * Applies the inspector's flip, rotation, pivot offset and scale to a child transform whenever the
 * component is enabled or updated, in edit mode only. In play mode Render returns at once, so the
 * values last applied in the editor are kept.
 */
namespace GARRETRA.PAC
{
    using UnityEngine;

    [ExecuteInEditMode]
    public class RenderConfiguration : MonoBehaviour
    {
        [SerializeField]
        private Transform _renderer;
        [SerializeField]
        private bool _flip;
        [SerializeField]
        private float _rotation;
        [SerializeField]
        private Vector2 _pivot;
        [SerializeField]
        private Vector2 _scale = Vector2.one;

        private void OnEnable()
        {
            Render();
        }

        private void Update()
        {
            Render();
        }

        private void OnDestroy()
        {
            _renderer = null;
        }

        private void Render()
        {
            if (Application.isPlaying)
                return;

            if (_renderer == null)
                return;

            // Flipping is a 180° turn about Y, which mirrors a flat sprite horizontally; _rotation
            // turns about Z.
            _renderer.transform.localRotation = Quaternion.Euler(new Vector3(0f, (_flip) ? 180 : 0, _rotation));
            _renderer.transform.localScale = new Vector3(_scale.x, _scale.y, 1f);
            // The pivot becomes the child's local offset on a z of 0, and scale z is kept at 1.
            _renderer.transform.localPosition = new Vector3(_pivot.x, _pivot.y, 0f);

        }
    }
}
