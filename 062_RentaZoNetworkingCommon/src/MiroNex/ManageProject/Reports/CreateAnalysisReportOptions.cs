/*
 * Options for requesting a new analysis report: calculation flags, word count mode, tag weights
 * and a free-text comment. The fields are readonly, so only this constructor sets them in code.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class CreateAnalysisReportOptions
	{
		[DataMember]
		public readonly bool UseProjectTmsAndCorpora;

		[DataMember]
		public readonly bool CalculateHomogeneity;

		[DataMember]
		public readonly bool IncludeLockedRows;

		[DataMember]
		public readonly bool IncludeSpacesInCharCounts;

		[DataMember]
		public readonly bool ShowWeightedCounts;

		[DataMember]
		public readonly bool RepetitionPreferenceOver100;

		/// <summary>
		/// This flag is named for enabling, while AnalysisReportSettings stores
		/// DisableCrossFileRepetition, so check the sense when copying between the two.
		/// </summary>
		[DataMember]
		public readonly bool EnableCrossFileRepetitions;

		[DataMember]
		public readonly WordCountMode WordCountMode;

		[DataMember]
		public readonly double TagWeightWord;

		[DataMember]
		public readonly double TagWeightChar;

		[DataMember]
		public readonly string Comment;

		/// <summary>
		/// The tag weights come word first, then char, which is the reverse of the ReportSettings
		/// constructor. Both are doubles, so a swap compiles silently.
		/// </summary>
		public CreateAnalysisReportOptions(bool useProjectTmsAndCorpora, bool calculateHomogeneity, bool includeLockedRows, bool includeSpacesInCharCounts, bool showWeightedCounts, bool repetitionPreferenceOver100, bool enableCrossFileRepetitions, WordCountMode wordCountMode, double tagWeightWord, double tagWeightChar, string comment)
		{
			UseProjectTmsAndCorpora = useProjectTmsAndCorpora;
			CalculateHomogeneity = calculateHomogeneity;
			IncludeLockedRows = includeLockedRows;
			IncludeSpacesInCharCounts = includeSpacesInCharCounts;
			ShowWeightedCounts = showWeightedCounts;
			RepetitionPreferenceOver100 = repetitionPreferenceOver100;
			EnableCrossFileRepetitions = enableCrossFileRepetitions;
			WordCountMode = wordCountMode;
			TagWeightWord = tagWeightWord;
			TagWeightChar = tagWeightChar;
			Comment = comment;
		}
	}
}
