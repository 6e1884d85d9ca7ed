/*
 * Pairs the analysis settings with the summary for one report and passes the report info to the
 * ReportDetail base. The constructor sets both extra parts once, and the private setters leave
 * only the serializer able to fill them later.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
    [DataContract]
    public class AnalysisReport : ReportDetail
    {
        [DataMember]
        public AnalysisReportSettings Settings { get; private set; }
        [DataMember]
        public AnalysisReportSummary Summary { get; private set; }

        public AnalysisReport(ReportInfo info, AnalysisReportSettings settings, AnalysisReportSummary summary) : base(info)
        {
            Settings = settings;
            Summary = summary;
        }
    }
}
