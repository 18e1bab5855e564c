/*
 * Toy box mission data that pairs interaction objects with blocks to run on click. It also sets
 * how many clicks finish the mission.
 */
using UnityEngine;

namespace GARRETRA.PAC
{
    [System.Serializable]
    public class ToyBoxInfo
    {
        [SerializeField] private TwoWayInteractionObject _object = default;
        [SerializeField, BlockName] private string _onClickedBlock = string.Empty;

        #region Properties

        public TwoWayInteractionObject Object { get { return _object; } set { _object = value; } }
        public string OnClickedBlock { get { return _onClickedBlock; } set { _onClickedBlock = value; } }

        #endregion
    }

    [System.Serializable]
    public class ToyBoxMission
    {
        [SerializeField] private int _clickToDone = default;
        [SerializeField] private ToyBoxInfo[] _toyBoxes = default;

        #region Properties

        public int ClickToDone { get { return _clickToDone; } set { _clickToDone = value; } }
        public ToyBoxInfo[] ToyBoxes { get { return _toyBoxes; } set { _toyBoxes = value; } }

        #endregion

        #region Methods

        /// <summary>
        /// Linear search by object reference. Returns the first matching entry, or null when the
        /// object is not listed.
        /// </summary>
        public ToyBoxInfo GetMission(TwoWayInteractionObject missionObject)
        {
            for (int i = 0; i < _toyBoxes.Length; i++)
            {
                if(_toyBoxes[i].Object == missionObject)
                {
                    return _toyBoxes[i];
                }
            }

            return null;
        }

        #endregion
    }
}
