/*
 * Maps a main-language code to a new LevenshteinSettings: the code is lowercased, matched against
 * a fixed set of three-letter codes, and each case passes its compound-word flag, minimum word
 * length, minimum match rate and folding table to Make. Every case turns folding on; only the
 * tables, the compound check and the rate differ. Each call builds a fresh instance, so a caller
 * changing one never affects another.
 */
namespace RentaZo.NGTB.Fuzzy;

/// <summary>
/// Factory for per-language <see cref="LevenshteinSettings"/>, keyed by the
/// three-letter code of the main language.
/// </summary>
internal static class LevenshteinSettingsProvider
{
    // Accent-stripping character maps.
    private const string DeOrig = "ÄÖÜäöüß";
    /// <summary>
    /// Index-aligned with DeOrig and of equal length, because LevenshteinOptions reads MappedChars
    /// at the position of each OriginalChars character; every Orig/Map pair below keeps that rule.
    /// </summary>
    private const string DeMap = "AOUaous";

    private const string ItOrig = "ÀÈÉÌÍÒÓÙÚàèéìíòóùú";
    private const string ItMap = "AEEIIOOUUaeeiioouu";

    private const string EsOrig = "ÓÍóí";
    private const string EsMap = "OIoi";

    private const string HuOrig = "ÍÚíú";
    private const string HuMap = "IUiu";

    private const string FrOrig = "àâäéèêëîïôöùûüÿçÀÂÄÉÈÊËÎÏÔÖÙÛÜŸÇ";
    private const string FrMap = "aaaeeeeiioouuuycAAAEEEEIIOOUUUYC";

    private const string RumOrig = "ŞşŢţ";
    private const string RumMap = "ȘșȚț";

    /// <summary>
    /// Resolves a language code to its <see cref="LevenshteinSettings"/>.
    /// Unknown codes get the default settings.
    /// </summary>
    public static LevenshteinSettings GetSettings(string? mainLanguage)
    {
        // A null code becomes empty and falls to the default case; lowercasing lets upper-case
        // codes match the lower-case labels.
        var lang3 = (mainLanguage ?? string.Empty).ToLowerInvariant();

        switch (lang3)
        {
            case "ger":
                return Make(folding: true, composita: true, minWord: 5, matchRate: 80,
                    orig: DeOrig, map: DeMap);
            case "ita":
                return Make(folding: true, composita: false, minWord: 0, matchRate: 80,
                    orig: ItOrig, map: ItMap);
            case "spa":
                return Make(folding: true, composita: false, minWord: 0, matchRate: 80,
                    orig: EsOrig, map: EsMap);
            case "hun":
                return Make(folding: true, composita: false, minWord: 0, matchRate: 80,
                    orig: HuOrig, map: HuMap);
            // These codes enable the compound check but pass empty tables, so LevenshteinOptions
            // leaves UsesCharMapping false despite folding being on.
            case "swe":
            case "dan":
            case "nor":
            case "nno":
            case "nnb":
                return Make(folding: true, composita: true, minWord: 5, matchRate: 80,
                    orig: string.Empty, map: string.Empty);
            case "por":
                // Por: minor difference (75 vs 80).
                return Make(folding: true, composita: false, minWord: 0, matchRate: 75,
                    orig: string.Empty, map: string.Empty);
            case "rum":
                return Make(folding: true, composita: false, minWord: 0, matchRate: 80,
                    orig: RumOrig, map: RumMap);
            case "fre":
                return Make(folding: true, composita: false, minWord: 0, matchRate: 80,
                    orig: FrOrig, map: FrMap);
            // Any unlisted code, including empty, gets no compound check, no folding table and
            // rate 80.
            default:
                return Make(folding: true, composita: false, minWord: 0, matchRate: 80,
                    orig: string.Empty, map: string.Empty);
        }
    }

    private static LevenshteinSettings Make(bool folding, bool composita,
        int minWord, int matchRate, string orig, string map)
    {
        // The cost flags and both min-length values are the same for every language; only the
        // parameters vary.
        var descriptor = new LevenshteinSettings
        {
            ReducedPrefixCost = true,
            ReducedPostfixCost = true,
            IncreaseInfixCost = true,
            MinMatchRate = matchRate,
            CharacterFolding = folding,
            CompositaCheck = composita,
            MinWordLength = minWord,
            PostfixMinLength = 1,
            PrefixMinLength = 2,
            OriginalChars = orig,
            MappedChars = map,
        };

        return descriptor;
    }
}
