using System;

namespace RentaZo.Termbase.Common.Server.CsvImport;

/// <summary>
/// How to operate the import: both from the technical point of view and the displayed
/// instructions.
/// </summary>
[Serializable]
public enum CsvImportMode
{
	/// <summary>
	/// Overwrite entry ID with the same ID in the TB.
	/// </summary>
	Overwrite,
	/// <summary>
	/// Ignore entry ID in the TB.
	/// </summary>
	Extend,
	/// <summary>
	/// Do not change the TB, only tell how it would go.
	/// </summary>
	Simulate
}
