/*
 * Renders a bilingual import or update report as HTML table rows built from a report object that
 * holds four item lists: updated, imported as new, skipped and invalid. EmitHtml loads one
 * snippet, and its named parts are filled through EmitSubSnippet. That method sends each part name
 * either to a row builder for one list or to a pair of helpers that wrap the list's section in an
 * HTML comment when the list is null or empty. Every row builder stripes rows odd/even starting
 * with odd, marks the final row with an extra 'last' class and passes all report text through
 * EscapeHtml before concatenating it.
 */
using System;
using System.Collections.Generic;
using RentaZo.Controls;
using RentaZo.Common;
using System.IO;
using RentaZo.Project.LogicAndData.BilingualImportExport;
namespace RentaZo.Project.Dialogs.BiLingImportExport
{
    class BilingualImportUpdateReportCtrl: HtmlControl
    {
        /// <summary>
        /// Report whose four lists decide both which sections are visible and what their rows
        /// contain; it is set once in the constructor.
        /// </summary>
        BilingualImportUpdateReport data;
        
        public BilingualImportUpdateReportCtrl(BilingualImportUpdateReport data)
            : base("bilingReport")
        {
            this.data = data;
        }

        /// <summary>
        /// HtmlControl has no escaping of its own (written from the callers below; no part holds it).
        /// </summary>
        private string EscapeHtml(string text)
        {
            // All visible report text, including file names and localized strings, goes through
            // this encoder; the literal tags and '<br />' markers are appended outside it so they
            // stay markup.
            return Bridarix.Utils.WebTools.HTMLEncodingHelper.EscapeHtml(text);
        }

        /// <summary>
        /// Used by the template.
        /// </summary>
        protected override string EmitSubSnippet(string subPartName)
        {
            // Each list has an Open/Close pair of part names that must bracket its section in the
            // template; names not matched here fall through to the base control.
            if (subPartName == "showUpdatedFilesOpenComment")
                return this.emitShowOpenComment(this.data.Updated);
            else if (subPartName == "showUpdatedFilesCloseComment")
                return this.emitShowCloseComment(this.data.Updated);
            else if (subPartName == "showNoMatchingDocumentImportedAsNewOpenComment")
                return this.emitShowOpenComment(this.data.ImportedAsNew);
            else if (subPartName == "showNoMatchingDocumentImportedAsNewCloseComment")
                return this.emitShowCloseComment(this.data.ImportedAsNew);
            else if (subPartName == "showNoMatchingDocumentSkippedOpenComment")
                return this.emitShowOpenComment(this.data.SkippedFiles);
            else if (subPartName == "showNoMatchingDocumentSkippedCloseComment")
                return this.emitShowCloseComment(this.data.SkippedFiles);
            else if (subPartName == "showInvalidFilesOpenComment")
                return this.emitShowOpenComment(this.data.InvalidFiles);
            else if (subPartName == "showInvalidFilesCloseComment")
                return this.emitShowCloseComment(this.data.InvalidFiles);
            else if (subPartName == "documentsUpdated")
                return this.emitDocumentsUpdated();
            else if (subPartName == "noMatchingDocumentImportedAsNew")
                return this.emitNoMatchingDocumentImportedAsNew();
            else if (subPartName == "noMatchingDocumentSkipped")
                return this.emitNoMatchingDocumentSkipped();
            else if (subPartName == "documentsInvalid")
                return this.emitDocumentsInvalid();
            
            return base.EmitSubSnippet(subPartName);
        }

        /// <summary>
        /// Returns the start of an HTML comment when the list is null or has no items, so the
        /// template section that follows is hidden; otherwise the empty string leaves it visible.
        /// It only works when paired with emitShowCloseComment for the same list.
        /// </summary>
        protected string emitShowOpenComment(List<BilingualImportUpdateReportItem> list)
        {
            if (list == null || list.Count == 0)
                return "<!--";
            else
                return "";
        }

        /// <summary>
        /// Closes the comment opened by emitShowOpenComment; both use the same null-or-empty test,
        /// so for any list they emit either '&lt;!--' and '--&gt;' together or nothing at all.
        /// </summary>
        protected string emitShowCloseComment(List<BilingualImportUpdateReportItem> list)
        {
            if (list == null || list.Count == 0)
                return "-->";
            else
                return "";
        }

