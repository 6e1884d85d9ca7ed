/*
 * Extends a report item with weighted counts. The constructor forwards the six plain counts and
 * the percent to ReportItem in the same order and keeps the given WeightedCounts object itself.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
    [DataContract]
    public class AnalysisReportItem : ReportItem
    {
        [DataMember]
        public WeightedCounts WeightedCounts { get; private set; }

        public AnalysisReportItem(int segmentCount, int sourceCharCount, int sourceWordCount, int sourceTagCount, int sourceNonAsianWordCount,
            int sourceAsianCharCount, int percent, WeightedCounts weightedCounts)
            : base(segmentCount, sourceCharCount, sourceWordCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, percent)
        {
            WeightedCounts = weightedCounts;
        }
    }
}
