namespace RentaZo.Termbase.Common.Server.CsvImport;

public enum TBImportLogLevel {
	/// <summary>
	/// None, zero, is the default.
	/// </summary>
	None = 0,
	Error,
	Warning,
	// Other naming in the older CSV stack (044).
	ErrorImporting = Error
}
