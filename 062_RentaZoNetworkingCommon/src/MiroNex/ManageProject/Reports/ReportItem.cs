/*
 * Base row of counts shared by every report category: segments, source characters, words, tags,
 * non-Asian words, Asian characters and a percent. The constructor stores the values without
 * checking them.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ReportItem
	{
		[DataMember]
		public readonly int SegmentCount;

		[DataMember]
		public readonly int SourceCharCount;

		[DataMember]
		public readonly int SourceWordCount;

		[DataMember]
		public readonly int SourceTagCount;

		[DataMember]
		public readonly int SourceNonAsianWordCount;

		[DataMember]
		public readonly int SourceAsianCharCount;

		/// <summary>
		/// Held as a whole number; no range is enforced here, so producers decide its scale.
		/// </summary>
		[DataMember]
		public readonly int Percent;

		public ReportItem(int segmentCount, int sourceCharCount, int sourceWordCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount, int percent)
		{
			SegmentCount = segmentCount;
			SourceCharCount = sourceCharCount;
			SourceWordCount = sourceWordCount;
			SourceTagCount = sourceTagCount;
			SourceNonAsianWordCount = sourceNonAsianWordCount;
			SourceAsianCharCount = sourceAsianCharCount;
			Percent = percent;
		}
	}
}
