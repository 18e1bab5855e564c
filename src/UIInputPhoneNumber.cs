namespace GARRETRA
{
    /// <summary>
    /// Asks the parent's phone number after login.
    /// </summary>
    public class UIInputPhoneNumber : UIPopup
    {
    }
}
