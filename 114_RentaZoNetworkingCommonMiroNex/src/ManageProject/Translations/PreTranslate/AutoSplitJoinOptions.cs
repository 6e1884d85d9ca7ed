/*
 * Three integer limits that tune automatic splitting and joining of segments during
 * pretranslation.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class AutoSplitJoinOptions {

		[DataMember]
		public int MaxNumberOfSegmentsToJoin { get; set; }

		[DataMember]
		public int MinMatchImprovement { get; set; }

		[DataMember]
		public int MinSegmentLength { get; set; }
	}
}
