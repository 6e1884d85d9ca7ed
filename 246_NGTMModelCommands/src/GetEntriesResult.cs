namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to GetEntries.
    /// </summary>
    public class GetEntriesResult
    {
    }
}
