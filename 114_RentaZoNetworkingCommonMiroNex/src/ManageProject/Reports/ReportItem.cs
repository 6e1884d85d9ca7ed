using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// One row of counts in a report; the same shape is used for every match band and status row.
	/// </summary>
	[DataContract]
	public class ReportItem
	{
		/// <summary>
		/// Segment count.
		/// </summary>
		[DataMember]
		public int SegmentCount { get; private set; }
		/// <summary>
		/// Source character count.
		/// </summary>
		[DataMember]
		public int SourceCharCount { get; private set; }
		/// <summary>
		/// Source word count.
		/// </summary>
		[DataMember]
		public int SourceWordCount { get; private set; }
		/// <summary>
		/// Source tag count.
		/// </summary>
		[DataMember]
		public int SourceTagCount { get; private set; }
		/// <summary>
		/// Words counted only in non-Asian text; used alongside SourceAsianCharCount for
		/// mixed-script sources.
		/// </summary>
		[DataMember]
		public int SourceNonAsianWordCount { get; private set; }
		/// <summary>
		/// Characters counted in Asian-script text, where words are not separated by spaces.
		/// </summary>
		[DataMember]
		public int SourceAsianCharCount { get; private set; }
		/// <summary>
		/// Progress can be get with this.
		/// </summary>
		[DataMember]
		public int Percent { get; private set; }
		/// <summary>
		/// Values are stored unchecked: counts are not tested for being negative, and percent is
		/// not limited to 0..100.
		/// </summary>
		public ReportItem(int segmentCount, int sourceCharCount, int sourceWordCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount, int percent)
		{
			this.SegmentCount = segmentCount;
			this.SourceCharCount = sourceCharCount;
			this.SourceWordCount = sourceWordCount;
			this.SourceTagCount = sourceTagCount;
			this.SourceNonAsianWordCount = sourceNonAsianWordCount;
			this.SourceAsianCharCount = sourceAsianCharCount;
			this.Percent = percent;
		}
	}
}
