/*
 * Options for creating an analysis report, set once through an eleven-argument constructor and
 * serialized as a data contract. Seven booleans, a WordCountMode, two double tag weights and a
 * note make up the options. The private setters stop callers from changing options after
 * construction, while DataContractSerializer can still fill them on deserialization.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Reports.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Options for analysis report creation.
	/// </summary>
	[DataContract]
	public class CreateAnalysisReportOptions
	{
		[DataMember]
		public bool UseProjectTmsAndCorpora { get; private set; }
		[DataMember]
		public bool CalculateHomogeneity { get; private set; }
		[DataMember]
		public bool IncludeLockedRows { get; private set; }
		[DataMember]
		public bool IncludeSpacesInCharCounts { get; private set; }
		[DataMember]
		public bool ShowWeightedCounts { get; private set; }
		[DataMember]
		public bool RepetitionPreferenceOver100 { get; private set; }
		[DataMember]
		public bool EnableCrossFileRepetitions { get; private set; }
		[DataMember]
		public WordCountMode WordCountMode { get; private set; }
		/// <summary>
		/// The constructor takes tagWeightWord before tagWeightChar, the reverse of ReportSettings,
		/// so check positional arguments when copying values between the two.
		/// </summary>
		[DataMember]
		public double TagWeightWord { get; private set; }
		[DataMember]
		public double TagWeightChar { get; private set; }
		/// <summary>
		/// Report note.
		/// </summary>
		[DataMember]
		public string Comment { get; private set; }
		/// <summary>
		/// Arguments are positional and the first seven are all bool, so a swapped pair compiles
		/// without error; named arguments keep the mapping visible.
		/// </summary>
		public CreateAnalysisReportOptions(bool useProjectTmsAndCorpora, bool calculateHomogeneity, bool includeLockedRows, bool includeSpacesInCharCounts, bool showWeightedCounts, bool repetitionPreferenceOver100, bool enableCrossFileRepetitions, WordCountMode wordCountMode, double tagWeightWord, double tagWeightChar, string comment)
		{
			this.UseProjectTmsAndCorpora = useProjectTmsAndCorpora;
			this.CalculateHomogeneity = calculateHomogeneity;
			this.IncludeLockedRows = includeLockedRows;
			this.IncludeSpacesInCharCounts = includeSpacesInCharCounts;
			this.ShowWeightedCounts = showWeightedCounts;
			this.RepetitionPreferenceOver100 = repetitionPreferenceOver100;
			this.EnableCrossFileRepetitions = enableCrossFileRepetitions;
			this.WordCountMode = wordCountMode;
			this.TagWeightWord = tagWeightWord;
			this.TagWeightChar = tagWeightChar;
			this.Comment = comment;
		}
	}
}
