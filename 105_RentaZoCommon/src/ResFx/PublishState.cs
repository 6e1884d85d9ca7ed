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
    }
}
