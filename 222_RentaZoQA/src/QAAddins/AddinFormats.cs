/*
 * Decides whether a document may be exported to a named format: RentaZo-Xliff is accepted for
 * every document, xliff:doc only for documents whose filter name equals one converter name, and
 * any other format throws.
 */
using System;

namespace RentaZo.QA.QAAddins
{
    /// <summary>
    /// Constants for handling output formats in an easier way.
    /// </summary>
    static class AddinFormats
    {
        internal const string RENTAZO_XLIFF = "RentaZo-Xliff";
        internal const string XLIFF_DOC = "xliff:doc";

        internal static bool CanBeExportedToFormat(DocumentToExport doc, String format)
        {
            // With no filter name, an unknown format returns false here instead of throwing.
            if (String.IsNullOrEmpty(doc.FilterName))
            {
                return isDefaultFormat(format);
            }

            if (isDefaultFormat(format))
            {
                return true;
            }
            else if (format == AddinFormats.XLIFF_DOC)
            {
                return doc.FilterName == "RentaZo.DocConverters.XliffDoc.XliffDocConverter";
            }
            else
            {
                throw new ArgumentOutOfRangeException(format);
            }
        }

        private static bool isDefaultFormat(String format)
        {
            return (format == AddinFormats.RENTAZO_XLIFF);
        }
    }
}
