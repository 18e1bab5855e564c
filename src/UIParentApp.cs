namespace GARRETRA
{
    /// <summary>
    /// The parents' corner of the menu.
    /// </summary>
    public class UIParentApp : UIPopup
    {
    }
}
