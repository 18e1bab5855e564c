/*
 * Serializable class with no members, so it holds no data.
 */
using UnityEngine;

namespace GARRETRA.PAC
{
    [System.Serializable]
    public class PlayerMissionInfo
    {

    }
}
