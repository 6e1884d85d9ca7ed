namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to UpdateEntry: the same outcome as adding an entry.
    /// </summary>
    public class UpdateEntryResult : AddEntryResult
    {
    }
}