        /// <summary>
        /// Builds one four-column row per updated item, plus an inset row of warning counts for
        /// two-column RTF items that have warnings. The inset row reuses the main row's stripe
        /// class, so an item and its warnings read as one band, and isOdd flips once per item
        /// rather than once per row.
        /// </summary>
        private string emitDocumentsUpdated()
        {
            string result = "";
            bool isOdd = true;
            foreach(BilingualImportUpdateReportItem item in this.data.Updated)
            {
                string isOddString = isOdd ? "row-odd" : "row-even";
                // The final item's main row gets 'last' only when no warning row follows it;
                // otherwise the warning row below takes the marker instead.
                if (item == this.data.Updated[this.data.Updated.Count - 1] && !item.HasWarningsForUpdate)
                    isOddString += " last";
                result += "<tr class='" + isOddString + "'>";
                result += "<td class='non-last' valign='top'><b>" + this.EscapeHtml(Path.GetFileName(item.FileName)) + "</b></td>";
                result += "<td class='non-last' valign='top'><b>" + this.EscapeHtml(item.DocumentName + " (" + item.TargetLanguage + ")") + "</b></td>";
                if (item.HasWarningsForUpdate)
                {
                    result += "<td class='non-last' valign='top'>" + this.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Report.UpdatedWithWarnings")) + "</td>";
                }
                else
                {
                    result += "<td class='non-last' valign='top'>" + this.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Report.Updatedsuccessfully")) + "</td>";
                }
                // Counts appear in the fixed order target-only/comment-only/target-and-comment;
                // for example 3, 0 and 1 render as '3/0/1'.
                result += "<td valign='top'>" + this.EscapeHtml(String.Format("{0}/{1}/{2}", item.UpdatedTargetOnly, item.UpdatedCommentOnly, item.UpdatedTargetAndComment)) + "</td>";
                result += "</tr>";
                

                // Items with HasWarningsForUpdate that are not two-column RTF items get the
                // warning status text but no detail row.
                if (item.HasWarningsForUpdate && item is TwoColumnRtfUpdateReportItem)
                {                    
                    // isOddString still holds the main row's class here; for the final item it has
                    // no 'last' yet, because the item has warnings, so the marker is added now.
                    if (item == this.data.Updated[this.data.Updated.Count-1])
	                {
                        isOddString += " last";
	                }
                    TwoColumnRtfUpdateReportItem item2 = (TwoColumnRtfUpdateReportItem)item;
                    result += "<tr class='" + isOddString + "'>";
                    result += "<td class='non-last'></td>";
                    result += "<td class='col-inset' colspan='3'>";
                    // Each warning kind is listed only when its count is positive, and the
                    // localized text gets the count as its single format argument; if every count
                    // is zero the inset cell stays empty.
                    if (item2.WarningMismatchingGuids > 0)
                    {
                        result += this.EscapeHtml(String.Format(RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Report.WarningMismatchingGuids"), item2.WarningMismatchingGuids)) + "<br />";
                    }
                    if (item2.WarningMismatchingSource > 0)
                    {
                        result += this.EscapeHtml(String.Format(RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Report.WarningMismatchingSource"), item2.WarningMismatchingSource)) + "<br />";
                    }
                    if (item2.WarningMismatchingTarget > 0)
                    {
                        result += this.EscapeHtml(String.Format(RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Report.WarningMismatchingTarget"), item2.WarningMismatchingTarget)) + "<br />";
                    }
                    if (item2.WarningTagProblems > 0)
                    {
                        result += this.EscapeHtml(String.Format(RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Report.WarningTagProblems"), item2.WarningTagProblems)) + "<br />";
                    }
                    if (item2.WarningSegmentLocked > 0)
                    {
                        result += this.EscapeHtml(String.Format(RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Report.WarningSegmentLocked"), item2.WarningSegmentLocked)) + "<br />";
                    }
                    result += "</td></tr>";                    
                }
                isOdd = !isOdd;
            }
            return result;
        }

        /// <summary>
        /// Three columns per item: the file name without its directory, the document GUID, and the
        /// document name with the target language in parentheses.
        /// </summary>
        private string emitNoMatchingDocumentImportedAsNew()
        {
            string result = "";
            bool isOdd = true;
            foreach (BilingualImportUpdateReportItem item in this.data.ImportedAsNew)
            {
                string isOddString = isOdd ? "row-odd" : "row-even";
                // Marks the row whose item matches the list's final element.
                if (item == this.data.ImportedAsNew[this.data.ImportedAsNew.Count - 1])
                    isOddString += " last";
                result += "<tr class='" + isOddString + "'>";
                result += "<td class='non-last'>" + this.EscapeHtml(Path.GetFileName(item.FileName)) + "</td>";
                result += "<td class='non-last'>" + this.EscapeHtml(item.DocumentGuid.ToString()) + "</td>";
                result += "<td>" + this.EscapeHtml(item.DocumentName + " (" + item.TargetLanguage + ")") + "</td>";
                result += "</tr>";
                isOdd = !isOdd;
            }
            return result;
        }

        /// <summary>
        /// Two columns per skipped item: the bare file name and the document GUID.
        /// </summary>
        private string emitNoMatchingDocumentSkipped()
        {
            string result = "";
            bool isOdd = true;
            foreach (BilingualImportUpdateReportItem item in this.data.SkippedFiles)
            {
                string isOddString = isOdd ? "row-odd" : "row-even";
                if (item == this.data.SkippedFiles[this.data.SkippedFiles.Count - 1])
                    isOddString += " last";
                result += "<tr class='" + isOddString + "'>";
                result += "<td class='non-last'>" + this.EscapeHtml(Path.GetFileName(item.FileName)) + "</td>";
                result += "<td>" + this.EscapeHtml(item.DocumentGuid.ToString()) + "</td>";
                result += "</tr>";
                isOdd = !isOdd;
            }
            return result;
        }

        /// <summary>
        /// One column per invalid file, holding only the file name with its directory stripped by
        /// Path.GetFileName.
        /// </summary>
        private string emitDocumentsInvalid()
        {
            string result = "";
            bool isOdd = true;
            foreach (BilingualImportUpdateReportItem item in this.data.InvalidFiles)
            {
                string isOddString = isOdd ? "row-odd" : "row-even";
                if (item == this.data.InvalidFiles[this.data.InvalidFiles.Count - 1])
                    isOddString += " last";
                result += "<tr class='" + isOddString + "'><td>";

                result += this.EscapeHtml(Path.GetFileName(item.FileName));
                result += "</td></tr>";
                isOdd = !isOdd;
            }
            return result;
        }

        /// <summary>
        /// Used by the template.
        /// </summary>
        protected override string EmitHtml()
        {
            // The whole report comes from this one snippet; the list sections inside it are
            // produced by EmitSubSnippet rather than here.
            string result = "";
            result += this.GetSnippet("bilingual_import_update_report");
            return result;
        }
    }
}
