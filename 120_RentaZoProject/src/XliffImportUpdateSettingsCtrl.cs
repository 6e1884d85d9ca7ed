/*
 * Builds the settings page for importing or updating several XLIFF files. It works from seven file
 * groups in the import info, indexed 0 to 6, where each entry maps a file key to an array of
 * per-file values. The constructor seeds a setting for every file in every group. EmitHtml loads
 * one snippet whose parts EmitSubSnippet fills with rows and show/hide markers per group.
 * HandleRadioClick rewrites the settings of a whole group when the user chooses to import or skip
 * it. A setting with a null language code is the skip choice; any other setting carries a language
 * code, plus a GUID for groups 5 and 6.
 */
using System;
using RentaZo.Controls;
using RentaZo.Common;
using System.Windows.Forms;
using RentaZo.Project.Dialogs.BiLingImportExport;
using RentaZo.Common.ResFx;

namespace RentaZo.Project
{
    class XliffImportUpdateSettingsCtrl : ImportUpdateSettingsControlBase
    {
        /// <summary>
        /// Groups 0 and 1 are seeded as skipped and have no radio handler to change that. Groups 2
        /// to 6 start with the same import or update setting that their 'import' or 'update' radio
        /// choice writes later.
        /// </summary>
        public XliffImportUpdateSettingsCtrl(BiLingualImportInfo importInfo)
            : base("xliffImportUpdate")
        {
            this.importInfo = importInfo;
            // Starts empty; below, every file in the seven groups receives an entry keyed by its
            // dictionary key.
            this.settings = new BiLingualImportSettingsCollection();
            //When we load the dialog these are the default settings we set.
            var list = importInfo.FileGroups[0];   //bad Files
            foreach (string file in list.Keys)
            {
                settings.AddOrUpdateSettings(file, new BiLingualImportSettings(null, false));
            }

            list = importInfo.FileGroups[1];   //bad Language Files
            foreach (var kvp in list)
            {
                settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings(null, false));
            }

