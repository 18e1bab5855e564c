/*
 * Opens the encyclopedia popup through its base class's OpenMenu.
 */
namespace GARRETRA
{
    public class EnsiklopediaMenuManager : PopupMenuManager<EnsiklopediaMenuManager>
    {
        public void OpenUIEnsiklopedia()
        {
            OpenMenu();
        }
    }
}
