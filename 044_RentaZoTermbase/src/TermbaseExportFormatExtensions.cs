/*
 * Maps an export format to the cell-based format of the same name.
 */
using System;
using RentaZo.Termbase.CellBased;

namespace RentaZo.Termbase
{
  public static class TermbaseExportFormatExtensions
  {
    public static TermbaseCellBasedFormat Convert(this TermbaseExportFormat format)
    {
      switch (format)
      {
        case TermbaseExportFormat.CSV: return TermbaseCellBasedFormat.CSV;
        case TermbaseExportFormat.XLSX: return TermbaseCellBasedFormat.XLSX;
        // Any value other than CSV or XLSX throws, with "format" as the parameter name and the
        // value attached.
        default: throw new ArgumentOutOfRangeException("format", format, null);
      }
    }
  }
}
