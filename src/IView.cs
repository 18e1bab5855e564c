namespace GARRETRA
{
    /// <summary>
    /// A view of a score that is written first and shown on UpdateView.
    /// </summary>
    public interface IView
    {
        int Score { get; set; }

        void UpdateView();
    }
}
