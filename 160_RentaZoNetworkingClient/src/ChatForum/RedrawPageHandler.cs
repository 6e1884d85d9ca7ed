namespace RentaZo.Networking.Client.ChatForum
{
    /// <summary>
    /// Redraws the forum page that starts at the given message index (ForumControl marshals it to the UI thread).
    /// </summary>
    public delegate void RedrawPageHandler(int start);
}
