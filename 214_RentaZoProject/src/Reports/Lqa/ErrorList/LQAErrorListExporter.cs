/*
 * Writes an LQA error-list report to a TextWriter as CSV or HTML. Both paths use the report's Data
 * with the SelectedDocuments scope. They run the chosen handler export inside a temporary folder,
 * decode the returned bytes as UTF-8 and write the text. The writer is neither flushed nor closed
 * here, so the caller still owns it.
 */
using Bridarix.Utils;
using RentaZo.Project.ProjectOperations;
using System;
using System.Data;
using System.IO;
using System.Text;
using RentaZo.Project.ProjectOperations.LQARejectedSegmentExport;

namespace RentaZo.Project.Reports.Lqa.ErrorList
{
	public class LQAErrorListExporter
	{
		public static void ExportToCSV(LqaErrorListReport report, TextWriter writer, string separator)
		{
			GlobalLQADocInfo globalLqaDocInfo = GetGlobalLQADocInfo(report);

			Export(globalLqaDocInfo, Scope.SelectedDocuments, writer,
				(info, handler) => handler.ExportLqaRejectedSegmentsToCsv(info, separator));
		}

		public static void ExportToHTML(LqaErrorListReport report, TextWriter writer)
		{
			GlobalLQADocInfo globalLqaDocInfo = GetGlobalLQADocInfo(report);

			Export(globalLqaDocInfo, Scope.SelectedDocuments, writer,
				(info, handler) => handler.ExportLqaRejectedSegmentsToHtml(info));
		}

        private static GlobalLQADocInfo GetGlobalLQADocInfo(LqaErrorListReport report)
        {
            return report.Data;
        }

        /// <summary>
        /// The exportAction callback chooses the output format. Export only supplies the handler
        /// and the output handling around it.
        /// </summary>
        private static void Export(GlobalLQADocInfo globalLqaDocInfo, Scope reportScope, TextWriter writer, Func<GlobalLQADocInfo, LQAExportRejectedSegmentsResultHandler, byte[]> exportAction)
		{
            var options = new LQAExportRejectedSegmentsOptions
			{
				ActualScope = reportScope
            };

            // The temporary folder lasts only for this using block, so the handler must finish all
            // its work on tempDir before the block ends.
            using (TempPathHelper.GetTempFolderForScope(out string tempDir))
			{
				LQAExportRejectedSegmentsResultHandler handler =
					new LQAExportRejectedSegmentsResultHandler(options, tempDir);
				byte[] data = exportAction(globalLqaDocInfo, handler);
				string text = "";
				Encoding unicode = Encoding.UTF8;
				// The bytes are always decoded as UTF-8, whatever encoding the writer uses.
				text = unicode.GetString(data);
				writer.Write(text);
			}
		}
    }
}
