/*
 * A MissionObject subtype that adds no members of its own.
 */
namespace GARRETRA.PAC
{
    using GARRETRA.PAC.Attributes;
    using UnityEngine;
    using UnityEngine.Events;

    public class SparkleBallonPopup : MissionObject
    {
    }
}
