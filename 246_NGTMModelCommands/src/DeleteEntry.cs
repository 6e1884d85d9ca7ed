namespace NGTM.Model.Commands
{
    /// <summary>
    /// Deletes an entry of a translation memory.
    /// </summary>
    public class DeleteEntry
    {
    }
}
