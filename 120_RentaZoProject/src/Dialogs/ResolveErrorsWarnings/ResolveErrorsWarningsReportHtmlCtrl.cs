/*
 * Renders the HTML body of a QA report on the errors and warnings in a
 * ResolveErrorWarningDocument. EmitHtml returns the "qa_warnings_report" snippet. The sub-parts
 * "numberByType" and "listOfErrors" are built as table rows from the document's ShownSegmentInfos:
 * one row per problem code with its count, and one row per shown item with its details and current
 * target text. The target text comes from a translation memory entry or from a project document,
 * depending on IsTMResolve.
 */
using System.Text;
using Bridarix.Utils.GUI;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.QA;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.TabDocuments.SegmentInfoListing;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project.Dialogs.ResolveErrorsWarnings
{
    internal class ResolveErrorsWarningsReportHtmlCtrl : HtmlControl
    {
        private const string txNone = "";
        private ResolveErrorWarningDocument data;

        /// <summary>
        /// These localized labels are looked up once, when the control is created, and then reused
        /// for every row.
        /// </summary>
        readonly string txIgnored = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("QAReport.Ignored");
        readonly string txWarning = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("QAReport.Type.Warning");
        readonly string txError = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("QAReport.Type.Error");

        public ResolveErrorsWarningsReportHtmlCtrl(ResolveErrorWarningDocument data)
            : base("qaReport")
        {
            this.data = data;
        }

        protected override string EmitHtml()
        {
            string result = txNone;

            result += GetSnippet("qa_warnings_report");

            return result;
        }

        /// <summary>
        /// Builds the two sub-parts this control knows; any other name is passed to the base class.
        /// </summary>
        protected override string EmitSubSnippet(string subPartName)
        {
            if (subPartName == "numberByType")
                return emitNumbersByType();
            if (subPartName == "listOfErrors")
                return emitListOfErrors();
            return base.EmitSubSnippet(subPartName);
        }

        private string emitNumbersByType()
        {
            // Maps each problem code to a pair: the localized problem name, taken from the first
            // item with that code, and a running count stored as a boxed int.
            var numberByType = new System.Collections.Generic.Dictionary<int, object[]>();
            foreach (SegmentCheckDisplayInfo info in data.ShownSegmentInfos)
            {
                if (!numberByType.ContainsKey(info.SegmentCheckInfo.Code))
                    numberByType.Add(info.SegmentCheckInfo.Code, new object[] { LocalizationHelper.GetLocalizedProblemName(info.SegmentCheckInfo), 0 });
                // Unboxes the count, increments it and stores it back, so three items with code 12
                // leave that entry as [name, 3].
                numberByType[info.SegmentCheckInfo.Code][1] = (int)numberByType[info.SegmentCheckInfo.Code][1] + 1;
            }

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            bool isOddRow = false;
            int rowNr = 0;
            foreach (var item in numberByType)
            {
                rowNr++;
                // Rows alternate classes, starting with "row-even", and the final row also gets
                // "last", so two codes give "row-even" then "row-odd last". With no items, no rows
                // are written and an empty string is returned.
                var trClass = isOddRow ? "row-odd" : "row-even";
                if (rowNr == numberByType.Count)
                    trClass += " last";
                builder.AppendFormat("<tr class='{0}'>", trClass);
                builder.AppendFormat("<td class='non-last' valign='top'>{0}</td>",
                    Bridarix.Utils.WebTools.HTMLEncodingHelper.EscapeHtml(item.Value[0].ToString()));
                builder.AppendFormat("<td valign='top'>{0}</td>", item.Value[1].ToString());
                builder.Append("</tr>");
                builder.AppendLine();

                isOddRow = !isOddRow;
            }
            return builder.ToString();
        }

        private string emitListOfErrors()
        {
            StringBuilder builder = new StringBuilder();
            bool isOddRow = false; 
            int rowNr = 0;
            
            foreach (var item in data.ShownSegmentInfos)
            {
                rowNr++;
                string trClass = isOddRow ? "row-odd" : "row-even";
                // Rows are striped the same way as in the summary table. Each row has seven cells:
                // document name, type label, displayed row number, code, message, target text and
                // ignored flag.
                if (rowNr == data.ShownSegmentInfos.Count)
                    trClass += " last";
                builder.AppendFormat("<tr class='{0}'>", trClass);
                builder.AppendFormat("<td class='non-last' valign='top'>{0}</td>",
                    Bridarix.Utils.WebTools.HTMLEncodingHelper.EscapeHtml(item.DocumentName));
                builder.AppendFormat("<td class='non-last' valign='top'>{0}</td>",
                    Bridarix.Utils.WebTools.HTMLEncodingHelper.EscapeHtml(item.InfoType == SegmentCheckDisplayInfo.SegmentCheckType.Error? txError : txWarning));
                builder.AppendFormat("<td class='non-last' valign='top'>{0}</td>", item.DiplayedRowNumber);
                builder.AppendFormat("<td class='non-last' valign='top'>{0}</td>", item.Code);
                // The long localized text is preferred; the short text is used only when the long
                // text is null or empty.
                builder.AppendFormat("<td class='non-last' valign='top'>{0}</td>",
                    Bridarix.Utils.WebTools.HTMLEncodingHelper.EscapeHtml(string.IsNullOrEmpty(LocalizationHelper.GetLocalizedLongText(item.SegmentCheckInfo)) ? LocalizationHelper.GetLocalizedShortText(item.SegmentCheckInfo) : LocalizationHelper.GetLocalizedLongText(item.SegmentCheckInfo)));
                


                if( data.IsTMResolve)
                {
                    byte[] guidBytes = item.RowId.ToByteArray();
                    // Rebuilds an int from the first four bytes of the row Guid, with byte 3 as
                    // the highest, so bytes 01 02 00 00 give 0x0201 = 513. A top byte of 0x80 or
                    // more makes the result negative.
                    int rowId = (System.Convert.ToInt32(guidBytes[3]) << 24) + (System.Convert.ToInt32(guidBytes[2]) << 16) + (System.Convert.ToInt32(guidBytes[1]) << 8) + System.Convert.ToInt32(guidBytes[0]);
                    TranslationMemory.Common.EditedTMEntry tmEntry = data.GetTMEntry(rowId);
                    builder.AppendFormat("<td class='non-last' valign='top'>{0}</td>",
                        Bridarix.Utils.WebTools.HTMLEncodingHelper.EscapeHtmlAndPreserveSpaces(tmEntry.Entry.TargetSegment.TextWithTags()));
                }
                else
                {
                    int rowNum;
                    // Outside TM mode, the row is found by document id and segment id; the row
                    // number returned through out is not used here.
                    CoreStructures.TranslationRow transRow = data.GetDocById(item.DocumentId).GetRowBySegmentId(item.RowId, out rowNum);                        
                    builder.AppendFormat("<td class='non-last' valign='top'>{0}</td>",
                        Bridarix.Utils.WebTools.HTMLEncodingHelper.EscapeHtmlAndPreserveSpaces(transRow.Target.TextWithTags()));
                }
                // The last cell has no "non-last" class and shows the ignored label only for items
                // marked Ignore.
                builder.AppendFormat("<td valign='top'>{0}</td>",
                        Bridarix.Utils.WebTools.HTMLEncodingHelper.EscapeHtml(item.Ignore? txIgnored : ""));
                builder.Append("</tr>");
                builder.AppendLine();

                isOddRow = !isOddRow;
            }

            return builder.ToString();
        }
    }
}
