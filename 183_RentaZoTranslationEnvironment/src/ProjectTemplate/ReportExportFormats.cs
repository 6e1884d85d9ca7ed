using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Supported detailed report logging file types.
    /// </summary>
    public class ReportExportFormats
    {
        /// <summary>
        /// Log is stored in a Comma-Separated Values file.
        /// </summary>
        public const short Csv = 0;

        /// <summary>
        /// Log is stored in an HTML file.
        /// </summary>
        public const short Html = 1;
        
        /// <summary>
        /// Get the standard extension of the given export format. The extension contains the dot.
        /// </summary>
        /// <param name="reportExportFormat">One of the supported formats enumerated by this class.</param>
        /// <returns>The extension, e.g., ".csv".</returns>
        public static string GetExtension(short reportExportFormat)
        {
            // The value is a plain short, not an enum, so any number can arrive here and must be
            // checked.
            switch (reportExportFormat)
            {
                case Csv:
                    return ".csv";
                case Html:
                    return ".html";
                default:
                    // Only 0 (Csv) and 1 (Html) have an extension; any other value throws instead
                    // of returning an empty string.
                    throw new ArgumentOutOfRangeException("reportExportFormat", reportExportFormat, null);
            }
        }
    }
}
