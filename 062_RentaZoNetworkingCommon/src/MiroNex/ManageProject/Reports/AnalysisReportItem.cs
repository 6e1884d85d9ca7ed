/*
 * Analysis report row that adds a weighted-counts object to the seven base counts. The constructor
 * forwards those counts to ReportItem in the same order it receives them.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class AnalysisReportItem : ReportItem
	{
		[DataMember]
		public readonly WeightedCounts WeightedCounts;

		public AnalysisReportItem(int segmentCount, int sourceCharCount, int sourceWordCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount, int percent, WeightedCounts weightedCounts) : base(segmentCount, sourceCharCount, sourceWordCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, percent)
		{
			WeightedCounts = weightedCounts;
		}
	}
}
