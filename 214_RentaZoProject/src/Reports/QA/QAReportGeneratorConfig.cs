namespace RentaZo.Project.Reports.QA
{
	/// <summary>
	/// This class defines the configuration of the report
	/// </summary>
	public class QAReportGeneratorConfig
	{
		/// <summary>
		/// If this is true, the report will be separated by users
		/// </summary>
		public readonly bool SeparateReportsPerTranslator;

		/// <summary>
		/// True means that we skip errors / warnings of not assigned documents
		/// </summary>
		public readonly bool SkipErrorsWarningsOfNotAssignedDocuments;

		/// <summary>
		/// This is the html file where the report will be exported
		/// </summary>
		public readonly string ReportExportPath;

		/// <summary>
		/// The export path should carry the ".html" extension, because per-translator reports cut
		/// its last five characters.
		/// </summary>
		public QAReportGeneratorConfig(bool separateReports, bool skipErrorsWarningsOfNotAssignedDocuments, string exportPath)
		{
			this.SeparateReportsPerTranslator = separateReports;
			this.SkipErrorsWarningsOfNotAssignedDocuments = skipErrorsWarningsOfNotAssignedDocuments;
			this.ReportExportPath = exportPath;
		}
	}
}
