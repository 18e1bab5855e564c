/*
 * Base for collectible items: any Player-tagged collider entering its trigger plays _onPickupSFX
 * through AudioManager, and subclasses override the virtual hooks, calling base to keep that
 * sound.
 */
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.Maze.Class
{
    /// <summary>
    /// Spawned pickable objects
    /// to be extended from
    /// </summary>
    public class Pickables : MonoBehaviour
    {
        [SerializeField]
        protected GameObject _onPickupEffect;
        
        [SerializeField]
        protected AudioDetail _onPickupSFX;

        /// <summary>
        /// Virtual so subclasses can clear their own references; overrides need to call base for
        /// these two fields to be cleared.
        /// </summary>
        protected virtual void OnDestroy()
        {
            _onPickupEffect = null;
            _onPickupSFX = null;
        }

        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                Singleton<AudioManager>.Instance.PlaySFX(_onPickupSFX, false);
            }
        }
    }
}
