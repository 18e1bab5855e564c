/*
 * Property attribute for string fields that hold a Spine animation name. It carries the name of
 * the field that holds the skeleton and an optional default animation name.
 */
namespace GARRETRA.PAC
{
    using UnityEngine;

    public class SpineAnimationAttribute : PropertyAttribute
    {
        public string DefaultAnimationName;
        public string SkeletonFieldName;

        public SpineAnimationAttribute(string skeletonFieldName)
        {
            SkeletonFieldName = skeletonFieldName;
        }

        public SpineAnimationAttribute(string defaultAnimationName, string skeletonFieldName)
        {
            DefaultAnimationName = defaultAnimationName;
            SkeletonFieldName = skeletonFieldName;
        }
    }
}
