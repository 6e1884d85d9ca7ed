/*
 * Settings stored with a report: tag weights for characters and words, whether spaces count as
 * characters, a repetition preference and a WordCountMode. ProgressReport, PostTransAnalysisReport
 * and ReviewerChangeReport each hold one as Settings.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Reports.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Options and settings to create an analysis report with.
	/// </summary>
	[DataContract]
	public class ReportSettings
	{
		/// <summary>
		/// The constructor takes tagWeightChar before tagWeightWord, the reverse of
		/// CreateAnalysisReportOptions.
		/// </summary>
		[DataMember]
		public double TagWeightChar { get; private set; }
		[DataMember]
		public double TagWeightWord { get; private set; }
		/// <summary>
		/// True if spaces are to be counted as character.
		/// </summary>
		[DataMember]
		public bool IncludeSpacesInCharCount { get; private set; }
		[DataMember]
		public bool RepetitionPreferenceOver100 { get; private set; } = true;
		[DataMember]
		public WordCountMode WordCountMode { get; private set; } = RentaZo.Networking.Common.MiroNex.ManageProject.Reports.Enums.WordCountMode.RentaZo;
		/// <summary>
		/// DataContractSerializer runs neither constructors nor property initializers when
		/// deserializing, so members absent from the data read as false or the enum's zero value.
		/// </summary>
		public ReportSettings(double tagWeightChar, double tagWeightWord, bool includeSpacesInCharCount, bool repetitionPreferenceOver100, WordCountMode wordCountMode)
		{
			this.TagWeightChar = tagWeightChar;
			this.TagWeightWord = tagWeightWord;
			this.IncludeSpacesInCharCount = includeSpacesInCharCount;
			this.RepetitionPreferenceOver100 = repetitionPreferenceOver100;
			this.WordCountMode = wordCountMode;
		}
	}
}
