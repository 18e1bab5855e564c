/*
 * Level asset supplying the background prefab, which is instantiated at the origin, plus the
 * Barang item prefabs and obstacle prefabs GameManager spawns; all exposed read-only.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SiramBarang {

	public class LevelConfiguration : ScriptableObject {

		[SerializeField]
		protected GameObject backgroundPrefab;
		[SerializeField]
		protected Barang[] itemPrefabs;
		[SerializeField]
		protected GameObject[] obstaclePrefabs;

		// Read access
		public GameObject[] ObstaclePrefabs {
			get {
				return obstaclePrefabs;
			}
		}

		public Barang[] ItemPrefabs {
			get {
				return itemPrefabs;
			}
		}

		public GameObject BackgroundPrefab {
			get {
				return backgroundPrefab;
			}
		}
	}
}
