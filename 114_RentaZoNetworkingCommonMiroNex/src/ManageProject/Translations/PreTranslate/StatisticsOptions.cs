/*
 * Statistics settings used during pretranslation. Most members are independent flags that cover
 * which resources, rows, whitespace and repetitions count and what gets reported. An algorithm
 * choice is added, with two double weights for tags in word and character counts.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class StatisticsOptions {

		[DataMember]
		public bool UseOnlySelectedTMsCorpora { get; set; }

		[DataMember]
		public bool DetailsBySource { get; set; }

		[DataMember]
		public bool Homogenity { get; set; }

		[DataMember]
		public bool CreateProjectTM { get; set; }

		[DataMember]
		public bool IncludeLockedRows { get; set; }

		[DataMember]
		public bool ShowWeightedCounts { get; set; }

		[DataMember]
		public bool IncludeWhitespacesInCharCount { get; set; }

		[DataMember]
		public bool CrossFileRepetition { get; set; }

		[DataMember]
		public bool RepetitionPreferenceOver100 { get; set; }

		[DataMember]
		public StatisticsAlgorithm Algorithm { get; set; }

		[DataMember]
		public double TagWordWeight { get; set; }

		[DataMember]
		public double TagCharWeight { get; set; }
	}
}
