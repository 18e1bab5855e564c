namespace GARRETRA.PAC
{
    /// <summary>
    /// The episode music by title and the volume it was last set to.
    /// </summary>
    public class BGMData
    {
        public string Title { get; set; }
        public float Volume { get; set; } = 1f;
    }
}
