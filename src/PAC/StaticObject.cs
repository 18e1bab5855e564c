/*
 * Gives non-moving objects the same height-based depth as characters: z = min(y − threshold, 0).
 * The threshold is the GameManager camera height bound maximum. It runs in edit mode too. Update
 * applies the depth again only when y has changed since the last sync.
 */
namespace GARRETRA.PAC
{
    using com.kleberswf.lib.core;
    using UnityEngine;

    /// <summary>
    /// Static object just static it's not move like character.
    /// </summary>
    [ExecuteInEditMode]
    public class StaticObject : MonoBehaviour
    {
        protected float _depthThreshold;
        /// <summary>
        /// Positive infinity never equals a real y, so the first sync always sets z.
        /// </summary>
        private float _lastPositionY = float.PositiveInfinity;

        private void Start()
        {
            SetMoveDepth();
            SyncDepth();
        }

        private void OnEnable()
        {
            // OnEnable runs before Start, so it syncs first. Start's sync does nothing unless y
            // has moved since then. A changed threshold alone does not update z until y changes.
            SetMoveDepth();
            SyncDepth();
        }

        private void SyncDepth()
        {
            if (_lastPositionY == transform.position.y)
            {
                return;
            }

            _lastPositionY = transform.position.y;

            Vector3 position = transform.position;
            position.z = Mathf.Clamp(transform.position.y - _depthThreshold, float.NegativeInfinity, 0f);

            transform.position = position;
        }

        private void Update()
        {
            SyncDepth();
        }

        private void SetMoveDepth()
        {
            GameManager gameManager = Singleton<GameManager>.Instance;

            if (gameManager == null)
            {
                gameManager = FindObjectOfType<GameManager>();
            }

            _depthThreshold = gameManager.CameraSetting.CameraHeightBound.Max;
        }
    }
}
