/*
 * Base MonoBehaviour for decoration objects. It holds a serialized Animator, exposes it through a
 * read/write property and clears the reference on destroy. Start and Play are empty virtual hooks,
 * so any behavior comes from subclass overrides.
 */
using UnityEngine;
using com.kleberswf.lib.core;

/// <summary>
/// Decoration object handler.
/// </summary>

namespace GARRETRA.PAC
{
    public class DecorationObjectHandler : MonoBehaviour
    {
        [SerializeField]
        protected Animator _animator;

        /// <summary>
        /// Get and Set the animator.
        /// </summary>
        public Animator Animator
        {
            get
            {
                return _animator;
            }
            set
            {
                _animator = value;
            }
        }

        protected virtual void Start()
        {
            
        }

        protected virtual void OnDestroy()
        {
            _animator = null;
        }

        /// <summary>
        /// Does nothing here. Callers get an effect only from a subclass override.
        /// </summary>
        public virtual void Play()
        {

        }

    }

}
