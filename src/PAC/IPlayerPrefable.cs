namespace GARRETRA.PAC
{
    /// <summary>
    /// Episode state that is kept in PlayerPrefs: Save writes it (to disk at once when directSave
    /// is set), Load reads it back.
    /// </summary>
    public interface IPlayerPrefable
    {
        void Save(bool directSave);
        void Load();
    }
}
