namespace RentaZo.Project
{
	/// <summary>
	/// Acceptable modes for reporting with documents as report rows
	/// </summary>
	public enum ExportReportMode
	{
		/// <summary>
		/// This chooses one report file for all documents or one file per document.
		/// </summary>
		AllToOneFile,
		SeparateFiles
	}
}
