namespace GARRETRA
{
    public class ComicMenuManager : PopupMenuManager<ComicMenuManager>
    {
        public UIPopup UIComic { get { return Menu; } }

        public void OpenUIComic()
        {
            OpenMenu();
        }
    }
}
