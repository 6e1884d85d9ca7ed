using System;
using Bridarix.Utils;

namespace RentaZo.NGTB.LegacyApi.Internal;

/// <summary>
/// Writes one log line for each in-place migration of a legacy term base: where, how long and how
/// many entries, and on failure why.
/// </summary>
internal static class MigrationLog
{
    public static void RecordSuccess(string path, TimeSpan elapsed, int entries)
    {
        Log.WriteInfo($"Term base migrated: '{path}', {entries} entries in {elapsed.TotalSeconds:0.0} s.");
    }

    public static void RecordFailure(string path, TimeSpan elapsed, int entries, string reason)
    {
        Log.WriteError($"Term base migration failed: '{path}' after {entries} entries in {elapsed.TotalSeconds:0.0} s: {reason}");
    }
}
