namespace RentaZo.NGTB.LegacyApi;

/// <summary>
/// Phase-progress marker for an in-place convert. Reported at <c>"Reading legacy"</c>,
/// for each <c>"Importing entries"</c> update, and at <c>"Finalizing"</c> before the
/// converted files are committed.
/// </summary>
/// <param name="EntriesProcessed">
/// Running count of legacy entries the importer has processed so far.
/// </param>
/// <param name="Phase">
/// Human-readable phase label: <c>"Reading legacy"</c>, <c>"Importing entries"</c> or
/// <c>"Finalizing"</c>.
/// </param>
public sealed record MigrationProgress(
    int EntriesProcessed,
    string Phase);
