/*
 * Calls SetComplete on an assigned mission object in the scene and continues at once. OnDestroy
 * drops the reference. The summary shows the object's name in quotes, or empty quotes when none is
 * assigned.
 */
using UnityEngine;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetCompleteNotificationObject", "Set Selected Notification Object Complete/Deactive")]
    public class SetCompleteNotificationObjectCommand : Command
    {
        public MissionObject _notificationObject;

        public override void OnEnter()
        {
            _notificationObject.SetComplete();
            Continue();
        }

        void OnDestroy()
        {
            _notificationObject = null;
        }

        public override string GetSummary()
        {
            if (_notificationObject == null)
                return "\"\"";

            return "\"" + _notificationObject.name + "\"";
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
