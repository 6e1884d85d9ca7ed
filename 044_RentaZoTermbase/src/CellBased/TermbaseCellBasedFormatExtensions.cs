/*
 * Maps each cell-based format to its file extension and to the matching export format. Both
 * switches cover only CSV and XLSX and throw ArgumentOutOfRangeException for any other value, such
 * as an undefined cast integer.
 */
using System;

namespace RentaZo.Termbase.CellBased
{
    public static class TermbaseCellBasedFormatExtensions
    {
        /// <summary>
        /// Returns the extension with its leading dot, so XLSX gives ".xlsx".
        /// </summary>
        public static string ToExtension(this TermbaseCellBasedFormat format)
        {
            switch (format)
            {
                case TermbaseCellBasedFormat.CSV:
                    return ".csv";
                case TermbaseCellBasedFormat.XLSX:
                    return ".xlsx";
                default:
                    throw new ArgumentOutOfRangeException(nameof(format), format, null);
            }
        }

        public static TermbaseExportFormat Convert(this TermbaseCellBasedFormat format)
        {
            switch (format)
            {
                case TermbaseCellBasedFormat.CSV:
                    return TermbaseExportFormat.CSV;
                case TermbaseCellBasedFormat.XLSX:
                    return TermbaseExportFormat.XLSX;
                default:
                    throw new ArgumentOutOfRangeException(nameof(format), format, null);
            }
        }
    }
}
