/*
 * Its one method opens this popup by calling the inherited PopupMenuManager OpenMenu.
 */
namespace GARRETRA
{
    public class KoleksiMenuManager : PopupMenuManager<KoleksiMenuManager>
    {
        public void OpenUIKoleksi()
        {
            OpenMenu();
        }
    }
}
