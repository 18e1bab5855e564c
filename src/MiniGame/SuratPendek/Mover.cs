/*
 * Drives a Rigidbody2D at a stored velocity: Start applies it, and SetVelocity applies it at once
 * when the body is already cached, or otherwise leaves it for Start.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SuratPendek
{
	public class Mover : MonoBehaviour
	{
		[SerializeField]
		private Vector3 _velocity;

		private Rigidbody2D _myRigidbody;

		private void Awake()
		{
			_myRigidbody = GetComponent<Rigidbody2D>();
		}

		private void Start()
		{
			_myRigidbody.velocity = _velocity;
		}

		private void OnDestroy()
		{    
			_myRigidbody = null;
		}

		public void SetVelocity(Vector3 velocity)
		{
			_velocity = velocity;
			if (_myRigidbody != null)
			{
				_myRigidbody.velocity = _velocity;
			}
		}
	}
}
