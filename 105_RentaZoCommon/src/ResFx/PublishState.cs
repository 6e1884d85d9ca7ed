namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Local has no remote side; the other two tell whether a remote copy is published.
    /// </summary>
    public enum PublishState
    {
        Local = 0,
        RemotePublished = 1,
        RemoteUnpublished = 2,
        // The resource lists' names (a UI state, never saved or sent): 209/134/136/158 and 147's lists.
        Published = RemotePublished,
        NotPublished = RemoteUnpublished,
        Unpublished = RemoteUnpublished,
    }
}
