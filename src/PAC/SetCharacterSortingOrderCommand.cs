/*
 * Sets the sorting layer name and sorting order of a Spine character's renderer through its
 * controller, then continues. The layer defaults to an empty string and is passed as it is. The
 * summary reports a missing character instead of reading its name when none is assigned.
 */
using UnityEngine;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetCharacterSortingOrder", "Set Sorting Order or Sorting Layer for Spine Character")]
    public class SetCharacterSortingOrderCommand : Command
    {
        public SpineCharacterController _characterController;
        public int _sortingOrder;
        public string _sortingLayer = string.Empty;


        public override void OnEnter()
        {
            _characterController.SetSortingRenderer(_sortingLayer, _sortingOrder);
            Continue();
        }

        void OnDestroy()
        {
            _characterController = null;
        }

        public override string GetSummary()
        {
            if (_characterController == null)
                return "No Character";

            return string.Format("Set Character : {0}, To Layer : {1}, Order : {2}", _characterController.gameObject.name, _sortingLayer, _sortingOrder);
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
