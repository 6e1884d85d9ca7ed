using System.Collections.Generic;

namespace RentaZo.NGTB.Indexing;

/// <summary>
/// Interface for incremental HT-8 WordIndex population. Decoupled from the
/// statement-specific index type so production can target SQ SQL_WORDINDEX
/// while tests against mem_db target InMemoryWordIndex.
/// </summary>
internal interface IWordIndex
{
    /// <summary>
    /// Returns an empty list rather than null when no term has this word hash at this position.
    /// </summary>
    IReadOnlyList<InMemoryWordIndex.WordIndexEntry> Lookup(int position, uint wordHash);
}
