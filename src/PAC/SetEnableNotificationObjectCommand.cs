/*
 * Sets the enable status of an assigned mission object's button to the chosen flag and continues.
 * The summary shows the object's name in quotes, or empty quotes when none is assigned.
 */
using UnityEngine;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetEnableNotificationObject", "Set Enable Status Of Notification Object")]
    public class SetEnableNotificationObjectCommand : Command
    {
        public MissionObject _notificationObject;
        public bool _status;

        public override void OnEnter()
        {
            _notificationObject.SetEnableButton(_status);
            Continue();
        }

        void OnDestroy()
        {
            _notificationObject = null;
        }

        public override string GetSummary()
        {
            return @"""" + (_notificationObject == null ? string.Empty : _notificationObject.gameObject.name) + @"""";
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
