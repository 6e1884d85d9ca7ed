/*
 * Writes an LQA statistics report to a TextWriter as CSV or HTML, through LQAStatisticsExportCore
 * with the SelectedDocuments scope.
 */
using Bridarix.Utils;
using RentaZo.Project.ProjectOperations;
using System;
using System.IO;

namespace RentaZo.Project.Reports.Lqa
{
	public class LQAStatisticsExporter
	{
		public static void ExportToCSV(LqaStatisticsReport report, TextWriter writer, string separator, IFormatProvider formatProvider = null)
		{
			LQACountInfos infos = GetNativeCountInfos(report);

			// The formatProvider defaults to null and is handed unchanged to the CSV export.
			LQAStatisticsExportCore.Export(infos, Scope.SelectedDocuments, writer,
				(info, handler) => handler.ExportLqaStatisticsResultToCsv(info, separator, formatProvider));
		}

		public static void ExportToHTML(LqaStatisticsReport report, TextWriter writer)
		{
			LQACountInfos infos = GetNativeCountInfos(report);

			LQAStatisticsExportCore.Export(infos, Scope.SelectedDocuments, writer,
				(info, handler) => handler.ExportLqaStatisticsResultToHtml(info));
		}

		private static LQACountInfos GetNativeCountInfos(LqaStatisticsReport report)
		{
			// The cast through object skips the compile-time type check, so it throws
			// InvalidCastException at run time if the value is not an LQACountInfos.
			return (LQACountInfos)(object)report.ListContentByDocument();
		}
	}
}
