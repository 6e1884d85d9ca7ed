/*
 * Carries fifteen flat progress counters, five per unit (words, characters, segments), in the same
 * order for each: all, confirmed, reviewer-1 confirmed, proofread, locked. DocumentProgressInfo
 * reads these by name and regroups them per unit.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	/// <summary>
	/// Object with the progress fields per segment filled. Actually duplicates RentaZo.MTDataServices.BusinessServices.ServerProject.SegmentCounts.
	/// </summary>
	[DataContract]
	public class SegmentCounts {

		[DataMember]
		public int WordsAll { get; set; }

		[DataMember]
		public int WordsConfirmed { get; set; }

		[DataMember]
		public int WordsReviewer1Confirmed { get; set; }

		/// <summary>
		/// DocumentProgressInfo maps this count, and CharsProofread and SegmentsProofread, to
		/// Reviewer2Confirmed.
		/// </summary>
		[DataMember]
		public int WordsProofread { get; set; }

		[DataMember]
		public int WordsLocked { get; set; }

		[DataMember]
		public int CharsAll { get; set; }

		[DataMember]
		public int CharsConfirmed { get; set; }

		[DataMember]
		public int CharsReviewer1Confirmed { get; set; }

		[DataMember]
		public int CharsProofread { get; set; }

		[DataMember]
		public int CharsLocked { get; set; }

		[DataMember]
		public int SegmentsAll { get; set; }

		[DataMember]
		public int SegmentsConfirmed { get; set; }

		[DataMember]
		public int SegmentsReviewer1Confirmed { get; set; }

		[DataMember]
		public int SegmentsProofread { get; set; }

		[DataMember]
		public int SegmentsLocked { get; set; }
	}
}
