namespace GARRETRA
{
    /// <summary>
    /// An area that holds any number of items where they are let go, such as the start area of
    /// the pieces.
    /// </summary>
    public class FreeDropZone : DropZone
    {
    }
}
