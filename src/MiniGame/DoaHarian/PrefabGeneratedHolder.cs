/*
 * Keeps four prefab references set in the Inspector and exposes them through read-only properties,
 * so callers can instantiate them but not swap them.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian
{
	/// <summary>
	/// The prefabs the level tools build an answer column from.
	/// </summary>
	public class PrefabGeneratedHolder : MonoBehaviour {
		/// <summary>
		/// A field left unassigned stays null, and its property then returns null.
		/// </summary>
		[SerializeField] GameObject _rowHolderPrefab;
		[SerializeField] GameObject _headHolderPrefab;
		[SerializeField] GameObject _bodyHolderPrefab;
		[SerializeField] GameObject _tailHolderPrefab;

		public GameObject RowHolderPrefab {
			get { return _rowHolderPrefab; }
		}
		public GameObject HeadHolderPrefab {
			get { return _headHolderPrefab; }
		}
		public GameObject BodyHolderPrefab {
			get { return _bodyHolderPrefab; }
		}
		public GameObject TailHolderPrefab {
			get { return _tailHolderPrefab; }
		}
	}
}
