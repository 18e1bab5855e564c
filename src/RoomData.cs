/*
 * Serializable description of a room: an id, a bundle version, a runtime online flag and a lazily
 * built asset bundle descriptor whose name comes from the lowercased id.
 */
using System;
using UnityEngine;

namespace GARRETRA
{
    [Serializable]
    public class RoomData
    {
        [SerializeField] private string _id;
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [SerializeField] private string _mainIdentifier;
    
        /// <summary>
        /// Derived from Id, not from the serialized _mainIdentifier field, e.g. Id "Kitchen" gives
        /// "kitchen".
        /// </summary>
        public string MainIdentifier
        {
            get
            {
                return _id.ToLower();
            }
        }
    
        [SerializeField] private int _mainAssetBundleVersion = 1;
        public int MainAssetBundleVersion
        {
            get { return _mainAssetBundleVersion; }
            set { _mainAssetBundleVersion = value; }
        }

        /// <summary>
        /// Not marked SerializeField, so Unity's serializer leaves it out and it starts false.
        /// </summary>
        private bool _online;
        private AssetBundleData _assetBundle;

        /// <summary>
        /// Built on the first read where the cached value's Name is empty, from the lowercased id
        /// and MainAssetBundleVersion; while a name stays cached, later changes to Id or the
        /// version are not reflected.
        /// </summary>
        public AssetBundleData AssetBundle
        {
            get
            {
                if (string.IsNullOrEmpty(_assetBundle.Name)) _assetBundle = new AssetBundleData(FormatNaming.PointAndClicksRoom(MainIdentifier), MainAssetBundleVersion);
                return _assetBundle;
            }
        }

        public bool Online
        {
            get { return _online; }
            set { _online = value; }
        }
    }
}
