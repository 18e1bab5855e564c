namespace GARRETRA
{
    /// <summary>
    /// Name and version of one asset bundle. A struct, so an unset value reads as an empty name.
    /// </summary>
    public struct AssetBundleData
    {
        public AssetBundleData(string name, int version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; }
        public int Version { get; }
    }
}
