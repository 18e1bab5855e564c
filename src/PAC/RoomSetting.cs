/*
 * ScriptableObject asset holding one room's zoom and camera settings, with read-write properties
 * so either can be replaced at run time.
 */
namespace GARRETRA.PAC
{
    using System;
    using UnityEngine;

    [Serializable]
    public class RoomSetting : ScriptableObject
    {
        [SerializeField]
        private ZoomSetting _zoom;
        [SerializeField]
        private CameraSetting _camera;

        public ZoomSetting Zoom
        {
            get { return _zoom; }
            set { _zoom = value; }
        }

        public CameraSetting Camera
        {
            get { return _camera; }
            set { _camera = value; }
        }
    }
}
