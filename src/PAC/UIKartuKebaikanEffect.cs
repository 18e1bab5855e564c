/*
 * Thin wrappers that start and stop two particle systems, the shine and the trail, each
 * independently.
 */
using UnityEngine;

namespace GARRETRA.PAC {
    public class UIKartuKebaikanEffect : MonoBehaviour {
        [SerializeField] private SpriteRenderer _sprite;
        [SerializeField] private Animator _animator;
        [SerializeField] private ParticleSystem _shine, _trail;
        private void OnDestroy() {
            _sprite = null;
            _animator = null;
            _shine = _trail = null;
        }
        public void ShowShine() {
            _shine.Play();
        }

        public void StopShine() {
            _shine.Stop();
        }

        public void ShowTrailer() {
            _trail.Play();
        }

        public void StopTrailer() {
            _trail.Stop();
        }
    }
}
