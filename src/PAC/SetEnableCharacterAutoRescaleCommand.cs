/*
 * Switches automatic rescaling on or off for a Spine character through its controller, then
 * continues. The summary shows only the flag in quotes, not the character, and OnDestroy clears
 * the reference.
 */
using UnityEngine;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetEnableCharacterAutoRescale", "Set Auto Rescale Status Of Character ")]
    public class SetEnableCharacterAutoRescaleCommand : Command
    {
        public SpineCharacterController _characterController;
        public bool _status = true;

        public override void OnEnter()
        {
            _characterController.SetAutoRescale(_status);
            Continue();
        }

        void OnDestroy()
        {
            _characterController = null;
        }

        public override string GetSummary()
        {
            return @"""" + _status.ToString() + @"""";
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
