namespace RentaZo.Project.POVReports
{
	/// <summary>
	/// No part holds it: written from its callers (ReportExporter, HtmlReportExporter), which name
	/// each exported file "prefix_language".
	/// </summary>
	public static class ReportTypeExtensions
	{
		/// <summary>The report type's name, as the start of its exported files' names.</summary>
		public static string GetFilePrefixForExport(this ReportType reportType)
		{
			return reportType.ToString();
		}
	}
}
