namespace GARRETRA
{
    /// <summary>
    /// Kind of scene being played; pauses and reminders behave by it.
    /// </summary>
    public enum SceneType
    {
        Menu,
        Loading,
        Comic,
        PointAndClick,
        MiniGame,
        AR,
        ColoringAR
    }
}
