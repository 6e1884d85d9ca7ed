/*
 * Analysis report settings that add five flags to the shared ReportSettings values. The flags
 * cover project TMs and corpora, homogeneity, locked rows, cross-file repetition and weighted
 * counts.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class AnalysisReportSettings : ReportSettings
	{
		[DataMember]
		public readonly bool ProjectTmsAndCorpora;

		[DataMember]
		public readonly bool Homogenity;

		[DataMember]
		public readonly bool IncludeLockedRows;

		[DataMember]
		public readonly bool DisableCrossFileRepetition;

		[DataMember]
		public readonly bool ShowWeightedCounts;

		/// <summary>
		/// Both tag weights and the spaces flag go first, and repetitionPreferenceOver100 and
		/// wordCountMode go last; all five go to the base constructor. The five bool parameters sit
		/// next to each other, so swapping two of them still compiles.
		/// </summary>
		public AnalysisReportSettings(double tagWeightChar, double tagWeightWord, bool includeSpacesInCharCount, bool projectTmsAndCorpora, bool homogenity, bool includeLockedRows, bool disableCrossFileRepetition, bool showWeightedCounts, bool repetitionPreferenceOver100, WordCountMode wordCountMode) : base(tagWeightChar, tagWeightWord, includeSpacesInCharCount, repetitionPreferenceOver100, wordCountMode)
		{
			ProjectTmsAndCorpora = projectTmsAndCorpora;
			Homogenity = homogenity;
			IncludeLockedRows = includeLockedRows;
			DisableCrossFileRepetition = disableCrossFileRepetition;
			ShowWeightedCounts = showWeightedCounts;
		}
	}
}
