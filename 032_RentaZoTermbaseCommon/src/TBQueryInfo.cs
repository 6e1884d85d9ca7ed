using System;
using System.Runtime.Serialization;

using RentaZo.CoreStructures;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Combines the search criteria into one context object, to pass around in the
	/// TB manager. Somewhat simpler alternative to TMQueryInfo, which is still
	/// used in most cases.
	/// </summary>
	[Serializable( )]
	public class TBQueryInfo
	{
		public string Domain;
		public string Subject;
		public string ClientID;
		public string ProjectID;
		public bool AllowLazyLanguageMatch;
		/// <summary>
		/// OptionalField lets data serialized before this field existed still deserialize, leaving
		/// it false.
		/// </summary>
		[OptionalField]
		public bool OmitHitsWithNoTargetTerm;
		/// <summary>
		/// The filter criterion is not serialized; only FilterGuid travels with the object.
		/// </summary>
		[NonSerialized]
		public TBFilterCriterion<TBFilterContext.Entry> FilterCriterion;
		[OptionalField( VersionAdded = 2 )]
		public Guid FilterGuid;
		[OptionalField( VersionAdded = 3 )]
		public bool OnlyConsiderFinalSegmentVersion;

		public string SourceLangName = String.Empty;
		public string TargetLangName = String.Empty;
		public bool SearchSourceLangTerms = true;

		/// <summary>
		/// Sets lazy language matching on and hit omission off regardless of their previous values.
		/// </summary>
		public void SetEntryInfo( TBEntryInfo entryInfo )
		{
			Subject = entryInfo.Subject;
			Domain = entryInfo.Domain;
			ClientID = entryInfo.ClientID;
			ProjectID = entryInfo.ProjectID;
			SourceLangName = entryInfo.sourceLangName;
			TargetLangName = entryInfo.targetLangName;
			AllowLazyLanguageMatch = true;
			OmitHitsWithNoTargetTerm = false;
			// Filter Criterion and FilterGuild is not available in TBEntryInfo
		}

		public void SetFromSettings( TBSettings tbSettings )
		{
			// There are no settings yet :-)
		}
	}
}
