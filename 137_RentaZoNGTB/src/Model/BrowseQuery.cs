using System.Collections.Immutable;

namespace RentaZo.NGTB.Model;

// A browse request: the sort language, direction and key, the entry-level filter lists,
// the moderation flag and an optional filter criterion (null when absent).
public sealed record BrowseQuery(string SortLang,
        SortDirection SortDirection, SortKey SortKey,
        ImmutableArray<string> Domains, ImmutableArray<string> Subjects, ImmutableArray<string> Authors,
        ImmutableArray<string> ClientIds, ImmutableArray<string> ProjectIds,
        bool RequireNeedsModeration, FilterCriterion? Criterion = null)
{
    /// <summary>
    /// Builds a query with no filters: ascending by source term, every filter list empty rather
    /// than default, and no moderation requirement. A null sortLang becomes the empty string.
    /// </summary>
    public static BrowseQuery All(string sortLang) => new(
        sortLang ?? string.Empty,
        SortDirection.Ascending, SortKey.SourceTerm,
        ImmutableArray<string>.Empty, ImmutableArray<string>.Empty, ImmutableArray<string>.Empty,
        ImmutableArray<string>.Empty, ImmutableArray<string>.Empty,
        false, null);
}
