namespace RentaZo.Project
{
	/// <summary>
	/// Export report format used by BulkExportReport
	/// </summary>
	public enum ExportReportFormat
	{
		/// <summary>
		/// These are the output formats for the bulk export report.
		/// </summary>
		XLSX,
		HTML
	}
}
