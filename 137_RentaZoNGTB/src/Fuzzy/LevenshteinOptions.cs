using System;
using System.Collections.Concurrent;

namespace RentaZo.NGTB.Fuzzy;

/// <summary>
/// Prepared character map for one <see cref="LevenshteinSettings"/>:
/// punctuation becomes spaces, plus the language's folding map.
/// </summary>
internal sealed class LevenshteinOptions
{
    /// <summary>
    /// Delimiter character for multi-segment batch fuzzy input: segments are
    /// concatenated with this char separating them.
    /// </summary>
    public const char SegmentDelimiter = '\n';

    /// <summary>
    /// Characters mapped to spaces before comparison.
    /// </summary>
    private const string PunctOriginal = @".,\;:(){}""!§$%&/=?-_#+*";

    public LevenshteinSettings Settings { get; }

    /// <summary>
    /// True when character folding is on and the settings carry a non-empty
    /// folding map.
    /// </summary>
    public bool UsesCharMapping { get; }

    // Code unit range [_rangeStart, _rangeEnd] covered by _charMap; covers both
    // the punctuation replacements and the folding map.
    private readonly int _rangeStart;
    private readonly int _rangeEnd;
    private readonly char[]? _charMap;

    /// <summary>
    /// Keyed by the lower-cased code, so cased variants of the same code share one instance. The
    /// settings held by a cached instance are shared and mutable.
    /// </summary>
    private static readonly ConcurrentDictionary<string, LevenshteinOptions> Cache = new();

    /// <summary>
    /// Returns a cached <see cref="LevenshteinOptions"/> for the language:
    /// one options instance per language code, shared across search
    /// invocations.
    /// </summary>
    public static LevenshteinOptions ForLanguage(string mainLanguage)
    {
        var lang = (mainLanguage ?? string.Empty).ToLowerInvariant();
        // GetOrAdd may run the factory more than once under contention; only one result is kept.
        return Cache.GetOrAdd(lang, l => new LevenshteinOptions(LevenshteinSettingsProvider.GetSettings(l)));
    }

    public LevenshteinOptions(LevenshteinSettings settings)
    {
        Settings = settings;
        int minCode = 0xFFFF, maxCode = 0;
        foreach (var c in PunctOriginal)
        {
            if (c < minCode) minCode = c;
            if (c > maxCode) maxCode = c;
        }

        // With CharacterFolding off, the folding map is ignored and only punctuation is mapped.
        bool mapping = settings.CharacterFolding && settings.OriginalChars.Length > 0;

        if (mapping)
        {
            foreach (var c in settings.OriginalChars)
            {
                if (c < minCode) minCode = c;
                if (c > maxCode) maxCode = c;
            }
        }

        UsesCharMapping = mapping;

        _rangeStart = minCode;
        _rangeEnd = maxCode;

        // The table spans the lowest to the highest mapped code unit. Chars in between map to
        // themselves, so a wide map such as the Romanian one yields a table of several hundred
        // cells.
        if (minCode < maxCode)
        {
            int size = maxCode - minCode + 1;
            _charMap = new char[size];
            for (int i = 0; i < size; i++) _charMap[i] = (char)(minCode + i);

            foreach (var c in PunctOriginal)
                _charMap[c - minCode] = ' ';
            if (mapping)
            {
                for (int i = 0; i < settings.OriginalChars.Length; i++)
                    _charMap[settings.OriginalChars[i] - minCode] = settings.MappedChars[i];
            }
        }
    }

    /// <summary>
    /// Applies the character map to a single string: replaces the
    /// <see cref="PunctOriginal"/> characters with spaces, and substitutes
    /// accented chars with their mapped equivalents for character folding.
    /// </summary>
    public string ApplyCharMapping(string text)
    {
        if (_charMap == null || string.IsNullOrEmpty(text)) return text;

        char[]? mapped = null;

        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c < _rangeStart || c > _rangeEnd) continue;
            char r = _charMap[c - _rangeStart];
            if (r != c)
            {
                // The copy is made only on the first changed char, so unchanged input comes back
                // as the same instance.
                mapped ??= text.ToCharArray();
                mapped[i] = r;
            }
        }

        return mapped == null ? text : new string(mapped);
    }

    /// <summary>
    /// LD collation + char-map fold + lowercase across a whole segment.
    /// <paramref name="collateSpaces"/> collapses runs of spaces/newlines,
    /// <paramref name="normToSurf"/> returns the per-output-code-unit offset
    /// back into <paramref name="input"/>.
    /// </summary>
    public string NormalizeString(string input, bool collateSpaces, out int[] normToSurf)
    {
        if (string.IsNullOrEmpty(input))
        {
            normToSurf = Array.Empty<int>();
            return string.Empty;
        }

        int srcLen = input.Length;
        var buf = new char[srcLen];
        var map = new int[srcLen];
        int out_ = 0;

        for (int i = 0; i < srcLen; i++)
        {
            char c = input[i];

            // Tab → space.
            // \r: dropped under collate-mode, spaced otherwise.
            if (c == '\t') c = ' ';
            else if (c == '\r')
            {
                if (collateSpaces) continue; // drop
                c = ' ';
            }
            else
            {
                // Apply char mapping + case-fold.
                if (c >= _rangeStart && c <= _rangeEnd)
                {
                    if (_charMap != null)
                        c = _charMap[c - _rangeStart];
                }
                // Lower-casing runs after the map, so folded capitals also become lower case.
                c = char.ToLowerInvariant(c);
            }

            // Space collation.
            if (out_ == 0)
            {
                // The first output char is always kept, so a leading space survives collation.
                buf[out_] = c; map[out_] = i; out_++;
                continue;
            }

            if (collateSpaces)
            {
                // Runs of spaces collapse to one, and a newline replaces a preceding space, so the
                // newline, which delimits batched segments, is never lost.
                if (buf[out_ - 1] == ' ' && c == ' ') continue;
                if (buf[out_ - 1] == ' ' && c == '\n') { buf[out_ - 1] = c; map[out_ - 1] = i; continue; }
                if (buf[out_ - 1] == '\n' && c == ' ') continue;
                if (buf[out_ - 1] != ' ' && buf[out_ - 1] != '\n')
                {
                    if (c == ' ')
                    {
                        // Drops the middle char of a pattern such as "␠x␠" and then the incoming
                        // space, so a single char between separators is removed. For " a b" the
                        // "a" is dropped.
                        if (out_ >= 2 && (buf[out_ - 2] == ' ' || buf[out_ - 2] == '\n'))
                        { out_--; continue; }
                    }
                    else if (c == '\n')
                    {
                        // The same single-char removal when a newline follows, keeping the newline
                        // as the separator.
                        if (out_ >= 2 && buf[out_ - 2] == ' ') { buf[out_ - 2] = c; map[out_ - 2] = i; out_--; continue; }
                        if (out_ >= 2 && buf[out_ - 2] == '\n') { buf[out_ - 1] = c; map[out_ - 1] = i; continue; }
                    }
                }
            }

            buf[out_] = c; map[out_] = i; out_++;
        }

        // Trailing cleanup.
        if (out_ > 0 && buf[out_-1] != ' ' && buf[out_-1] != '\n' && out_ >= 2)
        {
            // Only out_ shrinks; normToSurf is cut to the same length below, so the two stay
            // index-aligned.
            if (buf[out_-2] == ' ' || buf[out_-2] == '\n') out_--;
        }

        normToSurf = new int[out_];
        Array.Copy(map, normToSurf, out_);
        return new string(buf, 0, out_);
    }
}
