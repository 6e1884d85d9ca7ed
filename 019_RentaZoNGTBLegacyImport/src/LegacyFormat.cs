using System.Collections.Generic;
using System.IO;

namespace RentaZo.NGTB.LegacyImport;

/// <summary>
/// The file names a TermBase directory can contain, and detection of its storage state.
/// </summary>
public static class LegacyFormat
{
    /// <summary>The main file of a converted (V2) TermBase.</summary>
    public const string V2MainFile = "MemoQTB.mtb2";

    /// <summary>The backup subdirectory an interrupted conversion leaves behind.</summary>
    public const string PartialDirectory = ".partial";

    /// <summary>The conversion-lock file held for a conversion's whole duration.</summary>
    public const string LockFile = ".conversion.lock";

    /// <summary>The subdirectory a committed conversion moves its backup into.</summary>
    public const string LegacyBackupDir = "_legacy";

    /// <summary>
    /// Checks run in priority order: V2, then a leftover partial directory, then V0; a missing
    /// directory or one with none of these counts as Empty.
    /// </summary>
    public static LegacyFormatState Detect(string? directory)
    {
        if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
        {
            return LegacyFormatState.Empty;
        }

        // V2 wins over a leftover .partial: the conversion committed.
        if (File.Exists(Path.Combine(directory, V2MainFile)))
        {
            return LegacyFormatState.V2;
        }
        // A partial directory without the V2 main file means a conversion started but never
        // committed.
        if (Directory.Exists(Path.Combine(directory, PartialDirectory)))
        {
            return LegacyFormatState.InProgressOrFailed;
        }
        if (File.Exists(Path.Combine(directory, "MemoQTB.mtb")))
        {
            return LegacyFormatState.V0;
        }
        return LegacyFormatState.Empty;
    }

    /// <summary>
    /// The default source set of a V0 TermBase: the main file plus every subject satellite
    /// (.mtx) in the directory itself.
    /// </summary>
    public static IEnumerable<string> EnumerateV0Files(string? directory)
    {
        // A null, empty or missing directory yields an empty sequence instead of throwing.
        if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
        {
            yield break;
        }

        string main = Path.Combine(directory, "MemoQTB.mtb");
        if (File.Exists(main))
        {
            yield return main;
        }
        // Satellites are listed in file-system order, and only from the top directory.
        foreach (string satellite in Directory.EnumerateFiles(directory, "*.mtx", SearchOption.TopDirectoryOnly))
        {
            yield return satellite;
        }
    }
}
