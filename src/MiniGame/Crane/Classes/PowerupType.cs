namespace GARRETRA.MiniGame.Crane.Classes
{
    /// <summary>
    /// What a power-up brought back to the crane does: ClawUp speeds up the claw's launch for a
    /// while, PendulumUp speeds up the swing as a penalty.
    /// </summary>
    public enum PowerupType
    {
        ClawUp,
        PendulumUp
    }
}
