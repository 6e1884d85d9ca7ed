/*
 * Holds five counts for one unit of measure: the total and how many are translator-confirmed,
 * reviewer-1-confirmed, reviewer-2-confirmed and locked.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	[DataContract]
	public class DocumentProgress {

		[DataMember]
		public int All { get; set; }

		[DataMember]
		public int TranslatorConfirmed { get; set; }

		[DataMember]
		public int Reviewer1Confirmed { get; set; }

		[DataMember]
		public int Reviewer2Confirmed { get; set; }

		[DataMember]
		public int Locked { get; set; }
	}
}
