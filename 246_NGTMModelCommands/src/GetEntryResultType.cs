namespace NGTM.Model.Commands
{
    /// <summary>
    /// Outcome of GetEntry.
    /// </summary>
    public enum GetEntryResultType
    {
        Success,
        NotFound
    }
}
