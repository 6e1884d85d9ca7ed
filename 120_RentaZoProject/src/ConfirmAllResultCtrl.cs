/*
 * Renders the confirm-and-update result as HTML for the ConfirmAllResultPage. EmitHtml fills
 * snippet variables from the overall totals and emits the "confirm_all_result" snippet. The base
 * control calls back into EmitSubSnippet for the "languages" and "documents" parts. emitLanguages
 * stores each language in currentLang before emitting its per-language snippet, and emitDocuments
 * reads that field to pick which language's documents to list.
 */
using System.Text;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Languages;

using Bridarix.Utils.WebTools;


namespace RentaZo.Project
{
    class ConfirmAllResultCtrl : HtmlControl
    {
        ConfirmAllResultInfo data;
        /// <summary>
        /// Key into data.PerLangResults that emitLanguages sets and emitDocuments reads; it is null
        /// until emitLanguages has run.
        /// </summary>
        string currentLang;

        /// <summary>
        /// Create the control.
        /// </summary>
        public ConfirmAllResultCtrl(ConfirmAllResultInfo data)
            : base("confirmAllResult")
        {
            this.data = data;
        }


        protected override string EmitSubSnippet(string subPartName)
        {
            if (subPartName == "languages")
                return emitLanguages();
            else if (subPartName == "documents")
                return emitDocuments();

            return base.EmitSubSnippet(subPartName);
        }


        protected override string EmitHtml()
        {
            string result = "";

            // A null count shows as the localized "not available" text. The cast to object gives
            // both branches of the conditional one common type.
            snippetVars["rowsConfirmed"] = data.RowsConfirmed != null ? (object)data.RowsConfirmed.Value : RentaZoResourceManager.Instance.GetString("ConfirmAndUpdateResult.NA");
            snippetVars["rowsUpdated"] = data.RowsUpdated != null ? (object)data.RowsUpdated.Value : RentaZoResourceManager.Instance.GetString("ConfirmAndUpdateResult.NA");
            snippetVars["updatedTM"] = data.UpdatedTM != null ? data.UpdatedTM : RentaZoResourceManager.Instance.GetString("ConfirmAndUpdateResult.NA");

            snippetVars["fullWordCount"] = data.FullWordCount;
            snippetVars["fullCharCount"] = data.FullCharCount;

            result += GetSnippet("confirm_all_result");

            return result;
        }


        private string emitLanguages()
        {
            string result = "";

            // Each language adds one copy of the per-language snippet to the output, in the
            // dictionary's enumeration order.
            foreach (ConfirmAllResultPerLangInfo perLangResult in data.PerLangResults.Values)
            {
                currentLang = perLangResult.Language;

                snippetVars["lang"] = Language.GetLongName(perLangResult.Language);
                result += GetSnippet("confirm_all_per_lang_result");
            }

            return result;
        }


        private string emitDocuments()
        {
            string result = "";

            bool odd = true;
            // PerLangResults[currentLang] throws if currentLang is not a key, including when it is
            // still null.
            foreach (ConfirmAllResultPerDocInfo doc in data.PerLangResults[currentLang].PerDocResults)
            {
                // Rows alternate starting with odd: the first row is row-odd, the second row-even,
                // the third row-odd.
                string trClass = odd ? "row-odd" : "row-even";
                // Finds the final row by comparing each item with the list's last element, then
                // adds the "last" class to it.
                if (doc == data.PerLangResults[currentLang].PerDocResults[data.PerLangResults[currentLang].PerDocResults.Count - 1])
                    trClass += " last";

                result += "<tr class='" + trClass + "'>";
                // The document name is HTML-escaped. The three numeric cells are not, since they
                // are plain integer text.
                result += "<td style='padding-right:16px;' class='non-last' valign='top'>" + HTMLEncodingHelper.EscapeHtml(doc.DocumentName) + "</td>";
                result += "<td style='padding-right:16px;' class='non-last' valign='top'>" + doc.FullRowCount.ToString() + "</td>";
                result += "<td style='padding-right:16px;' class='non-last' valign='top'>" + doc.FullWordCount.ToString() + "</td>";
                result += "<td valign='top'>" + doc.FullCharCount.ToString() + "</td>";
                result += "</tr>";

                odd = !odd;
            }

            return result;
        }
    }
}
