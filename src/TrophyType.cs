namespace GARRETRA
{
    /// <summary>
    /// The extra trophy an episode gives besides its book and mini-games.
    /// </summary>
    public enum TrophyType
    {
        None,
        ToyBox,
        Trivia,
        Quiz
    }
}
