/*
 * Holds editor-assigned references to a level's drop zone panel, answer column, spawn point
 * container and prefab holder, plus a title, and clears them on destroy.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian
{
	/// <summary>
	/// Runs in edit mode as well, so OnDestroy also clears the references when the object is
	/// removed in the editor.
	/// </summary>
	[ExecuteInEditMode]
	public class LevelManager : MonoBehaviour {
		[SerializeField] string _title;
		[SerializeField] RectTransform _dropZonePanel;
		[SerializeField] RectTransform _columAnswer;
		[SerializeField] RectTransform _spawnPoint;
		[SerializeField] PrefabGeneratedHolder _prefabHolder;

		public string Title{
			get { return _title; }
			set { _title = value; }
		}

		public RectTransform DropZonePanel{
			get { return _dropZonePanel; }
		}

		public RectTransform ColumnAnswer{
			get { return _columAnswer; }
		}

		public RectTransform SpawnPoint{
			get { return _spawnPoint; }
			set { _spawnPoint = value; }
		}

		public PrefabGeneratedHolder PrefabHolder{
			get { return _prefabHolder; }
			set { _prefabHolder = value; }
		}

        void OnDestroy () {
            _dropZonePanel = null;
            _columAnswer = null;
            _spawnPoint = null;
            _prefabHolder = null;
        }
	}
}
