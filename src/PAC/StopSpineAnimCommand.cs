/*
 * Fungus command that stops the assigned Spine character's animation when one is set, then
 * continues right away. Its editor summary shows the character object's name, or "Character null"
 * when nothing is assigned.
 */
using Fungus;
using GARRETRA.PAC;
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick", "StopSpineAnim", "Stop Spine Character animation")]
    public class StopSpineAnimCommand : Command
    {
        public SpineCharacterController _characterController;

		public override void OnEnter ()
		{
            if (_characterController != null)
                _characterController.StopAnimation();
            Continue();
		}

        private void OnDestroy()
        {
            _characterController = null;
        }

        public override string GetSummary()
        {
            if (_characterController == null)
                return "Character null";
            return string.Format("{0}", _characterController.gameObject.name);
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
