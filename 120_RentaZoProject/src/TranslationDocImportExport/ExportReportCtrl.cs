/*
 * Renders the per-document rows of the export report as HTML and opens error details when a row's
 * link is clicked. The constructor hands the success, warning and failure counts to the snippet
 * variables, and EmitSubSnippet produces the rows for the documentsExported part. HandleLinkClick
 * maps a clicked details link back to its entry in data.Exported using the index embedded in the
 * link id, so both methods rely on that array keeping the same order.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Bridarix.Utils.WebTools;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Controls;
using System.Linq;

namespace RentaZo.Project.TranslationDocImportExport
{
    // This is a Html control to be shown on the import export report by part.
    internal class ExportReportCtrl : HtmlControl
    {
        /// <summary>
        /// Source of the counts and of the Exported array that both the rows and the link handler
        /// index into.
        /// </summary>
        private ExportReportData data;

        public ExportReportCtrl(ExportReportData data) : base("exportReport")
        {
            this.data = data;
            this.snippetVars["exportSuccesful"] = data.SucceededExports;
            this.snippetVars["exportWithWarnings"] = data.WithWarnigns;
            this.snippetVars["exportFailed"] = data.FailedExports;
        }

        protected override string EmitSubSnippet(string subPartName)
        {
            switch (subPartName)
            {
                case "documentsExported":
                    return emitDocumentsExported();

                default:
                    return base.EmitSubSnippet(subPartName);
            }
        }
        /// <summary>
        /// Builds one table row per export result, escaping all text before inserting it; a result
        /// with warnings gets a second row that lists them, separated by line breaks.
        /// </summary>
        private string emitDocumentsExported()
        {
            string str = "";
            foreach (ExportResult report in data.Exported)
            {
                // A row is marked non-last when a warning row follows it, and failed is added
                // whenever an exception is attached, whatever the outcome.
                string cssClass = "last";
                if (report.Outcome == ExportResult.ExportOutcomes.WithWarning && (report.Warnings?.Any() ?? false))
                    cssClass = "non-last";
                if (report.Exception != null)
                    cssClass += " failed";

                str += "<tr class='" + cssClass + "'>";
                str += "<td valign='top'>" + HTMLEncodingHelper.EscapeHtml(report.DocumentName) + "</td>";
                str += "<td valign='top'><b/>" + HTMLEncodingHelper.EscapeHtml(report.ExportedFilePath) + "</b></td>";
                str += "<td valign='top'>";
                if (report.IsSuccessful)
                {
                    str += HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Export.Report.Export.Succeeded"));
                }
                else
                {
                    if (report.Outcome == ExportResult.ExportOutcomes.WithWarning && (report.Warnings?.Any() ?? false))
                    {
                        str += HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Export.Report.Export.Warnings"));
                        str += "</td>";
                        str += "</tr>";

                        // The shared closing tags after the if chain close this extra row's cell
                        // and row.
                        str += "<tr class='last'>";
                        str += "<td></td>";
                        str += "<td class='col-inset' colspan='2'>";
                        str += string.Join("<br />", report.Warnings.Select(warning=>HTMLEncodingHelper.EscapeHtml(warning)).ToArray());
                    }
                    else if (report.Outcome == ExportResult.ExportOutcomes.Failed)
                    {
                        str += HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Export.Report.Export.Failed"));
                        if (report.Exception != null)
                        {
                            // Path, drive and access errors, and messages containing the given
                            // marker text, are shown inline; any other exception gets a details
                            // link instead.
                            if (report.Exception is DirectoryNotFoundException || report.Exception is PathTooLongException || report.Exception is DriveNotFoundException || report.Exception is UnauthorizedAccessException || report.Exception.Message.Contains("TransPDF"))
                            {
                                str += ": " + HTMLEncodingHelper.EscapeHtml(report.Exception.Message);
                            }
                            else
                            {
                                // The link id carries the result's position in data.Exported; for
                                // example, lnkImportFailedDetails_3 points to the fourth entry,
                                // and HandleLinkClick parses it back.
                                string lnkRef = string.Format(" (<a href='#' id='lnkImportFailedDetails_{0}'>{1}</a>)", System.Array.IndexOf(data.Exported, report), RentaZoResourceManager.Instance.GetTrickyString("Export.Report.Export.Failed.Details"));
                                str += lnkRef;
                            }
                        }
                    }
                }
                str += "</td>";
                str += "</tr>";
            }
            return str;
        }


        public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e)
        {
            if (linkId.StartsWith("lnkImportFailedDetails_"))
            {
                // 23 is the length of the lnkImportFailedDetails_ prefix, so the remainder is the
                // index written by emitDocumentsExported.
                int ixProblemDoc = int.Parse(linkId.Substring(23));
                Exception failure = data.Exported[ixProblemDoc].Exception;
                string friendlyMessage;
                string detailsForSupport;
                Exception reportedException;
                // Derives a user message and support details from the stored exception and shows
                // them in the exception handler form; returning true marks the click as handled.
                ExceptionHandlerHelper.GetMessageAndDetailedMessage(failure, null, out friendlyMessage, out detailsForSupport, out reportedException, false);
                RentaZo.Controls.Application.ExceptionHandler.ShowExceptionHandlerForm(friendlyMessage, detailsForSupport, false);
                return true;
            }
            return base.HandleLinkClick(linkId, e);
        }

        protected override string EmitHtml()
        {
            string str = "";
            str += GetSnippet("export_report");
            return str;
        }

    }
}
