/*
 * Builds the HTML settings page for updating project documents from two-column RTF files and keeps
 * a per-file import setting in step with the user's choices. importInfo.FileGroups holds four
 * groups keyed by file path, which the page lists as documents to update, unmatched files with a
 * valid language, unmatched files without a language, and invalid files. The constructor gives
 * every file a default setting, EmitSubSnippet fills named parts of the page with one table body
 * per group, and the click handlers rewrite the settings of groups 0 and 1 and two collection-wide
 * flags.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Project
{
    class TwoColumnRtfImportUpdateSettingsCtrl : ImportUpdateSettingsControlBase
    {
        public TwoColumnRtfImportUpdateSettingsCtrl(BiLingualImportInfo importInfo)
            : base("twoColumnRtfImportUpdate")
        {
            this.importInfo = importInfo;
            settings = new BiLingualImportSettingsCollection();

            // Group 0 defaults to updating: each file gets the language code of the Language
            // object stored at Value[2].
            Dictionary<string, List<object>> fg = importInfo.FileGroups[0];
            foreach (KeyValuePair<string, List<object>> kvp in fg)
                settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[2] as RentaZo.Languages.Language).LangCode, false));

            // Group 1 defaults to the same setting the "newDocumentNoMatchingDocs" radio writes:
            // the target language plus a fresh Guid.
            fg = importInfo.FileGroups[1];
            foreach (KeyValuePair<string, List<object>> kvp in fg)
                settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings(importInfo.TargetLangIsoCode, false, Guid.NewGuid()));

            // Groups 2 and 3 get a null language, which is the same setting the skip radios write;
            // no handler changes these two groups afterwards.
            fg = importInfo.FileGroups[2];
            foreach (string filePath in fg.Keys)
                settings.AddOrUpdateSettings(filePath, new BiLingualImportSettings(null, false));

            fg = importInfo.FileGroups[3];
            foreach (KeyValuePair<string, List<object>> kvp in fg)
                settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings(null, false));
        }

        /// <summary>
        /// Maps each placeholder name to its generated HTML and passes unknown names to the base
        /// class. Indexes 0 to 3 passed to the show-comment helpers match the FileGroups index that
        /// each section's table lists.
        /// </summary>
        protected override string EmitSubSnippet(string subPartName)
        {
            if (subPartName == "documentsNoMatchingValidLang")
                return emitdocumentsNoMatchingValidLang();
            else if (subPartName == "documentsNoMatchingNoLang")
                return emitdocumentsNoMatchingNoLang();
            else if (subPartName == "documentsToUpdate")
                return emitDocumentsToUpdate();
            else if (subPartName == "invalidFiles")
                return emitInvalidFiles();
            else if (subPartName == "showDocumentsToUpdateOpenComment")
                return emitShowOpenComment(0);
            else if (subPartName == "showDocumentsToUpdateCloseComment")
                return emitShowCloseComment(0);
            // A plain if works the same as else if here, because every earlier branch returns.
            if (subPartName == "showNoMatchingDocumentsOpenComment")
                return emitShowOpenComment(1);
            else if (subPartName == "showNoMatchingDocumentsCloseComment")
                return emitShowCloseComment(1);
            else if (subPartName == "showNoMatchingDocumentsNoLangOpenComment")
                return emitShowOpenComment(2);
            else if (subPartName == "showNoMatchingDocumentsNoLangCloseComment")
                return emitShowCloseComment(2);
            else if (subPartName == "showInvalidDocumentsOpenComment")
                return emitShowOpenComment(3);
            else if (subPartName == "showInvalidDocumentsCloseComment")
                return emitShowCloseComment(3);
            return base.EmitSubSnippet(subPartName);
        }

        /// <summary>
        /// Builds one table row per group-0 file with four columns: Value[0], the type label, the
        /// language code and Value[3]. An empty group yields "".
        /// </summary>
        private string emitDocumentsToUpdate()
        {
            string contents = "";
            bool isRowOdd = true;
            int count = importInfo.FileGroups[0].Keys.Count;
            foreach (KeyValuePair<string, List<object>> kvp in importInfo.FileGroups[0])
            {
                // Value[1] must be a BilingDocType; any value other than Doc is labelled as a
                // view.
                BilingDocType bilingDocType = (BilingDocType)kvp.Value[1];
                string docTypeStr;
                if (bilingDocType == BilingDocType.Doc)
                    docTypeStr = Common.RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.Document");
                else
                    docTypeStr = Common.RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.View");
                // The counter is decremented before the test, so only the final row gets " last".
                // With three files the classes are row-odd, row-even, then "row-odd last".
                count--;
                string rowClass = isRowOdd ? "row-odd" : "row-even";
                if (count == 0)
                    rowClass += " last";
                contents += "<tr class='" + rowClass + "'>";
                // Every cell value goes through EscapeHtml before it is concatenated into the
                // markup.
                contents += "<td class='non-last'>" + EscapeHtml(kvp.Value[0].ToString()) + "</td><td class='non-last'>" + EscapeHtml(docTypeStr) + "</td><td class='non-last'>" + EscapeHtml((kvp.Value[2] as RentaZo.Languages.Language).LangCode) + "</td><td>" + EscapeHtml(kvp.Value[3].ToString()) + "</td></tr>";
                isRowOdd = !isRowOdd;
            }
            return contents;
        }

        /// <summary>
        /// Same row and class scheme as group 0, with two columns taken from Value[0] and Value[1].
        /// </summary>
        private string emitdocumentsNoMatchingValidLang()
        {
            string contents = "";
            bool isRowOdd = true;
            int count = importInfo.FileGroups[1].Keys.Count;
            foreach (KeyValuePair<string, List<object>> kvp in importInfo.FileGroups[1])
            {
                count--;
                string rowClass = isRowOdd ? "row-odd" : "row-even";
                if (count == 0)
                    rowClass += " last";
                contents += "<tr class='" + rowClass + "'>";
                contents += "<td class='non-last'>" + EscapeHtml(kvp.Value[0].ToString()) + "</td><td>" + EscapeHtml(kvp.Value[1].ToString()) + "</td></tr>";
                isRowOdd = !isRowOdd;
            }
            return contents;
        }

        private string emitdocumentsNoMatchingNoLang()
        {
            string contents = "";
            bool isRowOdd = true;
            int count = importInfo.FileGroups[2].Keys.Count;
            foreach (KeyValuePair<string, List<object>> kvp in importInfo.FileGroups[2])
            {
                count--;
                string rowClass = isRowOdd ? "row-odd" : "row-even";
                if (count == 0)
                    rowClass += " last";
                contents += "<tr class='" + rowClass + "'>";
                contents += "<td class='non-last'>" + EscapeHtml(kvp.Value[0].ToString()) + "</td><td>" + EscapeHtml(kvp.Value[1].ToString()) + "</td></tr>";
                isRowOdd = !isRowOdd;
            }
            return contents;
        }

        /// <summary>
        /// Same scheme again with a single column, so invalid-file entries need only Value[0].
        /// </summary>
        private string emitInvalidFiles()
        {
            string contents = "";
            bool isRowOdd = true;
            int count = importInfo.FileGroups[3].Keys.Count;
            foreach (KeyValuePair<string, List<object>> kvp in importInfo.FileGroups[3])
            {
                count--;
                string rowClass = isRowOdd ? "row-odd" : "row-even";
                if (count == 0)
                    rowClass += " last";
                contents += "<tr class='" + rowClass + "'>";
                contents += "<td>" + EscapeHtml(kvp.Value[0].ToString()) + "</td></tr>";
                isRowOdd = !isRowOdd;
            }
            return contents;
        }

        /// <summary>
        /// The page is the single "multiple_twocolumnrtf_import_update" snippet.
        /// </summary>
        protected override string EmitHtml()
        {
            string htmlString = "";
            htmlString += GetSnippet("multiple_twocolumnrtf_import_update");
            return htmlString;
        }

        /// <summary>
        /// The two radio pairs rewrite whole groups at once: the no-match pair rewrites group 1 and
        /// the update pair rewrites group 0. Any other id changes nothing, and the method returns
        /// true in every case.
        /// </summary>
        public override bool HandleRadioClick(string radioButtonId, bool radioButtonState, System.Windows.Forms.HtmlElementEventArgs e)
        {
            if (radioButtonId == "skipNoMatchingDocs" || radioButtonId == "newDocumentNoMatchingDocs")
            {
                foreach (string filePath in importInfo.FileGroups[1].Keys)
                {
                    // Each click on the new-document option issues new Guids, replacing those from
                    // the constructor or from an earlier click.
                    if (radioButtonId == "newDocumentNoMatchingDocs")
                        settings.AddOrUpdateSettings(filePath, new BiLingualImportSettings(importInfo.TargetLangIsoCode, false, Guid.NewGuid()));
                    else if (radioButtonId == "skipNoMatchingDocs")
                        settings.AddOrUpdateSettings(filePath, new BiLingualImportSettings(null, false));
                }
            }
            else if (radioButtonId == "update" || radioButtonId == "skipUpdate")
            {
                Dictionary<string, List<object>> fg = importInfo.FileGroups[0];
                foreach (KeyValuePair<string, List<object>> kvp in fg)
                {
                    if (radioButtonId == "update")
                        settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[2] as RentaZo.Languages.Language).LangCode, false));
                    else if (radioButtonId == "skipUpdate")
                        settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings(null, false));
                }
            }
            return true;
        }

        /// <summary>
        /// Despite the parameter names, these carry a check box id and its checked state. The state
        /// is copied to one of two collection-wide two-column RTF flags, and the method always
        /// returns true.
        /// </summary>
        public override bool HandleCheckBoxClick(string radioButtonId, bool radioButtonState, System.Windows.Forms.HtmlElementEventArgs e)
        {
            if (radioButtonId == "generalTagFormattingMqInternal")
                settings.TwoColumnRtf_TagsMustBeFormattedMqInternal = radioButtonState;
            else if (radioButtonId == "updateTargetEvenIfSourceDifferent")
                settings.TwoColumnRtf_UpdateEvenIfSourceDifferent = radioButtonState;
            return true;
        }
    }
}
