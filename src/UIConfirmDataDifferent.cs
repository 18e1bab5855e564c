namespace GARRETRA
{
    /// <summary>
    /// Asks which progress to keep when the device's and the account's differ.
    /// </summary>
    public class UIConfirmDataDifferent : UIPopup
    {
    }
}
