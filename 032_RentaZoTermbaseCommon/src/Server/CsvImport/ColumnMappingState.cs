namespace RentaZo.Termbase.Common.Server.CsvImport;

/// <summary>
/// What to do with a data column during CSV import.
/// </summary>
public enum ColumnMappingState
{
	/// <summary>
	/// Initial value, not yet queried from the user.
	/// </summary>
	None,
	/// <summary>
	/// The column gets imported for all rows according to the CSV table descriptor.
	/// </summary>
	Imported,
	/// <summary>
	/// The column gets skipped for all rows according to the CSV table descriptor.
	/// </summary>
	Skipped,
	// Other namings in the older CSV stack (044).
	Mapped = Imported,
	Enabled = Imported
}
