namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to DeleteEntry.
    /// </summary>
    public class DeleteEntryResult
    {
    }
}
