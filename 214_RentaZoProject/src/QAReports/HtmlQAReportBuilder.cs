/*
 * Builds the HTML fragments of a QA report from a list of segment check entries, plus a static
 * helper that turns any fragment into a full page. EmitQAReport fetches the "qa_warnings_report"
 * snippet from the HtmlSnippetBuilder base and wraps it in a div with id qaReport. The
 * EmitSubSnippet override answers the sub-part names "numberByType" and "listOfErrors" from the
 * shared data list and passes every other name to the base. Both tables use the same striping:
 * rows alternate row-even and row-odd starting with even, and the final row also gets the class
 * "last".
 */
using System;
using System.Collections.Generic;
using System.Text;
using Bridarix.Utils.WebTools;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Project.QAReports
{
    public class HtmlQAReportBuilder : HtmlSnippetBuilder
    {
        /// <summary>
        /// The list passed to the constructor is kept by reference, so changes the caller makes to
        /// it later show up in the next table that is emitted.
        /// </summary>
        private List<SegmentCheckHtmlInfo> data;
		/// <summary>
		/// Empty text used for the Ignore cell of entries that are not ignored, and written as the
		/// style line when no extra CSS is given.
		/// </summary>
		private const String txNone = "";
		/// <summary>
		/// Localized labels are read once, when each builder instance is constructed, not on every
		/// row.
		/// </summary>
		private readonly string txIgnored = RentaZoResourceManager.Instance.GetTrickyString("QAReport.Ignored");
        private readonly string txWarning = RentaZoResourceManager.Instance.GetTrickyString("QAReport.Type.Warning");
        private readonly string txError = RentaZoResourceManager.Instance.GetTrickyString("QAReport.Type.Error");

        public HtmlQAReportBuilder(List<SegmentCheckHtmlInfo> data)
        {
            this.data = data;
        }

        public string EmitQAReport()
        {
            string numbersByType = String.Empty;
            numbersByType += GetSnippet("qa_warnings_report");

            string retval = String.Empty;
            string csClassName = "ctrl-wrapper";

            retval += "<div id='qaReport' class='" + csClassName + "'>\r\n";
            retval += numbersByType;
            retval += "</div>\r\n";

            return retval;
        }

        /// <summary>
        /// Any name not matched here falls through to the base, so adding a new sub-part means
        /// adding a check above that call.
        /// </summary>
        protected override string EmitSubSnippet(string subPartName)
        {
            if (subPartName == "numberByType") return emitNumbersByType();
            if (subPartName == "listOfErrors") return emitListOfErrors();

            return base.EmitSubSnippet(subPartName);
        }

        /// <summary>
        /// Groups entries by the numeric SegmentCheckInfo.Code. Each dictionary value holds two
        /// slots: [0] is the localized problem name taken from the first entry seen with that code,
        /// and [1] is a boxed int count. For example, codes 3, 3, 7 give two rows: code 3's name
        /// with 2, and code 7's name with 1.
        /// </summary>
        private string emitNumbersByType()
        {
            Dictionary<int, Object[]> dict = new Dictionary<int, Object[]>();
            foreach (SegmentCheckHtmlInfo si in this.data)
            {
                if (!dict.ContainsKey(si.SegmentCheckInfo.Code))
                    dict.Add(si.SegmentCheckInfo.Code, new Object[] { QA.LocalizationHelper.GetLocalizedProblemName(si.SegmentCheckInfo), (int)0 });

                // The count is unboxed, incremented and boxed again, because the slot is typed
                // object.
                dict[si.SegmentCheckInfo.Code][1] = ((int)dict[si.SegmentCheckInfo.Code][1]) + 1;
            }

            StringBuilder sb = new StringBuilder();
            bool odd = false;

            int i = 0;
            foreach(KeyValuePair<int, Object[]> kvp in dict)
            {
                i = i + 1;

                string csRowClass = odd ? "row-odd" : "row-even";
                // Comparing the running counter to dict.Count marks only the final row as "last";
                // an empty list produces no rows and an empty string.
                if (i == dict.Count)
                    csRowClass += " last";
                sb.AppendFormat("<tr class='{0}'>", csRowClass);

                sb.AppendFormat("<td class='non-last' valign='top'>{0}</td>", HTMLEncodingHelper.EscapeHtml(kvp.Value[0].ToString()));
                sb.AppendFormat("<td valign='top'>{0}</td>", kvp.Value[1].ToString());

                sb.Append("</tr>");
                sb.AppendLine();

                odd = !odd;
            }

            return sb.ToString();
        }

        /// <summary>
        /// baseCss is written before css, so under the CSS cascade the extra rules win over base
        /// rules of equal specificity. A null css becomes an empty line, while content and baseCss
        /// are written as given.
        /// </summary>
        public static string EmbedReportInHtml(string content, string css, string baseCss)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>\r\n");
            sb.AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"> ");
            sb.AppendLine("<style type=\"text/css\">\r\n<!--");
            sb.AppendLine(baseCss);
            sb.AppendLine(css == null ? txNone : css);
            sb.AppendLine("\r\n-->\r\n</style>");
            sb.AppendLine("</head>\r\n<body>");
            sb.AppendLine(content);
            sb.AppendLine("</body>");
            sb.AppendLine("</html>");

            return sb.ToString();
        }

        /// <summary>
        /// Emits one table row per entry in list order, with seven cells: document name, error or
        /// warning label, 1-based row number, check code, message, segment text and the ignored
        /// marker.
        /// </summary>
        private string emitListOfErrors()
        {
            StringBuilder sb = new StringBuilder();
            bool odd = false;

            int i = 0;
            foreach(SegmentCheckHtmlInfo si in this.data)
            {
                i = i + 1;

                string csRowClass = odd ? "row-odd" : "row-even";
                if (i == data.Count)
                    csRowClass += " last";
                sb.AppendFormat("<tr class='{0}'>", csRowClass);

                sb.AppendFormat("<td class='non-last' valign='top'>{0}</td>", HTMLEncodingHelper.EscapeHtml(si.DocumentName));
                sb.AppendFormat("<td class='non-last' valign='top'>{0}</td>", HTMLEncodingHelper.EscapeHtml(si.IsError ? txError : txWarning));
                sb.AppendFormat("<td class='non-last' valign='top'>{0}</td>", si.DisplayedRowNumber);
                sb.AppendFormat("<td class='non-last' valign='top'>{0}</td>", si.Code);

                string txMsg = QA.LocalizationHelper.GetLocalizedLongText(si.SegmentCheckInfo);
                // Falls back to the short text when the long text is null or empty, so the message
                // cell is filled whenever either text exists.
                if (String.IsNullOrEmpty(txMsg)) txMsg = QA.LocalizationHelper.GetLocalizedShortText(si.SegmentCheckInfo);
                sb.AppendFormat("<td class='non-last' valign='top'>{0}</td>", HTMLEncodingHelper.EscapeHtml(txMsg));

                sb.AppendFormat("<td class='non-last' valign='top'>{0}</td>", HTMLEncodingHelper.EscapeHtml(si.SegmentText));
                sb.AppendFormat("<td valign='top'>{0}</td>", HTMLEncodingHelper.EscapeHtml(si.Ignore ? txIgnored : txNone));
                sb.Append("</tr>");
                sb.AppendLine();

                odd = !odd;
            }

            return sb.ToString();
        }

    }
}
