namespace GARRETRA.MiniGame.ButtonMashing
{
    /// <summary>
    /// Who the player races: a running rival, or the flying paper that must be caught in time.
    /// Paper is 1, as GameManager.PreGamePositions reads it.
    /// </summary>
    public enum RivalType
    {
        AI,
        Paper = 1,
        Tentacle
    }
}
