namespace GARRETRA.MiniGame.ButtonMashing
{
    /// <summary>
    /// What the computer rival does during one phase of its run pattern.
    /// </summary>
    public enum RunPatternAction
    {
        Run,
        Tired
    }
}
