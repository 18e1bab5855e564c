namespace GARRETRA
{
    /// <summary>
    /// A view of a mini-game's score: ScoreView and the decorators around it.
    /// </summary>
    public interface IView
    {
    }
}
