using System;

namespace RentaZo.Termbase.Common.Server.CsvImport;

/// <summary>
/// Are the loaded CSV records in singleline or multiline format?
/// </summary>
[Serializable]
public enum CsvLayoutType
{
	/// <summary>
	/// One CSV lines will correspond to a TB entry. Cf. the CSV and TB2CSV document.
	/// </summary>
	SingleLine,
	/// <summary>
	/// Multiple CSV rows may belong to one entry. Cf. the CSV and TB2CSV documentation.
	/// </summary>
	MultiLine
}
