namespace NGTM.Model.Commands
{
    /// <summary>
    /// Commits editing operations in an editing scope.
    /// Its members take the engine model's entry, property and settings types, which come in with
    /// the part that calls them.
    /// </summary>
    public class TMECommit
    {
    }
}
