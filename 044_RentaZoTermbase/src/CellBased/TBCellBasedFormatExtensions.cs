/*
 * Maps a cell-based file format to the matching export format, one to one for CSV and XLSX; any
 * other value throws.
 */
using System;
using RentaZo.Termbase.CellBased.CSV;
using RentaZo.Termbase.CellBased.XLSX;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase.CellBased
{
    public static class TBCellBasedFormatExtensions
    {
        public static TBExportFormat Convert(this TBCellBasedFormat format)
        {
            switch (format)
            {
                case TBCellBasedFormat.CSV:
                    return TBExportFormat.CSV;

                case TBCellBasedFormat.XLSX:
                    return TBExportFormat.XLSX;

                default:
                    throw new Exception("Unsupported file format.");
            }
        }
    }
}
