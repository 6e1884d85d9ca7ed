using System.IO;
using RentaZo.CoreStructures;
using RentaZo.Project.Reports.QA;
using RentaZo.Project.ProjectOperations;
using System;

namespace RentaZo.Project.Reports.Lqa
{
	/// <summary>
	/// Both exports convert the report into count data and always use the
	/// project-for-selected-languages scope.
	/// </summary>
	public static class LQAStatisticOverviewExporter
	{
		/// <summary>
		/// Create LQA report in HTML format.
		/// </summary>
		/// <param name="report"/> The project report (created previously by some method, e.g. LQAStatisticOverviewExporterInfo).
		/// <param name="writer"/> The stream on which to write to.
		public static void ExportToHTML(LqaStatisticsOverviewReport report, TextWriter writer)
		{
			LQACountInfos lqaCountInfos = LQAStatisticsOverviewConverter.GetLQACountInfos(report);

			LQAStatisticsExportCore.Export(lqaCountInfos, Scope.ProjectForSelectedLanguages, writer, (countInfo, resultHandler) =>
			{
				byte[] exportData = resultHandler.ExportLqaStatisticsResultToHtml(countInfo);
				return exportData;
			}
			);
		}

		/// <summary>
		/// Create LQA report in CSV format.
		/// </summary>
		/// <param name="report"/> The project report (created previously by some method, e.g. LQAStatisticOverviewExporterInfo).
		/// <param name="writer"/> The stream on which to write to.
		public static void ExportToCSV(LqaStatisticsOverviewReport report, TextWriter writer, string separator, IFormatProvider formatProvider = null)
		{
			LQACountInfos lqaCountInfos = LQAStatisticsOverviewConverter.GetLQACountInfos(report);

			LQAStatisticsExportCore.Export(lqaCountInfos, Scope.ProjectForSelectedLanguages, writer, (countInfo, resultHandler ) =>
			{
				byte[] exportData = resultHandler.ExportLqaStatisticsResultToCsv(countInfo, separator, formatProvider);
				return exportData;
			}
			);
		}
	}
}
