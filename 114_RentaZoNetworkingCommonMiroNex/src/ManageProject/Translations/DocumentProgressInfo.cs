/*
 * Regroups a flat SegmentCounts into three DocumentProgress objects, one each for words,
 * characters and segments, so each unit exposes the same five stage counts.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	[DataContract]
	public class DocumentProgressInfo {

		[DataMember]
		public DocumentProgress Words { get; private set; }

		[DataMember]
		public DocumentProgress Characters { get; private set; }

		[DataMember]
		public DocumentProgress Segments { get; private set; }


		/// <summary>
		/// Copies fifteen counts into three groups of five, and each Proofread count becomes
		/// Reviewer2Confirmed; for example WordsAll = 100 and WordsProofread = 40 give Words.All =
		/// 100 and Words.Reviewer2Confirmed = 40. A null argument throws on first access.
		/// </summary>
		public DocumentProgressInfo(SegmentCounts segmentCounts) {
			Words = new DocumentProgress {
				All = segmentCounts.WordsAll,
				TranslatorConfirmed = segmentCounts.WordsConfirmed,
				Reviewer1Confirmed = segmentCounts.WordsReviewer1Confirmed,
				Reviewer2Confirmed = segmentCounts.WordsProofread,
				Locked = segmentCounts.WordsLocked
			};
			Characters = new DocumentProgress {
				All = segmentCounts.CharsAll,
				TranslatorConfirmed = segmentCounts.CharsConfirmed,
				Reviewer1Confirmed = segmentCounts.CharsReviewer1Confirmed,
				Reviewer2Confirmed = segmentCounts.CharsProofread,
				Locked = segmentCounts.CharsLocked
			};
			Segments = new DocumentProgress {
				All = segmentCounts.SegmentsAll,
				TranslatorConfirmed = segmentCounts.SegmentsConfirmed,
				Reviewer1Confirmed = segmentCounts.SegmentsReviewer1Confirmed,
				Reviewer2Confirmed = segmentCounts.SegmentsProofread,
				Locked = segmentCounts.SegmentsLocked
			};
		}
	}
}
