/*
 * Groups mission objects into a mission with an id and dialogue block names. IsComplete counts the
 * real, completed objects, and Save and Load hand persistence down to each object.
 */
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// Mission object that can be marked fake, so it is left out of completion counting.
    /// </summary>
    [System.Serializable]
    public class FakeableMissionObject : MissionInfo
    {
        [SerializeField] private bool _fake = default;

        public bool Fake { get { return _fake; } set { _fake = value; } }
    }

    [System.Serializable]
    public class Mission : IPlayerPrefable
    {
        [SerializeField] private string _id = default;
        [SerializeField] private int _clickToDone = default;
        [SerializeField] private FakeableMissionObject[] _missionObjects = default;
        [BlockName, SerializeField] private string _onStartBlock = string.Empty;
        [BlockName, SerializeField] private string _successBlockId = string.Empty;
        [BlockName, SerializeField] private string _hintBlockId = string.Empty;

        #region Properties

        public string Id { get { return _id; } set { _id = value; } }
        public int ClickToDone { get { return _clickToDone; } set { _clickToDone = value; } }
        public string OnStartBlock { get { return _onStartBlock; } set { _onStartBlock = value; } }
        public FakeableMissionObject[] MissionObjects { get { return _missionObjects; } set { _missionObjects = value; } }
        public string HintBlockId { get { return _hintBlockId; } set { _hintBlockId = value; } }
        public string SuccessBlockId { get { return _successBlockId; } set { _successBlockId = value; } }

        /// <summary>
        /// Skips fake objects and counts completed ones. The mission is complete only when the
        /// count equals _clickToDone exactly. For example, with a target of 2, two done give true,
        /// but three give false.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                int counter = 0;
                for (int i = 0; i < _missionObjects.Length; i++)
                {
                    if (_missionObjects[i].Fake)
                        continue;

                    if (_missionObjects[i].Complete)
                        counter += 1;
                }

                return counter == _clickToDone;
            }
        }

        #endregion

        /// <summary>
        /// Each object saves without flushing, so PlayerPrefs is written at most once, after the
        /// loop.
        /// </summary>
        public void Save(bool directSave)
        {
            for (int i = 0; i < _missionObjects.Length; i++)
            {
                _missionObjects[i].Save(false);
            }

            if (directSave) PlayerPrefs.Save();
        }

        public void Load()
        {
            for (int i = 0; i < _missionObjects.Length; i++)
            {
                _missionObjects[i].Load();
            }
        }
    }
}
