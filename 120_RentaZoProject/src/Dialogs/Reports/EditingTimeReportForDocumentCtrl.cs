/*
 * Renders the editing time report for one document. EmitHtml clears the shared snippetVars, fills
 * the settings and note values, and renders the edittime template. When the template asks for the
 * edittimeDocuments sub-part, the per-category figures of the file result are written into
 * snippetVars and the by-document template is rendered. Two complementary attribute hooks hide
 * either the with-spaces or the without-spaces elements, according to IncludeSpacesInCharCount.
 */
using System.Linq;
using System.Text;

using Bridarix.Utils.WebTools;

using RentaZo.CoreStructures;
using RentaZo.Project.POVReports;
using RentaZo.Controls;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.Reports
{
    internal class EditingTimeReportForDocumentCtrl : HtmlControl
    {
        /// <summary>
        /// Per-document editing time data; if it is null, the documents sub-part renders as an
        /// empty string.
        /// </summary>
        private EditingTimeFileResult editTimeRep;
        private readonly ReportSettings settings;
        private readonly ReportInfo reportInfo;

        public EditingTimeReportForDocumentCtrl(ReportInfo reportInfo, EditingTimeFileResult editTimeRep, ReportSettings settings, string projectSourceLang)
            : base(string.Empty)
        {            
            this.editTimeRep = editTimeRep;
            this.settings = settings;
            this.reportInfo = reportInfo;
        }

        protected override string EmitHtml()
        {
            // Cleared first so that values from an earlier render, including the per-category
            // entries set by emitEditingTimeDocuments, do not carry over into this one.
            snippetVars.Clear();

            StringBuilder html = new StringBuilder();

            // The word count mode is turned into display text by WordCountModes rather than by a
            // local test.
            snippetVars["edittime-reportSettings-wordCount"] = WordCountModes.GetWordCountModeString(this.settings.WordCountMode);
            // Tag weights always show two decimals, so 0.5 prints as 0.50.
            snippetVars["edittime-reportSettings-tagWord"] = this.settings.TagWeightWord.ToString("0.00");
            snippetVars["edittime-reportSettings-tagChar"] = this.settings.TagWeightChar.ToString("0.00");

            snippetVars["edittime-reportInfo-comment"] = this.reportInfo.Note ?? string.Empty;

            html.Append(base.GetSnippet("pov_reports_edittime"));

            return html.ToString();
        }

        /// <summary>
        /// Its snippetVars must be set before the by-document template is rendered, because that
        /// template reads them; swapping the two steps would render stale or missing values.
        /// </summary>
        private string emitEditingTimeDocuments()
        {
            var html = new StringBuilder();

            if (editTimeRep == null)
            {
                return string.Empty;
            }

            // The file path is escaped because it lands in markup, and a null path is treated as
            // empty.
            snippetVars["edittime-documentName"] = HTMLEncodingHelper.EscapeHtml(editTimeRep.DocumentInfo.DocumentFilePath ?? string.Empty);
            // Each of the ten categories (all, x-translated, 101, 100, four fuzzy bands,
            // fragments, no match) gets the same three values: formatted time, words per hour and
            // characters per hour. The rates use 0.##, which keeps at most two decimals and drops
            // trailing zeros, so 123.456 prints as 123.46 and 120.0 as 120.
            snippetVars["edittime-allTime"] = EditingTimeReport.GetFormattedEditingTime(editTimeRep.All.EditingTimeSum);
            snippetVars["edittime-allWordsPerHour"] = editTimeRep.All.WordPerHour.ToString("0.##");
            snippetVars["edittime-allCharsPerHour"] = editTimeRep.All.CharPerHour.ToString("0.##");
            snippetVars["edittime-xtransTime"] = EditingTimeReport.GetFormattedEditingTime(editTimeRep.XTranslated.EditingTimeSum);
            snippetVars["edittime-xtransWordsPerHour"] = editTimeRep.XTranslated.WordPerHour.ToString("0.##");
            snippetVars["edittime-xtransCharsPerHour"] = editTimeRep.XTranslated.CharPerHour.ToString("0.##");
            snippetVars["edittime-tm101Time"] = EditingTimeReport.GetFormattedEditingTime(editTimeRep.Hits101.EditingTimeSum);
            snippetVars["edittime-tm101WordsPerHour"] = editTimeRep.Hits101.WordPerHour.ToString("0.##");
            snippetVars["edittime-tm101CharsPerHour"] = editTimeRep.Hits101.CharPerHour.ToString("0.##");
            snippetVars["edittime-tm100Time"] = EditingTimeReport.GetFormattedEditingTime(editTimeRep.Hits100.EditingTimeSum);
            snippetVars["edittime-tm100WordsPerHour"] = editTimeRep.Hits100.WordPerHour.ToString("0.##");
            snippetVars["edittime-tm100CharsPerHour"] = editTimeRep.Hits100.CharPerHour.ToString("0.##");
            snippetVars["edittime-tm95_99Time"] = EditingTimeReport.GetFormattedEditingTime(editTimeRep.Hits95_99.EditingTimeSum);
            snippetVars["edittime-tm95_99WordsPerHour"] = editTimeRep.Hits95_99.WordPerHour.ToString("0.##");
            snippetVars["edittime-tm95_99CharsPerHour"] = editTimeRep.Hits95_99.CharPerHour.ToString("0.##");
            snippetVars["edittime-tm85_94Time"] = EditingTimeReport.GetFormattedEditingTime(editTimeRep.Hits85_94.EditingTimeSum);
            snippetVars["edittime-tm85_94WordsPerHour"] = editTimeRep.Hits85_94.WordPerHour.ToString("0.##");
            snippetVars["edittime-tm85_94CharsPerHour"] = editTimeRep.Hits85_94.CharPerHour.ToString("0.##");
            snippetVars["edittime-tm75_84Time"] = EditingTimeReport.GetFormattedEditingTime(editTimeRep.Hits75_84.EditingTimeSum);
            snippetVars["edittime-tm75_84WordsPerHour"] = editTimeRep.Hits75_84.WordPerHour.ToString("0.##");
            snippetVars["edittime-tm75_84CharsPerHour"] = editTimeRep.Hits75_84.CharPerHour.ToString("0.##");
            snippetVars["edittime-tm50_74Time"] = EditingTimeReport.GetFormattedEditingTime(editTimeRep.Hits50_74.EditingTimeSum);
            snippetVars["edittime-tm50_74WordsPerHour"] = editTimeRep.Hits50_74.WordPerHour.ToString("0.##");
            snippetVars["edittime-tm50_74CharsPerHour"] = editTimeRep.Hits50_74.CharPerHour.ToString("0.##");
            snippetVars["edittime-fragmentsTime"] = EditingTimeReport.GetFormattedEditingTime(editTimeRep.Fragment.EditingTimeSum);
            snippetVars["edittime-fragmentsWordsPerHour"] = editTimeRep.Fragment.WordPerHour.ToString("0.##");
            snippetVars["edittime-fragmentsCharsPerHour"] = editTimeRep.Fragment.CharPerHour.ToString("0.##");
            snippetVars["edittime-noMatchTime"] = EditingTimeReport.GetFormattedEditingTime(editTimeRep.NoMatch.EditingTimeSum);
            snippetVars["edittime-noMatchWordsPerHour"] = editTimeRep.NoMatch.WordPerHour.ToString("0.##");
            snippetVars["edittime-noMatchCharsPerHour"] = editTimeRep.NoMatch.CharPerHour.ToString("0.##");

            html.Append(base.GetSnippet("pov_reports_edittime_bydocument"));

            return html.ToString();
        }

        /// <summary>
        /// When IncludeSpacesInCharCount is false, this returns a style that hides elements bound
        /// to this attribute. The sibling method returns the opposite, so exactly one of the two
        /// groups shows.
        /// </summary>
        private string emitEditingTimeSpacesIncludedIsHidden()
        {
            if (settings.IncludeSpacesInCharCount == false)
                return "display:none";
            else
                return "";
        }

        private string emitEditingTimeSpacesNotIncludedIsHidden()
        {
            if (settings.IncludeSpacesInCharCount == false)
                return "";
            else
                return "display:none";
        }

        /// <summary>
        /// Only edittimeDocuments is handled here; other sub-part names go to the base class.
        /// </summary>
        protected override string EmitSubSnippet(string subPartName)
        {
            if (subPartName == "edittimeDocuments")
                return emitEditingTimeDocuments();
            else
                return base.EmitSubSnippet(subPartName);
        }

        /// <summary>
        /// Maps the two spaces-related attribute names to their complementary hide styles, and
        /// passes every other name to the base class.
        /// </summary>
        protected override string EmitAttSnippet(string subPartName)
        {
            if (subPartName == "editTimeSpaceIncludedIsHidden")
                return emitEditingTimeSpacesIncludedIsHidden();
            else if (subPartName == "editTimeSpaceNotIncludedIsHidden")
                return emitEditingTimeSpacesNotIncludedIsHidden();
            else
                return base.EmitAttSnippet(subPartName);
        }
    }
}
