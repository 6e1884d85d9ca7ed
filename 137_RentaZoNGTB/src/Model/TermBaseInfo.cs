/*
 * Describes a term base's settings as an immutable record and a term's position within an entry as
 * a small value record.
 */
using System;
using System.Collections.Immutable;

namespace RentaZo.NGTB.Model;

public sealed record TermBaseInfo(
    string Name,
    Guid Id,
    ImmutableArray<string> Languages,
    string Description,
    string Author,
    string DefaultDomain,
    string DefaultSubject,
    string DefaultClient,
    string DefaultProject,
    bool ReadOnly,
    bool IsModerated,
    bool ModerationLateDisclosure,
    bool IsLogged,
    bool IsQTerm)
{
    /// <summary>
    /// Each call gets a fresh Guid; text fields are empty and all flags false.
    /// </summary>
    public static TermBaseInfo Create(string name, params string[] languages) => new(
        name,
        Guid.NewGuid(),
        System.Collections.Immutable.ImmutableArray.CreateRange(languages),
        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
        false, false, false, false, false);
}

public readonly record struct TermSnapshot(EntryId EntryId, string Lang, int TermIndex, string Text);
