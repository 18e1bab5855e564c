namespace GARRETRA.Data
{
    /// <summary>
    /// An encyclopedia card: an ayat, a hadits or an explanation.
    /// </summary>
    public class IslamicEncyclopediaData
    {
        public enum ExplanationType
        {
            Ayat,
            Hadits
        }
    }
}
