/*
 * Removes a food item when the minigame's GameManager is disabled or when the item reaches a Drop
 * Zone. An item that reaches the zone and is not tagged Obstacle makes the player play the missed
 * animation.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SiapinMakanan
{
    public class Food : MonoBehaviour
    {
        private void Update()
        {
            if (!GameManager.Instance.Enabled)
            {
                Destroy(this.gameObject);
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Drop Zone"))
            {
                // Destroy is deferred to the end of the frame, so the tag check below still reads
                // this object.
                Destroy(this.gameObject);

                if (!this.gameObject.CompareTag("Obstacle"))
                {
                    PlayerController.Instance.PlayMissedAnim();
                }
            }
        }
    }
}
