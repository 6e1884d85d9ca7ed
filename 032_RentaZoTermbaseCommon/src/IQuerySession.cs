using System;
using System.Collections.Generic;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Read-only lookup session. HitCountLimit caps the number of hits the lookups return, and can
	/// be changed between calls.
	/// </summary>
	public interface IQuerySession : ITryDisposable, ILifecycleManaged
	{
		int HitCountLimit { get; set; }

		/// <summary>
		/// Load an entry.
		/// </summary>
		/// <param name="entryId"></param>
		/// <param name="user"></param>
		/// <param name="loadImage"></param>
		/// <returns></returns>
		TBEntry GetEntry(int entryId, string user, bool loadImage);

		/// <summary>
		/// Load a term list listing terms in the termbase, with exact or lazy
		/// comparison to the specified pattern in the termbase's primary languages:
		/// source and target. The terms are listed independently from each other:
		/// source terms will be unique in the returned list, but not target terms.
		/// pattern can also be null or empty.
		/// </summary>
		/// <param name="pattern"></param>
		/// <param name="primaryLanguage"></param>
		/// <param name="secondaryLanguage"></param>
		/// <param name="filter"></param>
		/// <param name="lazy"></param>
		/// <param name="exact"></param>
		/// <param name="user">User's name, useful for determining "Pending" status.</param>
		/// <returns></returns>
		TBTermExtract[] GetTermList(string pattern, string primaryLanguage, string secondaryLanguage, TBFilterCriterion<TBFilterContext.Entry> filter, Boolean lazy, Boolean exact, String user);

		/// <summary>
		/// Retrieve a satellite object by its GUID.
		/// </summary>
		/// <param name="guid"></param>
		/// <returns></returns>
		ITBSatelliteResource GetSatelliteResource(Guid guid);

		/// <summary>
		/// Run a lookup query with a "raw" segment, i.e. one that has not been seg-analyzed.
		/// User name is used for subspecification queries with "Pending" terms.
		/// </summary>
		/// <param name="segment"></param>
		/// <param name="srcLang"></param>
		/// <param name="trgLang"></param>
		/// <param name="filter"></param>
		/// <param name="lazy"></param>
		/// <param name="user"></param>
		/// <returns></returns>
		TBHit[] LookupSegment(Segment segment, String srcLang, String trgLang, TBFilterCriterion<TBFilterContext.Entry> filter, Boolean lazy, String user);

		/// <summary>
		/// Run a lookup query with a simple string. User name is used for subspecification queries with "Pending" terms.
		/// In allowAsterisk==true case and onlyExact==false case, * means 0 and more characters, - can be omitted and = means one character.
		/// </summary>
		/// <param name="term"></param>
		/// <param name="srcLang"></param>
		/// <param name="trgLang"></param>
		/// <param name="filter"></param>
		/// <param name="lazy"></param>
		/// <param name="onlyExact"></param>
		/// <param name="user"></param>
		/// <param name="allowAsterisk"></param>
		/// <returns></returns>
		TBHit[] LookupManual(string term, string srcLang, string trgLang, TBFilterCriterion<TBFilterContext.Entry> filter, Boolean lazy, Boolean onlyExact, String user, bool allowAsterisk = false);

		/// <summary>
		/// Run a lite lookup query with a simple string. User name is used for subspecification queries with "Pending" terms.
		/// In !onlyExact case, * means 0 and more characters, - can be omitted and = means one character
		/// </summary>
		/// <param name="pattern"></param>
		/// <param name="srcLang"></param>
		/// <param name="trgLang"></param>
		/// <param name="filter"></param>
		/// <param name="lazy"></param>
		/// <param name="onlyExact"></param>
		/// <param name="user"></param>
		/// <returns></returns>
		TBTermExtract[] LookupManualLite(string pattern, string srcLang, string trgLang, TBFilterCriterion<TBFilterContext.Entry> filter, Boolean lazy, Boolean onlyExact, String user);

		/// <summary>
		/// Returns a glossary entry's history.
		/// If the entry does not exist, null is returned.
		/// </summary>
		TBEntryAtomicModificationEx[] GetEntryHistory(int entryId, string user);

		/// <summary>
		/// Returns an entry's relationships.
		/// </summary>
		/// <param name="entryId"></param>
		/// <returns></returns>
		List<TBEntryRelationshipInfo> ListEntryRelationships(int entryId);
	}
}
