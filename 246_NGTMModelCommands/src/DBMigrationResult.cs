namespace NGTM.Model.Commands
{
    /// <summary>
    /// Outcome of a schema migration.
    /// </summary>
    public enum DBMigrationResult
    {
        Succeeded
    }
}
