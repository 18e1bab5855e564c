namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// How the field's boundary is built: AUTO puts a random wall on every border cell,
    /// PREDEFINED places one whole wall prefab.
    /// </summary>
    public enum WallType
    {
        AUTO,
        PREDEFINED
    }
}
