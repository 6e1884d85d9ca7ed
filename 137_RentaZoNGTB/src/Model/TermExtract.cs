using System;
using System.Collections.Immutable;

namespace RentaZo.NGTB.Model;

/// <summary>
/// One surface form extracted from a TermEntry pack (source-language term, or target-language term).
/// </summary>
public sealed record TermExtract(
    EntryId EntryId,
    TermId TermId,
    string Lang,
    string Text,
    bool Forbidden,
    DateTime EntryLastModifiedUtc,
    ImmutableArray<string> TranslationTexts);
