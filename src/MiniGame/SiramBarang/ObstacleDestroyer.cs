/*
 * Destroys any object tagged Obstacle that enters this object's 2D trigger.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SiramBarang {
	
	public class ObstacleDestroyer : MonoBehaviour {

		private void OnTriggerEnter2D(Collider2D other) {
			if (other.gameObject.CompareTag("Obstacle")) {
				Destroy(other.gameObject);
			}
		}
	}
}
