/*
 * Settings for CSV export: the writer from the base settings plus the delimiter that goes between
 * cells and triggers quoting.
 */
using System.IO;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase.CellBased.CSV
{
	public class CSVTBExportSettings : CellBasedTBProviderSettings
	{
		public readonly char Delimiter;

		public CSVTBExportSettings(StreamWriter writerToUse, char delimiter)
			: base(writerToUse)
		{
			Delimiter = delimiter;
		}
	}
}
