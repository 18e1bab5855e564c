namespace GARRETRA.MiniGame.Tajwid
{
    /// <summary>
    /// One question of a tajwid exercise; the exercise's game is not in the first commit, so it
    /// holds what every quiz question holds.
    /// </summary>
    [System.Serializable]
    public class Question : Quiz.BaseQuestion
    {
    }
}
