/*
 * Adds nothing to the base settings; the XLSX provider writes the zipped workbook to the base
 * stream of its writer.
 */
using RentaZo.Termbase.Common.CellBased;
using System.IO;

namespace RentaZo.Termbase.CellBased.Export.Xlsx
{
	public class TermbaseXlsxExportSettings : CellBasedTBProviderSettings
	{
		public TermbaseXlsxExportSettings(StreamWriter writerToUse) : base(writerToUse)
		{
		}
	}
}
