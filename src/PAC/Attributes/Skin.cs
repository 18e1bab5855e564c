/*
 * Property attribute that stores the field name passed to its constructor in SkeletonFieldName.
 */
using UnityEngine;

namespace GARRETRA.PAC.Attributes
{
	public class Skin : PropertyAttribute
	{
        public string SkeletonFieldName;
		public Skin(string skeletonFieldName)
        {
            SkeletonFieldName = skeletonFieldName;
        }
	} 
}
