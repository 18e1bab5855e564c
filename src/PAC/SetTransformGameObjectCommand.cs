/*
 * Copies position, rotation and scale from a reference transform onto a game object, then
 * continues. Nothing is changed when either of the two is missing. Position is copied in world
 * coordinates and scale as local scale. The summary reports an error text when the game object is
 * not assigned.
 */
using Fungus;
using UnityEngine;

namespace GARRETRA.PAC
{
	[CommandInfo("PointAndClick", "SetTransformGameObjectCommand", "Set Transform Game Object")]
	public class SetTransformGameObjectCommand : Command
	{
		public GameObject _gameObject;
		public Transform _newTransform;
		
		public override void OnEnter ()
		{
			if(_gameObject != null && _newTransform != null){
				_gameObject.transform.position = _newTransform.position;
				_gameObject.transform.rotation = _newTransform.localRotation;
				_gameObject.transform.localScale = _newTransform.localScale;
			}

			Continue();
		}


		void OnDestroy()
		{
			_gameObject = null;
			_newTransform = null;
		}

		public override Color GetButtonColor()
		{
			//R:248 G:165 B:16 A:255
			return new Color32(248, 165, 16, 255);
		}

		public override string GetSummary ()
		{
			if(_gameObject == null)
				return "Error, game object null";
			return string.Format("Change transform of {0}",_gameObject.name);
		}
	}
}
