/*
 * An analysis report whose settings are the MT variant, tagged with the AnalysisWithMT report
 * type.
 */
using RentaZo.Project.POVReports;
using System;

namespace RentaZo.Project.Reports.AnalysisWithMT
{
	[Serializable]
	public class AnalysisWithMTReports : AnalysisReports
	{
		/// <summary>
		/// The constructor accepts any AnalysisReportSettings, so this cast throws
		/// InvalidCastException unless an AnalysisWithMTReportSettings was passed in.
		/// </summary>
		public AnalysisWithMTReportSettings Settings
		{
			get { return (AnalysisWithMTReportSettings)settings; }
		}

		public AnalysisWithMTReports(ReportInfo info, AnalysisReportSettings settings)
			: base(info, settings)
		{
			info.ReportType = ReportType.AnalysisWithMT;
			info.SetFileNameForNewInfo();
		}
	}
}
