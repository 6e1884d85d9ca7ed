using System;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// TM access interface.
    /// </summary>
    public interface ITranslationMemory : IDisposable
    {
        /// <summary>
        /// Returns the TM entry with the given identifier (key).
        /// </summary>
        /// <param name="key">TM entry identifier.</param>
        /// <returns>TM entry, or null if not found.</returns>
        TMEntry GetEntry(int key);

        /// <summary>
        /// Adds a new entry to the TM.
        /// </summary>
        /// <param name="tmEntry">The TM entry to add.</param>
        /// <param name="offline">Whether to use offline mode.</param>
        void AddEntry(TMEntry tmEntry, bool offline);

        /// <summary>
        /// Updates an existing entry with new data.
        /// </summary>
        /// <param name="tmEntry">Entry with modified data, identified by key.</param>
        /// <param name="changeSource">Whether to also change source or not.</param>
        void UpdateEntry(TMEntry tmEntry, bool changeSource);

        /// <summary>
        /// Deletes a TM entry.
        /// </summary>
        /// <param name="key">TM entry identifier.</param>
        void DeleteEntry(int key);

        /// <summary>
        /// Looks up a segment in the TM.
        /// </summary>
        /// <param name="segment">Segment to look up.</param>
        /// <param name="queryInfo">Additional information necessary to do a TM lookup.</param>
        /// <param name="lookupBest">Whether to calculate the best matches on target segment side.</param>
        /// <param name="precedingSegment">Preceding segment passed by a filtered document (or <c>null</c>).</param>
        /// <param name="followingSegment">Following segment passed by a filtered document (or <c>null</c>).</param>
        /// <returns>Best TM hits, or null if not found.</returns>
        TMHit[] Lookup(Segment segment, TMQueryInfo queryInfo, bool lookupBest, Segment precedingSegment, Segment followingSegment);

        /// <summary>
        /// Looks up a segment in the TM.
        /// </summary>
        /// <param name="segment">Segment to look up.</param>
        /// <param name="queryInfo">Additional information necessary to do a TM lookup.</param>
        /// <param name="lookupBest">Whether to calculate the best matches on target segment side.</param>
        /// <param name="precedingSegment">Preceding segment passed by a filtered document (or <c>null</c>).</param>
        /// <param name="followingSegment">Following segment passed by a filtered document (or <c>null</c>).</param>
        /// <returns>Best TM hits, or null if not found.</returns>
        TMHit[] Lookup(Segment segment, TMQueryInfo queryInfo, bool lookupBest, Segment precedingSegment, Segment followingSegment, LSCOptions lscOptions, out LookupSourceInfo sourceInfo);

        /// <summary>
        /// Concordance search for a single text, filtered by tmSettings. It returns one
        /// ConcordanceResult rather than an array of hits like Lookup.
        /// </summary>
        ConcordanceResult ConcordanceEx(string text, ConcordanceSettings settings, TMSettingsFilter tmSettings);
        /// <summary>
        /// Overload for several texts in one call. The reverseLookup flag exists only here, so a
        /// reverse search of a single text needs a one-element array.
        /// </summary>
        ConcordanceResult ConcordanceEx(string[] texts, ConcordanceSettings settings, bool reverseLookup, TMSettingsFilter tmSettings);
    }
}
