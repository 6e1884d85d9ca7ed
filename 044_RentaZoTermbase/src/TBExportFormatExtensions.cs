/*
 * Maps the CSV and XLSX export formats to the matching cell-based format and throws for any other
 * value.
 */
using System;
using RentaZo.Termbase.CellBased;

namespace RentaZo.Termbase
{
	public static class TBExportFormatExtensions
	{
		public static TBCellBasedFormat Convert(this TBExportFormat format)
		{
			switch (format)
			{
				case TBExportFormat.CSV:
					return TBCellBasedFormat.CSV;
				case TBExportFormat.XLSX:
					return TBCellBasedFormat.XLSX;
				default:
					throw new Exception("Unsupported file format.");
			}
		}
	}
}
