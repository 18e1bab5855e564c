/*
 * On start, moves the assigned sprite renderer to the Default sorting layer at order 0, skipping
 * this when none is assigned, and drops the reference on destroy.
 */
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    public class DefaultSortLayerSprite : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _spriteRenderer;

        void Start()
        {
            if(_spriteRenderer != null)
            {
                _spriteRenderer.sortingLayerName = "Default";
                _spriteRenderer.sortingOrder = 0;
            }
           
        }

        private void OnDestroy()
        {
            _spriteRenderer = null;
        }
    }
}
