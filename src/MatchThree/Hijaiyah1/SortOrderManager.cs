/*
 * Applies the serialized sorting layer name and order to the assigned particle system's renderer
 * at Start; ExecuteInEditMode makes this run in the editor as well, so the layering shows while
 * editing.
 */
using UnityEngine;

namespace MatchThree.Hijaiyah1
{
    [ExecuteInEditMode]
    public class SortOrderManager : MonoBehaviour
    {
        [SerializeField] private string _layer;
        [SerializeField] private int _sortOrder;

        [SerializeField] private ParticleSystem _particle;

        private void Start()
        {
            _particle.GetComponent<Renderer>().sortingLayerName = _layer;
            _particle.GetComponent<Renderer>().sortingOrder = _sortOrder;
        }

        private void OnDestroy()
        {
            _particle = null;
        }
    }
}
