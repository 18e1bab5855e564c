/*
 * Serializable settings for one Spine skeleton animation: the graphic, an animation name and
 * speed, a stored selection index, and a list of named events. Those events are exposed through a
 * lookup dictionary built from the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

namespace GARRETRA.Story
{
    [Serializable]
    public class SpineData
    {
        [SerializeField] private SkeletonGraphic _skeletonGraphic;
        [SerializeField] private string _animationName = string.Empty;
        [SerializeField] private float _animationSpeed;

        [SerializeField] private int _selectedAnimationNameIndex;

        // Event
        [SerializeField] private List<EventData> _eventList = new List<EventData>();
        [SerializeField] private Dictionary<string, EventData> _eventDict = new Dictionary<string, EventData>();

        #region Getter Setter
        public SkeletonGraphic SkeletonGraphic
        {
            get => _skeletonGraphic;
            set => _skeletonGraphic = value;
        }

        public int SelectedAnimationNameIndex
        {
            get => _selectedAnimationNameIndex;
            set => _selectedAnimationNameIndex = value;
        }

        public string AnimationName
        {
            get => _animationName;
            set => _animationName = value;
        }

        public float AnimationSpeed
        {
            get => _animationSpeed;
            set => _animationSpeed = value;
        }

        /// <summary>
        /// Built lazily from _eventList on first access, since Unity's serializer does not store
        /// dictionaries. Dictionary.Add throws on a duplicate or null name, and entries added to
        /// the list after the first build are not picked up while the dictionary is non-empty.
        /// </summary>
        public Dictionary<string, EventData> EventDict
        {
            get
            {
                if (_eventDict.Count == 0 && _eventList.Count > 0)
                {
                    foreach (var eventItem in _eventList)
                    {
                        _eventDict.Add(eventItem.Name, eventItem);
                    }
                }

                return _eventDict;
            }
        }
        #endregion
    }
}
