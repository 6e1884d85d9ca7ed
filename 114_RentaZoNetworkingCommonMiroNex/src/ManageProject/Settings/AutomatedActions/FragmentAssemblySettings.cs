/*
 * Options for fragment assembly, held by PreTranslateSettings. Unlike most settings types here,
 * every property has a public setter, so an instance stays mutable after construction and changes
 * reach any PreTranslateSettings that references it.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class FragmentAssemblySettings
	{
		[DataMember]
		public bool IncludeTB { get; set; }

		[DataMember]
		public bool IncludeAT { get; set; }

		[DataMember]
		public bool IncludeNum { get; set; }

		[DataMember]
		public bool IncludeNT { get; set; }

		[DataMember]
		public bool IncludeFrag { get; set; }

		[DataMember]
		public MatchCoverageType CoverageType { get; set; }

		/// <summary>
		/// MinCoverage is a plain int with no range check, so negative or very large values are
		/// stored as given.
		/// </summary>
		[DataMember]
		public int MinCoverage { get; set; }

		[DataMember]
		public bool ExcludeSource { get; set; }

		[DataMember]
		public bool ChangeCase { get; set; }

		public FragmentAssemblySettings(bool includeTB, bool includeAT, bool includeNum, bool includeNT, bool includeFrag, MatchCoverageType coverageType, int minCoverage, bool excludeSource, bool changeCase)
		{
			IncludeTB = includeTB;
			IncludeAT = includeAT;
			IncludeNum = includeNum;
			IncludeNT = includeNT;
			IncludeFrag = includeFrag;
			CoverageType = coverageType;
			MinCoverage = minCoverage;
			ExcludeSource = excludeSource;
			ChangeCase = changeCase;
		}
	}
}
