using System;
using RentaZo.CoreStructures;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// Interface class for local calculation functionalty of a TM.
	/// </summary>
	public interface ILocalTM : IDisposable
	{
		/// <summary>
		/// Gets a copy of the object of the given entry.
		/// </summary>
		/// <param name="key">Object key of the entry.</param>
		/// <returns>TMEntry object.</returns>
		TMEntry GetEntry(int key);

		/// <summary>
		/// Adds a new entry to the TM.
		/// </summary>
		/// <param name="tmEntry">The entry to add.</param>
		/// <param name="offline">Use offline mode.</param>
		void AddEntry(TMEntry tmEntry, bool offline);

		/// <summary>
		/// Updates the values and properties of the entry in place.
		/// </summary>
		/// <param name="tmEntry">TM entry to update.</param>
		/// <param name="offline">Use offline mode.</param>
		void UpdateEntry(TMEntry tmEntry, bool offline);

		/// <summary>
		/// Deletes the entry from the TM.
		/// </summary>
		/// <param name="key">Entry key.</param>
		void DeleteEntry(int key);

		/// <summary>
		/// The main function for TM lookups.
		/// </summary>
		/// <param name="segment">The source segment to look up.</param>
		/// <param name="context">Translation context string.</param>
		/// <param name="queryInfo">Query Info.</param>
		/// <param name="lookupBest">Whether to report the best hit or produce a sorted list of sufficient hits according to the segment.</param>
		/// <param name="precedingSegment">The preceding segment.</param>
		/// <param name="followingSegment">The following segment.</param>
		/// <param name="roleMaskNPenalties">The role mask and penalties.</param>
		/// <returns>Array of TMHit structures.</returns>
		TMHit[] Lookup(Segment segment, string context, TMQueryInfo queryInfo, bool lookupBest, Segment precedingSegment, Segment followingSegment, ulong roleMaskNPenalties);

		/// <summary>
		/// The main function for TM lookups. See Lookup for details/notes. This is an extended version of Lookup, which lets user specify 
		/// LSC options. Also returns the <see cref="T:RentaZo.TranslationMemory.Common.LookupSourceInfo"/>
		/// </summary>
		/// <param name="segment"></param>
		/// <param name="context"></param>
		/// <param name="queryInfo"></param>
		/// <param name="lookupBest"></param>
		/// <param name="precedingSegment"></param>
		/// <param name="followingSegment"></param>
		/// <param name="lscOptions"></param>
		/// <param name="roleMaskNPenalties"></param>
		/// <param name="sourceInfo"></param>
		/// <returns></returns>
		TMHit[] Lookup(Segment segment, string context, TMQueryInfo queryInfo,
			bool lookupBest, Segment precedingSegment, Segment followingSegment,
			LSCOptions lscOptions,
			ulong roleMaskNPenalties,
			out LookupSourceInfo sourceInfo);

		/// <summary>
		/// The concordance function for TM lookups.
		/// </summary>
        /// <param name="texts">Queries (texts) for which to do a TM lookup.</param>
        /// <param name="settings"> The concordance settings.</param>
		/// <param name="reverseLookup">Whether to use reverse lookup.</param>
		/// <param name="tmSettings">TM filter settings.</param>
        /// <returns>The concordance results.</returns>
        ConcordanceResult ConcordanceEx(string[] texts,
                                        ConcordanceSettings settings,
                                        bool reverseLookup,
                                        TMSettingsFilter tmSettings);
	}
}
