/*
 * Settings for XLSX export, with nothing added to the base settings' writer.
 */
using System.IO;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase.CellBased.XLSX
{
	public class XLSXTBExportSettings : CellBasedTBProviderSettings
	{
		public XLSXTBExportSettings(StreamWriter writerToUse)
			: base(writerToUse)
		{
		}
	}
}
