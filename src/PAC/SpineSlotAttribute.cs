/*
 * Property attribute for a Spine slot field, naming the field that holds the skeleton.
 */
namespace GARRETRA.PAC
{
    using Spine.Unity;
    using UnityEngine;

    public class SpineSlotAttribute : PropertyAttribute
    {
        public string SkeletonFieldName;

        public SpineSlotAttribute(string skeletonFieldName)
        {
            SkeletonFieldName = skeletonFieldName;
        }
    }
}
