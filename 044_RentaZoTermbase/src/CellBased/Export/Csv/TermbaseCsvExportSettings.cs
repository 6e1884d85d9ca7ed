/*
 * Adds the delimiter to the base settings; the CSV provider uses it both to separate cells and to
 * decide when a value needs quotes.
 */
using RentaZo.Termbase.Common.CellBased;
using System.IO;

namespace RentaZo.Termbase.CellBased.Export.Csv
{
	public class TermbaseCsvExportSettings : CellBasedTBProviderSettings
	{
		public readonly char Delimiter;

		public TermbaseCsvExportSettings(StreamWriter writerToUse, char delimiter)
			: base(writerToUse)
		{
			Delimiter = delimiter;
		}
	}
}
