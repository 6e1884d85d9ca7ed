using System;
using System.Linq;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Parameters defining one TB lookup. Used to pass lookup params from the TB access layer to a TBQuerySession.
	/// </summary>
	public class TBQuerySessionLookupParams
	{
		public RentaZo.CoreStructures.Segment Segment;

		/// <summary>
		/// The language to query, i.e. the effective source language of the lookup
		/// </summary>
		public readonly string LanguageToSearch;

		/// <summary>
		/// The language to retrieve, i.e. the effective result language of the lookup
		/// </summary>
		public readonly string LanguageToRetrieve;

		public readonly TBFilterCriterion<TBFilterContext.Entry> Filter;

		public readonly bool AllowLazyLanguageMatch;
		public readonly bool OmitHitsWithNoTargetTerm;
		public readonly bool OnlyConsiderFinalSegmentVersion;
		public readonly string UserName;

		public TBQuerySessionLookupParams( TBLookupParams lookupParams )
		{
			var queryInfo = lookupParams.QueryInfo;

			// Searching target-language terms swaps the roles of the two languages, so the query
			// runs from target to source.
			string query = queryInfo.SearchSourceLangTerms ? queryInfo.SourceLangName : queryInfo.TargetLangName;
			string result = queryInfo.SearchSourceLangTerms ? queryInfo.TargetLangName : queryInfo.SourceLangName;

			// Only the search language is checked; the result language may be null, and an empty
			// string passes.
			if ( query == null )	// Only the effective result language may be null
				throw new ArgumentException( "Only the effective result language of the lookup can be null." );

			this.Segment = lookupParams.Segment;

			this.LanguageToSearch = query;
			this.LanguageToRetrieve = result;

			this.Filter = queryInfo.FilterCriterion;
			this.AllowLazyLanguageMatch = queryInfo.AllowLazyLanguageMatch;
			this.OmitHitsWithNoTargetTerm = queryInfo.OmitHitsWithNoTargetTerm;

			this.UserName = lookupParams.UserName;
			this.OnlyConsiderFinalSegmentVersion = queryInfo.OnlyConsiderFinalSegmentVersion;
		}

		/// <summary>
		/// No language checks here; callers must make sure languageToSearch is not null.
		/// </summary>
		public TBQuerySessionLookupParams( RentaZo.CoreStructures.Segment segment, string languageToSearch, string languageToRetrieve, TBFilterCriterion<TBFilterContext.Entry> filter, bool allowLazyLanguageMatch, bool omitHitsWithNoTargetTerm, string userName, bool onlyConsiderFinalSegmentVersion )
		{
			this.Segment = segment;

			this.LanguageToSearch = languageToSearch;
			this.LanguageToRetrieve = languageToRetrieve;

			this.Filter = filter;
			this.AllowLazyLanguageMatch = allowLazyLanguageMatch;
			this.OmitHitsWithNoTargetTerm = omitHitsWithNoTargetTerm;

			this.UserName = userName;
			this.OnlyConsiderFinalSegmentVersion = onlyConsiderFinalSegmentVersion;

		}
	}
}