            list = importInfo.FileGroups[2];   //new Files
            foreach (var kvp in list)
            {
                // Group 2 takes the language code from the Language at index 2; that slot must
                // hold a Language, or the 'as' cast yields null and the member access throws.
                settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[2] as RentaZo.Languages.Language).LangCode, false));
            }
            list = importInfo.FileGroups[3];   //bad language files to update
            foreach (var kvp in list)
            {
                // Group 3 stores a LanguagePair at index 4, and the setting keeps only its target
                // language code.
                settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[4] as RentaZo.Common.LanguagePair).Target.LangCode, false));
            }

            list = importInfo.FileGroups[4];   //files to update
            foreach (var kvp in list)
            {
                // Unlike group 3, group 4 holds a plain Language at index 4.
                settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[4] as RentaZo.Languages.Language).LangCode, false));
            }

            list = importInfo.FileGroups[5];   //new files without guid
            foreach (var kvp in list)
            {
                // Group 5 also passes the GUID stored at index 3, unboxed with a direct cast, so
                // that slot must hold a Guid.
                settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[2] as RentaZo.Languages.Language).LangCode, false, (Guid)kvp.Value[3]));
            }

            list = importInfo.FileGroups[6];   //files without guid to update
            foreach (var kvp in list)
            {
                // Group 6 uses the Language at index 4 and the GUID at index 5; the GUID is stored
                // in the setting, but no row column shows it.
                settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[4] as RentaZo.Languages.Language).LangCode, false, (Guid)kvp.Value[5]));
            }
        }

        protected override string EmitSubSnippet(string subPartName)
        {
            // Row parts map to groups as follows: badFiles 0, badLangFiles 1, newFiles 2,
            // badLangFilesToUpdate 3, filesToUpdate 4, newFilesWithoutGuid 5 and
            // filesWithoutGuidToUpdate 6. Each Open/Close pair passes the same group index to the
            // base class's comment helpers.
            if (subPartName == "badFiles")
                return this.emitBadFiles();
            else if (subPartName == "badLangFiles")
                return this.emitBadLangFiles();
            else if (subPartName == "newFilesWithoutGuid")
                return this.emitNewFilesWithoutGuid();
            else if (subPartName == "newFiles")
                return this.emitNewFiles();
            else if (subPartName == "badLangFilesToUpdate")
                return this.emitBadLangFilesToUpdate();
            else if (subPartName == "filesToUpdate")
                return this.emitFilesToUpdate();
            else if (subPartName == "filesWithoutGuidToUpdate")
                return emitFilesWithoutGuidToUpdate();
            else if (subPartName == "showBadFilesOpenComment")
                return this.emitShowOpenComment(0);
            else if (subPartName == "showBadFilesCloseComment")
                return this.emitShowCloseComment(0);
            else if (subPartName == "showBadLangFilesOpenComment")
                return this.emitShowOpenComment(1);
            else if (subPartName == "showBadLangFilesCloseComment")
                return this.emitShowCloseComment(1);
            else if (subPartName == "showNewFilesOpenComment")
                return this.emitShowOpenComment(2);
            else if (subPartName == "showNewFilesCloseComment")
                return this.emitShowCloseComment(2);
            else if (subPartName == "showBadLangFilesToUpdateOpenComment")
                return this.emitShowOpenComment(3);
            else if (subPartName == "showBadLangFilesToUpdateCloseComment")
                return this.emitShowCloseComment(3);
            else if (subPartName == "showFilesToUpdateOpenComment")
                return this.emitShowOpenComment(4);
            else if (subPartName == "showFilesToUpdateCloseComment")
                return this.emitShowCloseComment(4);
            else if (subPartName == "showNewFilesWithoutGuidOpenComment")
                return this.emitShowOpenComment(5);
            else if (subPartName == "showNewFilesWithoutGuidCloseComment")
                return this.emitShowCloseComment(5);
            else if (subPartName == "showFilesWithoutGuidToUpdateOpenComment")
                return this.emitShowOpenComment(6);
            else if (subPartName == "showFilesWithoutGuidToUpdateCloseComment")
                return this.emitShowCloseComment(6);
            return base.EmitSubSnippet(subPartName);
        }

        /// <summary>
        /// Dictionary entries cannot be indexed, so the last row is found by counting down. With
        /// three files, left becomes 2, 1 and 0, giving the classes 'row-odd', 'row-even' and
        /// 'row-odd last'. Every row builder below uses the same scheme.
        /// </summary>
        private string emitBadFiles()
        {
            string result = "";
            bool isOdd = true;
            // Starts at the group's entry count, so it reaches zero only on the final entry.
            int left = importInfo.FileGroups[0].Keys.Count;
            foreach (var kvp in importInfo.FileGroups[0])
            {
                left--;
                string isOddString = isOdd ? "row-odd" : "row-even";
                if (left == 0)
                    isOddString += " last";
                result += "<tr class='" + isOddString + "'>";
                // One column: the first per-file value, converted with ToString.
                result += "<td>" + this.EscapeHtml(kvp.Value[0].ToString());
                result += "</td></tr>";    
                isOdd = !isOdd;
            }
            return result;
        }

        private string emitBadLangFiles()
        {
            string result = "";
            bool isOdd = true;
            int left = importInfo.FileGroups[1].Keys.Count;
            foreach (var kvp in importInfo.FileGroups[1])
            {
                left--;
                string isOddString = isOdd ? "row-odd" : "row-even";
                if (left == 0)
                    isOddString += " last";
                result += "<tr class='" + isOddString + "'>";
                // Index 2 of a group 1 entry is a LanguagePair, shown as 'source - target'
                // language codes.
                result += "<td class='non-last'>" + this.EscapeHtml(kvp.Value[0].ToString()) + "</td><td class='non-last'>" + this.EscapeHtml(kvp.Value[1].ToString()) + "</td><td>" + this.EscapeHtml((kvp.Value[2] as RentaZo.Common.LanguagePair).Source.LangCode) + " - " + this.EscapeHtml((kvp.Value[2] as RentaZo.Common.LanguagePair).Target.LangCode);
                result += "</td></tr>";
                isOdd = !isOdd;
            }
            return result;
        }

        private string emitNewFiles()
        {
            string result = "";
            bool isOdd = true;
            int left = importInfo.FileGroups[2].Keys.Count;
            foreach (var kvp in importInfo.FileGroups[2])
            {
                left--;
                string isOddString = isOdd ? "row-odd" : "row-even";
                if (left == 0)
                    isOddString += " last";
                result += "<tr class='" + isOddString + "'>";
                // Group 2 shows index 0, index 1 and the Language at index 2; that last value is
                // the same code the constructor seeds.
                result += "<td class='non-last'>" + this.EscapeHtml(kvp.Value[0].ToString()) + "</td><td class='non-last'>" + this.EscapeHtml(kvp.Value[1].ToString()) + "</td><td>" + this.EscapeHtml((kvp.Value[2] as RentaZo.Languages.Language).LangCode);
                result += "</td></tr>";
                isOdd = !isOdd;
            }
            return result;
        }


        /// <summary>
        /// Same three-column layout as emitNewFiles, read from group 5; the GUID at index 3 is not
        /// shown.
        /// </summary>
        public string emitNewFilesWithoutGuid()
        {
            string result = "";
            bool isOdd = true;
            int left = importInfo.FileGroups[5].Keys.Count;
            foreach (var kvp in importInfo.FileGroups[5])
            {
                left--;
                string isOddString = isOdd ? "row-odd" : "row-even";
                if (left == 0)
                    isOddString += " last";
                result += "<tr class='" + isOddString + "'>";
                result += "<td class='non-last'>" + this.EscapeHtml(kvp.Value[0].ToString()) + "</td><td class='non-last'>" + this.EscapeHtml(kvp.Value[1].ToString()) + "</td><td>" + this.EscapeHtml((kvp.Value[2] as RentaZo.Languages.Language).LangCode);
                result += "</td></tr>";
                isOdd = !isOdd;
            }
            return result;
        }

        /// <summary>
        /// Six columns for group 3: index 0, index 1, a localized document-type label from index 2,
        /// index 3, and the LanguagePairs at indexes 4 and 5 shown as 'source - target'.
        /// </summary>
        private string emitBadLangFilesToUpdate()
        {
            string result = "";
            bool isOdd = true;
            int left = importInfo.FileGroups[3].Keys.Count;
            foreach (var kvp in importInfo.FileGroups[3])
            {
                left--;
                string isOddString = isOdd ? "row-odd" : "row-even";
                if (left == 0)
                    isOddString += " last";
                result += "<tr class='" + isOddString + "'>";
                // Index 2 must hold a boxed BilingDocType; the direct cast throws on anything
                // else.
                BilingDocType docType = (BilingDocType)kvp.Value[2];
                string output;
                // Only BilingDocType.Document gets the document label; every other value is
                // labelled as a view.
                if (docType == BilingDocType.Document)
                {
                    output = RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.Document");
                }
                else
                {
                    output = RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.View");
                }
                // Index 3 is written with ToString whatever its type.
                result += "<td class='non-last'>" + this.EscapeHtml(kvp.Value[0].ToString()) + "</td>" +
                "<td class='non-last'>" + this.EscapeHtml(kvp.Value[1].ToString()) + "</td>" +
                "<td class='non-last'>" + this.EscapeHtml(output) + "</td>" +
                "<td class='non-last'>" + this.EscapeHtml(kvp.Value[3].ToString()) + "</td>" +
                "<td class='non-last'>" + this.EscapeHtml((kvp.Value[4] as RentaZo.Common.LanguagePair).Source.LangCode) + " - " + this.EscapeHtml((kvp.Value[4] as RentaZo.Common.LanguagePair).Target.LangCode) + "</td>" +
                "<td>" + this.EscapeHtml((kvp.Value[5] as RentaZo.Common.LanguagePair).Source.LangCode) + " - " + this.EscapeHtml((kvp.Value[5] as RentaZo.Common.LanguagePair).Target.LangCode);
                result += "</td></tr>";
                isOdd = !isOdd;
            }
            return result;
        }

        /// <summary>
        /// Five columns for group 6: the same first four as the update rows, plus the Language at
        /// index 4.
        /// </summary>
        private string emitFilesWithoutGuidToUpdate()
        {
            string result = "";
            bool isOdd = true;
            int left = importInfo.FileGroups[6].Keys.Count;
            foreach (var kvp in importInfo.FileGroups[6])
            {
                left--;
                string isOddString = isOdd ? "row-odd" : "row-even";
                if (left == 0)
                    isOddString += " last";
                result += "<tr class='" + isOddString + "'>";
                BilingDocType docType = (BilingDocType)kvp.Value[2];
                string output;
                if (docType == BilingDocType.Document)
                {
                    output = RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.Document");
                }
                else
                {
                    output = RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.View");
                }
                result += "<td class='non-last'>" + this.EscapeHtml(kvp.Value[0].ToString()) + "</td>" +
                "<td class='non-last'>" + this.EscapeHtml(kvp.Value[1].ToString()) + "</td>" +
                "<td class='non-last'>" + this.EscapeHtml(output) + "</td>" +
                "<td class='non-last'>" + this.EscapeHtml(kvp.Value[3].ToString()) + "</td>" +
                "<td>" + this.EscapeHtml((kvp.Value[4] as RentaZo.Languages.Language).LangCode);
                result += "</td></tr>";
                isOdd = !isOdd;
            }
            return result;
        }

        /// <summary>
        /// Same five-column layout for group 4, whose index 4 is a Language rather than a
        /// LanguagePair as in group 3.
        /// </summary>
        private string emitFilesToUpdate()
        {
            string result = "";
            bool isOdd = true;
            int left = importInfo.FileGroups[4].Keys.Count;
            foreach (var kvp in importInfo.FileGroups[4])
            {
                left--;
                string isOddString = isOdd ? "row-odd" : "row-even";
                if (left == 0)
                    isOddString += " last";
                result += "<tr class='" + isOddString + "'>";
                BilingDocType docType = (BilingDocType)kvp.Value[2];
                string output;
                if (docType == BilingDocType.Document)
                {
                    output = RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.Document");
                }
                else
                {
                    output = RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.View");
                }
                result += "<td class='non-last'>" + this.EscapeHtml(kvp.Value[0].ToString()) + "</td>" +
                "<td class='non-last'>" + this.EscapeHtml(kvp.Value[1].ToString()) + "</td>" +
                "<td class='non-last'>" + this.EscapeHtml(output) + "</td>" +
                "<td class='non-last'>" + this.EscapeHtml(kvp.Value[3].ToString()) + "</td>" +
                "<td>" + this.EscapeHtml((kvp.Value[4] as RentaZo.Languages.Language).LangCode);
                result += "</td></tr>";
                isOdd = !isOdd;
            }
            return result;
        }

        /// <summary>
        /// All page content comes from this one snippet; the group tables inside it are produced
        /// through EmitSubSnippet, not here.
        /// </summary>
        protected override string EmitHtml()
        {
            string result = "";
            result += this.GetSnippet("multiple_xliff_import_update");
            return result;
        }

        /// <summary>
        /// Each radio pair switches every file in one group between its import or update setting
        /// and the skip setting; groups 0 and 1 have no pair. The result is true for every id,
        /// including ids that change nothing.
        /// </summary>
        public override bool HandleRadioClick(string radioButtonId, bool radioButtonState, HtmlElementEventArgs e)
        {
            if (radioButtonId == "importWithoutGuid" || radioButtonId == "skipImportWithoutGuid")
            {
                foreach (var kvp in importInfo.FileGroups[5])
                {
                    if (radioButtonId == "importWithoutGuid")
                    {
                        // Writes the same setting the constructor seeded for group 5, so choosing
                        // this radio restores the default.
                        this.settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[2] as RentaZo.Languages.Language).LangCode, false, (Guid)kvp.Value[3]));
                    }
                    else if (radioButtonId == "skipImportWithoutGuid")
                    {
                        this.settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings(null, false));
                    }
                }
            }
            else if (radioButtonId == "import" || radioButtonId == "skipImport")
            {
                foreach (var kvp in importInfo.FileGroups[2])
                {
                    if (radioButtonId == "import")
                    {
                        this.settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[2] as RentaZo.Languages.Language).LangCode, false));
                    }
                    else if (radioButtonId == "skipImport")
                    {
                        // A null language code marks the file as skipped.
                        this.settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings(null, false));
                    }
                }
            }
            else if (radioButtonId == "updateBadLang" || radioButtonId == "skipUpdateBadLang")
            {
                foreach (var kvp in importInfo.FileGroups[3])
                {
                    if (radioButtonId == "updateBadLang")
                    {
                        // Restores group 3's default: the target code of the LanguagePair at index
                        // 4.
                        this.settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[4] as RentaZo.Common.LanguagePair).Target.LangCode, false));
                    }
                    else if (radioButtonId == "skipUpdateBadLang")
                    {
                        this.settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings(null, false));
                    }
                }
            }
            else if (radioButtonId == "updateWithoutGuid" || radioButtonId == "skipUpdateWithoutGuid")
            {
                foreach (var kvp in importInfo.FileGroups[6])
                {
                    if (radioButtonId == "updateWithoutGuid")
                    {
                        // Restores group 6's default, including the GUID from index 5.
                        this.settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[4] as RentaZo.Languages.Language).LangCode, false, (Guid)kvp.Value[5]));
                    }
                    else if (radioButtonId == "skipUpdateWithoutGuid")
                    {
                        this.settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings(null, false));
                    }
                }
            }
            else if (radioButtonId == "update" || radioButtonId == "skipUpdate")
            {
                foreach (var kvp in importInfo.FileGroups[4])
                {
                    if (radioButtonId == "update")
                    {
                        this.settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[4] as RentaZo.Languages.Language).LangCode, false));
                    }
                    else if (radioButtonId == "skipUpdate")
                    {
                        this.settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings(null, false));
                    }
                }
            }
            
            return true;
        }
    }
}
