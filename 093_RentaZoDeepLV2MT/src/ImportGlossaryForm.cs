/*
 * Runs a modal dialog that turns a delimited glossary file into a new DeepL glossary. The
 * constructor fills the source combo box from the supported-language map, and picking a source
 * refills the target box. Every change to the languages or the name runs validateImportOptions,
 * which alone enables Import. On Import the file is checked for size and extension, parsed by
 * ImporterClass with a tab or comma delimiter, joined into tab-separated lines and sent through a
 * client from the factory. A returned glossary is stored in CreatedGlossary and the dialog closes
 * with OK; any failure shows an error dialog and leaves the form open.
 */
using RentaZo.Addins.Common.Utils;
using RentaZo.DeepLV2MT.ApiClient;
using RentaZo.DeepLV2MT.ApiClient.Models;
using RentaZo.DeepLV2MT.Settings;
using RentaZo.MTInterfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RentaZo.DeepLV2MT
{
    internal partial class ImportGlossaryForm : Form
    {
        #region Members

        /// <summary>
        /// Assigned only after the service returns a glossary with an id, just before DialogResult
        /// becomes OK; otherwise it stays null.
        /// </summary>
        public DisplayGlossaryData CreatedGlossary;
        /// <summary>
        /// Keyed by each source language's DisplayName, which is the text shown in the combo boxes,
        /// so a selected item maps straight back to its Language.
        /// </summary>
        private Dictionary<string, Language> LanguageByCode = new Dictionary<string, Language>();
        public Dictionary<Language, List<Language>> GlossarySupportedLanguagesKeyedBySource;
        /// <summary>
        /// Names of existing glossaries; validateImportOptions rejects a name only on an exact,
        /// case-sensitive match.
        /// </summary>
        private List<string> GlossariesNames = new List<string>();
        /// <summary>
        /// Full path of the chosen file; it stays empty until Browse succeeds.
        /// </summary>
        private string ImportFileName = "";
        /// <summary>
        /// True only while the constructor runs, so setting SrcCbx.SelectedIndex there does not
        /// fill the target box or run validation.
        /// </summary>
        private bool InitTime;
        private string ApiKey = "";
        private Dictionary<string, string> LanguageByCodeFromParent;
        private IEnvironment environment;
        /// <summary>
        /// A new API client is created from this factory with ApiKey on every glossary creation.
        /// </summary>
        private readonly IDeepLApiClientFactory deeplApiClientFactory;

        #endregion Members

        /// <summary>
        /// invalidExtension marks any extension other than the three listed.
        /// </summary>
        public enum GlossaryFileExtensions
        {
            tsv,
            csv,
            txt,
            invalidExtension,
        }

        #region Constructors

        /// <summary>
        /// InitializeComponent must run first so that LocalizeTexts can overwrite the designer
        /// texts. The placeholder is inserted at index 0 before the languages are appended, so any
        /// index above 0 is a real language.
        /// </summary>
        public ImportGlossaryForm(List<string> glossariesNames, Dictionary<Language,
            List<Language>> GlossarySupportedLanguagesKeyedBySource,
            Dictionary<string, string> LanguageByCodeFromParent, string apiKey, IEnvironment env, IDeepLApiClientFactory deeplApiClientFactory)
        {
            InitializeComponent();
            InitTime = true;
            ApiKey = apiKey;
            this.GlossarySupportedLanguagesKeyedBySource = GlossarySupportedLanguagesKeyedBySource;
            GlossariesNames = glossariesNames;
            environment = env;
            this.deeplApiClientFactory = deeplApiClientFactory;
            LocalizeTexts();
            SrcCbx.Items.Insert(0, LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.SrLangCbxDefault"));
            this.LanguageByCodeFromParent = LanguageByCodeFromParent;
            // Add Languages to LanguageByCode dictionary to retrieve language by name and insert them into SRC combobox
            foreach (var currolanguage in GlossarySupportedLanguagesKeyedBySource.Keys)
            {
                // Dictionary.Add throws if two source languages share a DisplayName.
                LanguageByCode.Add(currolanguage.DisplayName, currolanguage);
                SrcCbx.Items.Add(currolanguage.DisplayName);
            }

            SrcCbx.SelectedIndex = 0;
            InitTime = false;
        }

        #endregion Constructors

        private void LocalizeTexts()
        {
            Text = LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm");
            browseBtn.Text = LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.BrowseBtnText");
            // validateImportOptions compares fileNameTbx against this same resource string to
            // detect that no file has been chosen.
            fileNameTbx.Text = LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.FileNameTbxText");
            srcLangLbl.Text = LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.SrcLangLblText");
            tgrLangLbl.Text = LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.TgrLangLblText");
            nameLbl.Text = LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.NameLblText");
            errorLbl.Text = LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.ErrorLblText");
            importBtn.Text = LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.ImportBtnTex");
            cancelBtn.Text = LocalizationHelper.Instance.GetResourceString("CancelButtonText");
            helpBtn.Text = LocalizationHelper.Instance.GetResourceString("HelpButtonText");
            spaceErrorMessageLbl.Text = LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.SpaceInNameError");
            importGlossaryLinkLbl.Text = LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.SelectGlossaryInfo") + " " + LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.SelectGlossaryLink");
            // The link starts one character after the info text, past the joining space. For
            // example, a 23-character info text gives a link start of 24, as in the designer
            // layout.
            importGlossaryLinkLbl.LinkArea = new LinkArea(LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.SelectGlossaryInfo").Length + 1, importGlossaryLinkLbl.Text.Length);
        }

        /// <summary>
        /// The size check comes before the extension check, and parsing happens only when both
        /// pass. A .txt file is parsed like .tsv, with a tab delimiter.
        /// </summary>
        private GlossaryImportResult CheckGlossaryFileAndDoImport()
        {
            FileInfo fileInfo = new FileInfo(ImportFileName);
            // fileInfo.Length is in bytes, so any file longer than 10485760 bytes is refused
            // without being read.
            if (fileInfo.Length > 10485760)
            {
                return new GlossaryImportResult()
                {
                    importResult = GlossaryImportResult.GlossaryImportResultState.FileIsToLarge,
                };
            }
            var type = GetGlossaryFileExtension(fileInfo);
            if (type == GlossaryFileExtensions.invalidExtension)
            {
                return new GlossaryImportResult()
                {
                    importResult = GlossaryImportResult.GlossaryImportResultState.InvalidFileFormat,
                };
            }
            // importer stays null only for invalidExtension, and that case has already returned,
            // so each remaining case assigns it.
            ImporterClass importer = null;
            switch (type)
            {
                case GlossaryFileExtensions.tsv:
                    importer = new ImporterClass(ImportFileName, '\t');
                    break;
                case GlossaryFileExtensions.csv:
                    importer = new ImporterClass(ImportFileName, ',');
                    break;
                case GlossaryFileExtensions.txt:
                    importer = new ImporterClass(ImportFileName, '\t');
                    break;
            }
            return importer.DoImport(fileInfo);
        }

        private GlossaryFileExtensions GetGlossaryFileExtension(FileInfo fileinfo)
        {
            // Extension includes the leading dot, and ToLower makes ".CSV" match. A file without
            // an extension yields an empty string and falls to invalidExtension.
            switch (fileinfo.Extension.ToLower())
            {
                case (".tsv"):
                    {
                        return GlossaryFileExtensions.tsv;
                    }
                case (".csv"):
                    {
                        return GlossaryFileExtensions.csv;
                    }
                case (".txt"):
                    {
                        return GlossaryFileExtensions.txt;
                    }
                default:
                    {
                        return GlossaryFileExtensions.invalidExtension;
                    }
            }
        }

        #region Eventhandler

        private void SrcCbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            // During construction the handler does nothing, leaving the target box empty and
            // disabled as the designer set it.
            if (!InitTime)
            {
                //rest of TRG-combobox to default
                TrgCbx.Items.Clear();

                // Index 0 is the placeholder, so no target list can be built for it.
                if (SrcCbx.SelectedIndex == 0)
                {
                    //clear TRG combobox and disable it
                    TrgCbx.Items.Clear();
                    TrgCbx.Enabled = false;
                }
                else
                {
                    //enable combobox
                    TrgCbx.Enabled = true;
                    //insert Languages into TRG combobox
                    foreach (Language currolanguage in GlossarySupportedLanguagesKeyedBySource[LanguageByCode[SrcCbx.SelectedItem.ToString()]])
                    {
                        TrgCbx.Items.Add(currolanguage.DisplayName);
                    }

                    // Selecting the first target raises TrgCbx_SelectedIndexChanged, which
                    // validates once before the call below validates again.
                    TrgCbx.SelectedIndex = 0;
                }
                validateImportOptions();
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            validateImportOptions();
        }

        private void browseBtn_Click(object sender, EventArgs e)
        {
            using OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "glosarry files (*.txt;*csv;*tsv)|*.txt;*csv;*tsv|" + "All files (*.*)|*.*";
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                // The full path is kept for import, while the text box shows only the file name.
                ImportFileName = fileDialog.FileName;
                fileNameTbx.Text = Path.GetFileName(fileDialog.FileName);
                // The name field is pre-filled from the file name without its extension; this
                // raises TextChanged, which runs validation now that a file is shown.
                glossaryNameTbx.Text = Path.GetFileNameWithoutExtension(fileDialog.FileName);
                //focus the name field for user to modify it
                glossaryNameTbx.Focus();
            }
        }

        private async void importBtn_Click(object sender, EventArgs e)
        {
            // Parsing runs on the UI thread before the first await.
            GlossaryImportResult impResult = CheckGlossaryFileAndDoImport();
            if (impResult.importResult != GlossaryImportResult.GlossaryImportResultState.Correct)
            {
                using (var deleteForm = new DeleteWaningForm(DeleteWaningForm.DialogType.GlossaryImportFailed, impResult.GetErrorMessageByImportResultState()))
                {
                    // Either result of the error dialog ends the handler without setting
                    // DialogResult, so the import form stays open for another try.
                    if (deleteForm.ShowDialog(this) == DialogResult.OK)
                    {
                        return;
                    }
                }
            }
            else
            {
                //convert dictionary to glossary entries string
                string resultString = "";
                // Each entry becomes "key TAB value NEWLINE"; for example {a:b, c:d} gives
                // "a\tb\nc\td\n", and the TrimEnd below removes the final newline.
                foreach (KeyValuePair<string, string> entry in impResult.glossaryEntries)
                {
                    resultString += entry.Key + "\t" + entry.Value + "\n";
                }
                resultString = resultString.TrimEnd('\n');
                // This await has no ConfigureAwait, so the code after it resumes on the UI thread,
                // where DialogResult may be set.
                var createdGlossary = await CreateGlossary(resultString);
                if (createdGlossary != null)
                {
                    CreatedGlossary = createdGlossary;
                    // Setting DialogResult on a modal form closes it.
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    using var deleteForm = new DeleteWaningForm(DeleteWaningForm.DialogType.GlossaryImportFailed, LocalizationHelper.Instance.GetResourceString("UnknownException"));
                    if (deleteForm.ShowDialog(this) == DialogResult.OK)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Both error labels sit at the same position, and each one's visibility is recomputed on
        /// every call. Import is enabled only when a file has been chosen, both selections resolve
        /// to languages, and the name is non-empty with neither error label shown.
        /// </summary>
        private void validateImportOptions()
        {
            //Check if glossaryname already exits and enables error message if so
            if (GlossariesNames.Contains(glossaryNameTbx.Text))
            {
                errorLbl.Visible = true;
            }
            else
            {
                errorLbl.Visible = false;
            }

            //Check if glossaryname begins or ends with space and enables error message if so
            if (!glossaryNameTbx.Text.Equals(glossaryNameTbx.Text.Trim()))
            {
                spaceErrorMessageLbl.Visible = true;
            }
            else
            {
                spaceErrorMessageLbl.Visible = false;
            }

            if (string.IsNullOrEmpty(fileNameTbx.Text) || fileNameTbx.Text.Equals(LocalizationHelper.Instance.GetResourceString("ImportGlossaryForm.FileNameTbxText")) ||       // no file selected
                !LanguageByCode.ContainsKey(SrcCbx.SelectedItem.ToString()) || !LanguageByCode.ContainsKey(TrgCbx.SelectedItem.ToString()) ||    // src & trg language selected
                !GlossarySupportedLanguagesKeyedBySource.ContainsKey(LanguageByCode[SrcCbx.SelectedItem.ToString()]) || !GlossarySupportedLanguagesKeyedBySource.ContainsKey(LanguageByCode[TrgCbx.SelectedItem.ToString()]) || //selected src & trg exits in dictionary
                string.IsNullOrEmpty(glossaryNameTbx.Text) || errorLbl.Visible || spaceErrorMessageLbl.Visible)       //Check if name for glossary valid
            {
                importBtn.Enabled = false;
            }
            else
            {
                importBtn.Enabled = true;
            }
        }

        private void TrgCbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            validateImportOptions();
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private async Task<DisplayGlossaryData> CreateGlossary(string glossaryContent)
        {
            // Both combo boxes and the name are read before the await, because the code after
            // ConfigureAwait(false) may run off the UI thread.
            var src = DeepLLanguageCodeHelper.ConvertRentaZo3LetterLangCodeToDeepLLangCode(LanguageByCode[SrcCbx.SelectedItem.ToString()].LangCode);
            var trg = DeepLLanguageCodeHelper.ConvertRentaZo3LetterLangCodeToDeepLLangCode(LanguageByCode[TrgCbx.SelectedItem.ToString()].LangCode);
            var req = new CreateGlossaryRequest(src, trg, glossaryNameTbx.Text, glossaryContent);
            var apiClient = deeplApiClientFactory.Create(ApiKey);
            var res = await apiClient.CreateGlossary(req).ConfigureAwait(false);
            // An unsuccessful result yields null, which the caller reports as an unknown
            // exception.
            if (!res.IsSuccess)
            {
                return null;
            }
            return ConvertDeeplData(res.Value);
        }

        /// <summary>
        /// Returns null when the glossary is missing or has no id. The source and target codes from
        /// the service are resolved through LanguageByCodeFromParent, and Use starts as false.
        /// </summary>
        private DisplayGlossaryData ConvertDeeplData(Glossary glossary)
        {
            if (glossary == null || string.IsNullOrEmpty(glossary.GlossaryId))
            {
                return null;
            }
            //retrieve language code by name from glossary usable languages
            var src = GlossaryLanguages.AddDeepLLangCode(LanguageByCodeFromParent, glossary.SourceLang);
            var trg = GlossaryLanguages.AddDeepLLangCode(LanguageByCodeFromParent, glossary.TargetLang);
            var glossarySetting = new DisplayGlossaryData()
            {
                Use = false,
                Name = glossary.Name,
                Source = src,
                Target = trg,
                Id = glossary.GlossaryId
            };
            return glossarySetting;
        }

        private void importGlossaryLinkLbl_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // LinkVisited is set by hand before the article address is passed to Process.Start.
            importGlossaryLinkLbl.LinkVisited = true;
            Process.Start(@"https://support.deepl.com/hc/en-us/articles/360021664739-Uploading-glossaries");
        }

        private void helpBtn_Click(object sender, EventArgs e)
        {
            // Help opens only when the environment also implements IEnvironment2; otherwise the
            // click does nothing.
            if (environment is IEnvironment2 env)
            {
                env.ShowHelp(@"deepl-mt-plugin-settings-apiv2.html#glossary");
            }
        }
        #endregion Eventhandler
    }
}
