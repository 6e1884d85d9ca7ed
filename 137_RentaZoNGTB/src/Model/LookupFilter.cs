using System.Collections.Immutable;

namespace RentaZo.NGTB.Model;

/// <summary>
/// Domain / subject / author filters. Empty lists mean "no restriction".
/// </summary>
public sealed record LookupFilter(
    ImmutableArray<string> Domains,
    ImmutableArray<string> Subjects,
    ImmutableArray<string> Authors)
{
    /// <summary>
    /// Gets the empty.
    /// </summary>
    public static LookupFilter None { get; } = new(
        ImmutableArray<string>.Empty,
        ImmutableArray<string>.Empty,
        ImmutableArray<string>.Empty);

    /// <summary>
    /// Gets whether it is empty.
    /// </summary>
    public bool IsEmpty => Domains.IsDefaultOrEmpty && Subjects.IsDefaultOrEmpty && Authors.IsDefaultOrEmpty;
}
