/*
 * NPC movement that uses the base Spine character controller's path and renders every frame. It
 * moves to the next waypoint once the remaining distance reaches zero.
 */
using UnityEngine;
using GARRETRA.Utility;

namespace GARRETRA.PAC
{
    public class NPCMoveController : SpineCharacterController
    {
        private void Update()
        {
            HandlePathFinding();
            Render();
        }

        #region Method

        /// <summary>
        /// Stops when there is no path or it is finished. When the distance hits zero, it either
        /// aims at the next waypoint or calls ArriveAtDestination after the last one.
        /// </summary>
        protected override void HandlePathFinding()
        {
            if (_path == null)
                return;

            if (_currentPathIndex >= _path.Length)
                return;

            if (_totalMagToDestination <= 0)
            {
                _currentPathIndex += 1;

                if (_currentPathIndex < _path.Length)
                {
                    CalCurrPathDirection();
                }
                else
                {
                    ArriveAtDestination();
                }
            }
        }

        #endregion
    }
}
