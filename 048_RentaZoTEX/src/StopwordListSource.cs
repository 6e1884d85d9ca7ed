namespace RentaZo.TEX
{
    /// <summary>
    /// Which stopword list the dropped candidates go to (in no part; written from its callers, TEXControl and
    /// the dialogs it asks): the list the session was extracted with, the list the session created, or a new one.
    /// </summary>
    public enum StopwordListSource
    {
        SessionAdded,
        SessionCreated,
        CreateNew
    }
}
