using UnityEngine;
using UnityPatterns;

namespace GARRETRA.PAC
{
    /// <summary>
    /// Takes its object away Duration seconds after it is enabled: back to the pool when it was
    /// spawned from one, else destroyed.
    /// </summary>
    public class Destroyer : MonoBehaviour
    {
        public float Duration { get; set; }

        private float _elapsed;

        private void OnEnable()
        {
            _elapsed = 0f;
        }

        private void Update()
        {
            _elapsed += Time.deltaTime;
            if (_elapsed >= Duration)
                gameObject.Recycle();
        }
    }
}
