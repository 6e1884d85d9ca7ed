/*
 * Calculation settings shared by the reports: tag weights for character and word counts, whether
 * spaces are counted, repetition preference and word count mode.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ReportSettings
	{
		[DataMember]
		public readonly double TagWeightChar;

		[DataMember]
		public readonly double TagWeightWord;

		[DataMember]
		public readonly bool IncludeSpacesInCharCount;

		/// <summary>
		/// The constructor always assigns this field and WordCountMode below, so these initializer
		/// values are overwritten on every constructor call.
		/// </summary>
		[DataMember]
		public readonly bool RepetitionPreferenceOver100 = true;

		[DataMember]
		public readonly WordCountMode WordCountMode = WordCountMode.RentaZo;

		public ReportSettings(double tagWeightChar, double tagWeightWord, bool includeSpacesInCharCount, bool repetitionPreferenceOver100, WordCountMode wordCountMode)
		{
			TagWeightChar = tagWeightChar;
			TagWeightWord = tagWeightWord;
			IncludeSpacesInCharCount = includeSpacesInCharCount;
			RepetitionPreferenceOver100 = repetitionPreferenceOver100;
			WordCountMode = wordCountMode;
		}
	}
}
