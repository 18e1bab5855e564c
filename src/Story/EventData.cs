/*
 * Serializable record pairing a name with a story event and a stored selection index. SpineData
 * indexes these records by Name, so names must be unique and non-null within one list.
 */
using System;
using UnityEngine;

namespace GARRETRA.Story
{
    [Serializable]
    public class EventData
    {
        [SerializeField] private string _name;
        [SerializeField] private BaseStoryEvent _event;
        [SerializeField] private int _selectedEventNameIndex;

        #region Getter Setter
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public BaseStoryEvent Event
        {
            get => _event;
            set => _event = value;
        }

        public int SelectedEventNameIndex
        {
            get => _selectedEventNameIndex;
            set => _selectedEventNameIndex = value;
        }
        #endregion
    }
}
