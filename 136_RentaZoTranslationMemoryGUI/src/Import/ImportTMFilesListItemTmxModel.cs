using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;
using System.IO;
using RentaZo.Common.Job;
using System.Globalization;
using RentaZo.Languages;

namespace RentaZo.TranslationMemory.GUI.Import
{
    /// <summary>
    /// List item for a TMX file. Reading the header and languages runs in the background, and the
    /// source and target are suggested from the header or from the TM.
    /// </summary>
    public class ImportTMFilesListItemTmxModel : ImportTMFilesListItemModelBase
    {
        #region Fields

        private readonly string importSettingsLinkText;
        private TMMetaScheme metaScheme;
        private ImportMode importMode;
        private TMXImportLanguageSelector _importSettingsWindow = null;
        private string[] parsedLanguages;
        #endregion

        #region Properties

        public override string SourceLang
        {
            get
            {
                // A language is shown only when Parser exists and holds a non-null first entry.
                // Otherwise the result is empty, for example while the background parse is still
                // running.
                return Parser == null || (Parser as TmxParserHelper).SourceLang == null || (Parser as TmxParserHelper).SourceLang.Count < 1 || (Parser as TmxParserHelper).SourceLang[0] == null
                    ? string.Empty
                    : RentaZoResourceManager.Instance.GetLanguageString(LanguageData.GetIsoCode3LetterFromLanguageCode((Parser as TmxParserHelper).SourceLang[0]));
            }
        }

        public override string TargetLang
        {
            get
            {
                return Parser == null || (Parser as TmxParserHelper).TargetLang == null || (Parser as TmxParserHelper).TargetLang.Count < 1 || (Parser as TmxParserHelper).TargetLang[0] == null
                    ? string.Empty
                    : RentaZoResourceManager.Instance.GetLanguageString(LanguageData.GetIsoCode3LetterFromLanguageCode((Parser as TmxParserHelper).TargetLang[0]));
            }
        }

        public override string ImportSettingsLinkText
        {
            get { return importSettingsLinkText; }
        }

        // Proprties which is different depends on file type

        public TMXImportSettings ImportSettings
        {
            get
            {
                return (Parser as TmxParserHelper).ImportSettings;
            }
            set
            {
                if (_importSettingsWindow != null) //The dialog could be already opened by importFileSettingsWindow property getter
                {
                    _importSettingsWindow.Settings = value;
                }
                // Parser has three separate import setting fields - they need to be set in parallel:
                Parser.InitFromState(new TMTmxParser.TmxParserState(Parser.LogFilePath, (Parser as TmxParserHelper).SourceLang, (Parser as TmxParserHelper).TargetLang, value));
                // From here on, a form built later copies these settings instead of showing the
                // defaults.
                importSettingsIsDefault = false;
            }
        }

        public string LogFilePath
        {
            get { return Parser.LogFilePath; }
            set
            {
                if (_importSettingsWindow != null) //The dialog could be already opened by importFileSettingsWindow property getter
                {
                    _importSettingsWindow.LogPath = value;
                }
                // Parser has three separate import setting fields - they need to be set in parallel:
                Parser.InitFromState(new TMTmxParser.TmxParserState(value, (Parser as TmxParserHelper).SourceLang, (Parser as TmxParserHelper).TargetLang,
                    (Parser as TmxParserHelper).ImportSettings));
            }
        }

        /// <summary>
        /// The import settings form, which entity is the the importFileSettingsWindow. Is is used for the TMX type file
        /// </summary>
        private TMXImportLanguageSelector importSettingsWindow
        {
            get
            {
                if (_importSettingsWindow == null)
                {
                    Cursor.Current = Cursors.AppStarting;
                    // Needs parsedLanguages and the parser's languages, so it must not be called
                    // before parseFile has finished. IndexOf returns -1 when the selected language
                    // is not in the list.
                    _importSettingsWindow = new TMXImportLanguageSelector(
                        parsedLanguages,
                        parsedLanguages.ToList().IndexOf((Parser as TmxParserHelper).SourceLang[0]),
                        parsedLanguages.ToList().IndexOf((Parser as TmxParserHelper).TargetLang[0]),
                        TmInfo.Name, metaScheme,
                        (Parser as TmxParserHelper).TmxCreationTool,
                        (Parser as TmxParserHelper).TmxSourceLang,
                        (Parser as TmxParserHelper).TmxOrigFormat,
                        (Parser as TmxParserHelper).TmxMajorVersion,
                        (Parser as TmxParserHelper).TmxMinorVersion)
                    {
                        LogPath = Parser.LogFilePath
                    };

                    // The form shows its own defaults unless settings were set explicitly, in
                    // which case those explicit settings are copied in.
                    if (!importSettingsIsDefault)
                    {
                        _importSettingsWindow.Settings = (Parser as TmxParserHelper).ImportSettings;
                    }
                    Cursor.Current = Cursors.Default;
                }
                return _importSettingsWindow;
            }
        }
        #endregion

        #region Constructors & Initiation

        // Initializations of the TMX file type translation memory representing node model's fields and properties
        private bool importSettingsIsDefault = true;
        /// <summary>
        /// Set to false by getDefaultImportSettings for a TMX version below 1.4 that was not
        /// created by "rentazo".
        /// </summary>
        public bool IntelligentTMMigrationTradosEnabled = true;

        /// <summary>
        /// Initializes the TMX file list item model and starts reading the file in the background.
        /// </summary>
        /// <param name="nameValue">The name (path) of the TMX file.</param>
        public ImportTMFilesListItemTmxModel(string nameValue, BatchImportWizardTmHelper tmHelper) : base(nameValue, tmHelper)
        {
            importSettingsLinkText = RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListItemModelBase.ImportSettingsLinkText");
            importMode = tmHelper.ImportMode;
            // Fire-and-forget. Parser, parsedLanguages and metaScheme stay unset until parseFile
            // completes.
            initiateModelAsync();
        }

        private async void initiateModelAsync()
        {
            try
            {
                await Task.Run(() => { parseFile(); });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void parseFile()
        {
            // If reading the TM's meta scheme fails, the empty scheme created here is used and the
            // exception is discarded.
            metaScheme = new TMMetaScheme();
            try
            {
                metaScheme = TMFunctions.GetMetaScheme(TmInfo);
            }
            catch
            {
            }

            Parser = new TmxParserHelper(TmInfo, metaScheme, Name);

            // The progress context is set before the header read, so reading the header and the
            // languages reports no visible progress.
            Parser.SetProgressContext(new SilentProgressContext());
            (Parser as TmxParserHelper).ReadHeader();
            parsedLanguages = (Parser as TmxParserHelper).ParseLanguages();

            int sourceLangIndex;
            // The source is chosen first, because the target fallback avoids the source's index.
            StringCollection selectedSourceLang = getBestMatchingSourceLanguage(parsedLanguages, out sourceLangIndex);
            StringCollection selectedTargetLang = getBestMatchingTargetLanguage(parsedLanguages, sourceLangIndex);

            // The log file sits next to the TMX file, so "a/b.tmx" becomes "a/b.log". The default
            // settings depend on the header values read above.
            Parser.InitFromState(new TMTmxParser.TmxParserState(Path.ChangeExtension(Name, "log"), selectedSourceLang, selectedTargetLang, getDefaultImportSettings()));

            if(importMode == ImportMode.ImportIntoSeparateNew)
            {
                // The languages must be updated before CheckForErrorsAndWarnings compares them, or
                // a new TM would show false mismatch warnings.
                updateTMLanguagesFromParser();
                updateTMMetaFromParser();
            }

            //The reading is finished, the indicator can be updated.
            onReadingFinishedChangeOccurred();
        }

        /// <summary>
        /// Gets the best matching source language from the parsed languages.
        /// Falls back to the first parsed language if the suggested language code has no match.
        /// </summary>
        /// <param name="parsedLanguages">Array of languages found by parsing the "xml-lang" attribute values of the tmx header and body.
        ///                            It can contain duplicates and empty language strings! Some contains hyphen ("-") characters, and some not.</param>
        /// <param name="sourceIndex">The index of the matching language in the parsedLanguages array, 0 if there was no match.</param>
        /// <returns>A StringCollection containing one element of the parsedLanguages array, or null if the array is empty.</returns>
        private StringCollection getBestMatchingSourceLanguage(string[] parsedLanguages, out int sourceIndex)
        {
            //By default the index of the source lang is 0
            sourceIndex = 0;

            //If the TM is created for a new library, the suggested source lang comes from the TMX header
            //If existing library got the file, the suggested source is the library's source
            string sugestedSourceLangCode = importMode == ImportMode.ImportIntoSeparateNew
                ? LanguageData.GetIsoCode3LetterFromLanguageCode((Parser as TmxParserHelper).TmxSourceLang)
                : TmInfo.LangCodePair.SourceLangCode;

            if (!string.IsNullOrEmpty(sugestedSourceLangCode))
            {
                StringCollection matchingSourceLang = lookUpForSuggestedLanguageCodeMatch(parsedLanguages, sugestedSourceLangCode, out sourceIndex);

                if (matchingSourceLang != null)
                {
                    return matchingSourceLang;
                }
            }

            // Falls back to the first parsed language even if it does not match. An empty array
            // gives a collection holding null, which later causes the NoSourceLanguage error.
            return new StringCollection { parsedLanguages.Length > 0 ? parsedLanguages[0] : null };
        }

        /// <summary>
        /// Gets the best matching target language from the parsed languages.
        /// If the suggested language code has no match, it takes the first language which is not at the sourceIndex among the first two.
        /// </summary>
        /// <param name="parsedLanguages">Array of languages found by parsing the "xml-lang" attribute values of the tmx header and body.
        ///                            It can contain duplicates and empty language strings! Some contains hyphen ("-") characters, and some not.</param>
        /// <param name="sourceIndex">The index of the selected source language in the parsedLanguages array.</param>
        /// <returns>A StringCollection containing one element of the parsedLanguages array, or null if there is no such element.</returns>
        private StringCollection getBestMatchingTargetLanguage(string[] parsedLanguages, int sourceIndex)
        {
            //If the TM is created for a new library, the suggested target lang comes from the TMX header
            //If existing library got the file, the suggested target is the library's target
            string sugestedLangCode = importMode == ImportMode.ImportIntoSeparateNew
                                          ? !string.IsNullOrEmpty((Parser as TmxParserHelper).TmxTargetLang)
                                            ? LanguageData.GetIsoCode3LetterFromLanguageCode((Parser as TmxParserHelper).TmxTargetLang)
                                            : (Parser as TmxParserHelper).TmxTargetLang
                                          : TmInfo.LangCodePair.TargetLangCode;

            int nextSourceIndex;
            if (!string.IsNullOrEmpty(sugestedLangCode))
            {
                StringCollection matchingTargetLang = lookUpForSuggestedLanguageCodeMatch(parsedLanguages, sugestedLangCode, out nextSourceIndex);

                if (matchingTargetLang != null)
                {
                    return matchingTargetLang;
                }
            }

            // Example: if the source was at index 0 the target falls back to index 1, and
            // otherwise to index 0. With a single parsed language and the source at 0, the target
            // becomes null.
            nextSourceIndex = sourceIndex == 0 ? 1 : 0;
            return new StringCollection { parsedLanguages.Length > nextSourceIndex ? parsedLanguages[nextSourceIndex] : null };
        }

        /// <summary>
        /// Looks up the suggested language code first including the culture part of the parsed languages, then without it.
        /// 
        /// Returns null if there are no match found by the lookUpForSuggestedLanguageCode function.
        /// </summary>
        /// <param name="parsedLanguages">Array of languages found by parsing the "xml-lang" attribute values of the tmx header and body.
        ///                            It can contain duplicates and empty language strings! Some contains hyphen ("-") characters, and some not.</param>
        /// <param name="suggestedLangCode">The 3 letter language code which is looked up in the parsedLanguages array.</param>
        /// <param name="sourceIndex">The index of the matching language in the parsedLanguages array, 0 if there was no match.</param>
        /// <returns>StringCollection containing the matching language string.
        ///          Null if there was no match.</returns>
        private StringCollection lookUpForSuggestedLanguageCodeMatch(string[] parsedLanguages, string suggestedLangCode, out int sourceIndex)
        {
            //Check for matching including the culture part of lang code
            StringCollection matchingSuggestedLang = lookUpForSuggestedLanguageCode(parsedLanguages, suggestedLangCode, out sourceIndex);

            if (matchingSuggestedLang != null)
            {
                return matchingSuggestedLang;
            }

            //If the suggested source lang is in the source file with another culture than the suggested, we found a match too. (A bit worse one)
            matchingSuggestedLang = lookUpForSuggestedLanguageCode(parsedLanguages, suggestedLangCode, out sourceIndex, false);

            if (matchingSuggestedLang != null)
            {
                return matchingSuggestedLang;
            }

            return null;
        }

        /// <summary>
        /// Looks up the suggested lang code in the parsedLanguages array.
        /// </summary>
        /// <param name="parsedLanguages">Array of languages found by parsing the "xml-lang" attribute values of the tmx header and body.
        ///                            It can contain duplicates and empty language strings! Some contains hyphen ("-") characters, and some not.</param>
        /// <param name="sourceIndex">The index of the matching language in the parsedLanguages array, 0 if there was no match.</param>
        /// <returns>A StringCollection containing the first parsed language which matches the suggested code.
        ///          Null if the suggested lang code does not match with any of the strings in the parsedLanguages array.</returns>
        private StringCollection lookUpForSuggestedLanguageCode(string[] parsedLanguages, string suggestedLangCode, out int sourceIndex, bool withLocale = true)
        {
            sourceIndex = 0;
            for (int prLangIdx = 0; prLangIdx < parsedLanguages.Length; prLangIdx++)
            {
                string currentParsedLangCode = parsedLanguages[prLangIdx];
                // An entry without a hyphen is compared whole in both passes. A null entry would
                // throw here.
                string iso3CodeFromParsedLang = withLocale || !currentParsedLangCode.Contains('-') ? currentParsedLangCode : currentParsedLangCode.Substring(0, currentParsedLangCode.IndexOf('-'));

                if (LanguageData.GetIsoCode3LetterFromLanguageCode(iso3CodeFromParsedLang) == suggestedLangCode)
                {
                    sourceIndex = prLangIdx;
                    // The original parsed string is kept, including its locale part, because the
                    // parser is initialised with the string exactly as it appears in the file.
                    return new StringCollection { currentParsedLangCode };
                }
            }
            return null;
        }

        private void updateTMLanguagesFromParser()
        {
            string sourceLangString = Parser == null || (Parser as TmxParserHelper).SourceLang == null || (Parser as TmxParserHelper).SourceLang.Count < 1 || (Parser as TmxParserHelper).SourceLang[0] == null ? null : (Parser as TmxParserHelper).SourceLang[0];
            string targetLangString = Parser == null || (Parser as TmxParserHelper).TargetLang == null || (Parser as TmxParserHelper).TargetLang.Count < 1 || (Parser as TmxParserHelper).TargetLang[0] == null ? null : (Parser as TmxParserHelper).TargetLang[0];
            // A missing language defaults to "eng", so that the new TM always gets a language
            // pair.
            TmInfo.LanguagePair = new LanguagePair(
                    string.IsNullOrEmpty(sourceLangString) ? "eng" : LanguageData.GetIsoCode3LetterFromLanguageCode(sourceLangString),
                    string.IsNullOrEmpty(targetLangString) ? "eng" : LanguageData.GetIsoCode3LetterFromLanguageCode(targetLangString));
        }

        private void updateTMMetaFromParser()
        {
            // Header metadata fills only the fields that are still empty, so values already in the
            // TM info win.
            if (string.IsNullOrEmpty(TmInfo.ClientID) && !string.IsNullOrEmpty((Parser as TmxParserHelper).TmxMetaClient))
                TmInfo.ClientID = (Parser as TmxParserHelper).TmxMetaClient;

            if (string.IsNullOrEmpty(TmInfo.ProjectID) && !string.IsNullOrEmpty((Parser as TmxParserHelper).TmxMetaProject))
                TmInfo.ProjectID = (Parser as TmxParserHelper).TmxMetaProject;

            if (string.IsNullOrEmpty(TmInfo.DefaultDomain) && !string.IsNullOrEmpty((Parser as TmxParserHelper).TmxMetaDomain))
                TmInfo.DefaultDomain = (Parser as TmxParserHelper).TmxMetaDomain;

            if (string.IsNullOrEmpty(TmInfo.DefaultSubject) && !string.IsNullOrEmpty((Parser as TmxParserHelper).TmxMetaSubject))
                TmInfo.DefaultSubject = (Parser as TmxParserHelper).TmxMetaSubject;

            if (string.IsNullOrEmpty(TmInfo.Description) && !string.IsNullOrEmpty((Parser as TmxParserHelper).TmxMetaDescription))
                TmInfo.Description = (Parser as TmxParserHelper).TmxMetaDescription;
        }

        /// <summary>
        /// Default settings depending on the TMX version and the tool which generated the TMX.
        /// TMX 1.4 or later files from TW4Win have custom tags and import tags as tags settings on.
        /// 
        /// For TMX files older than 1.4 the intelligent TM migration from Trados is disabled.
        /// </summary>
        /// <returns></returns>
        private TMXImportSettings getDefaultImportSettings()
        {
            TMXImportSettings defaultSettings = new TMXImportSettings();
            // The creation tool is compared case-insensitively. Files from this tool keep their
            // own formatting and turn off the Trados migration setting.
            if (!string.IsNullOrEmpty((Parser as TmxParserHelper).TmxCreationTool) && (Parser as TmxParserHelper).TmxCreationTool.Equals("rentazo", StringComparison.InvariantCultureIgnoreCase))
            {
                defaultSettings.IntelligentTMMigrationTrados = false;
                defaultSettings.ImportRentaZoFormatting = true;
                defaultSettings.ImportTuAsTags = false;
                defaultSettings.CustomTags = false;
            }
            else if ((Parser as TmxParserHelper).TmxMajorVersion > 1 || ((Parser as TmxParserHelper).TmxMajorVersion == 1 && (Parser as TmxParserHelper).TmxMinorVersion >= 4))
            {
                // The TW4Win check is case-sensitive. Such files import TUs as tags with custom
                // tags on.
                if ((Parser as TmxParserHelper).TmxOrigFormat != null && (Parser as TmxParserHelper).TmxOrigFormat.IndexOf("TW4Win") != -1)
                {
                    defaultSettings.ImportRentaZoFormatting = false;
                    defaultSettings.ImportTuAsTags = true;
                    defaultSettings.CustomTags = true;
                }
                else
                {
                    defaultSettings.ImportRentaZoFormatting = true;
                    defaultSettings.ImportTuAsTags = false;
                    defaultSettings.CustomTags = false;
                }
            }
            else
            {
                // For versions before 1.4, only the model flag changes. The settings keep the
                // defaults of TMXImportSettings.
                IntelligentTMMigrationTradosEnabled = false;
            }

            return defaultSettings;
        }
        #endregion

        #region Methods

        // Methods which overrides the base class's virtual methods

        public override bool ShowImportSettingsForm(ImportTMFilesWarningAndErrorHandler warningAndErrorHandler)
        {
            if (importSettingsWindow.ShowDialog() == DialogResult.OK)
            {
                StringCollection sourceL = new StringCollection();
                // Languages are lower-cased to match the parser's form. A null selection gives a
                // null entry, which is reported as NoSourceLanguage or NoTargetLanguage.
                sourceL.Add(importSettingsWindow.SourceLang?.ToLower(CultureInfo.InvariantCulture));
                StringCollection targetL = new StringCollection();
                targetL.Add(importSettingsWindow.TargetLang?.ToLower(CultureInfo.InvariantCulture));

                // The parser is fully reinitialised from the dialog, taking the log path, both
                // languages and the settings together.
                Parser.InitFromState(new TMTmxParser.TmxParserState(
                    importSettingsWindow.LogPath,
                    sourceL,
                    targetL,
                    importSettingsWindow.Settings));

                if (importMode == ImportMode.ImportIntoSeparateNew)
                {
                    updateTMLanguagesFromParser();
                }

                CheckForErrorsAndWarnings(warningAndErrorHandler);

                return true;
            }
            return false;
        }

        public override void CheckForErrorsAndWarnings(ImportTMFilesWarningAndErrorHandler warningAndErrorHandler)
        {
            // The error cases remove the mismatch warning, because a mismatch only makes sense
            // when the language is valid. Every branch adds or removes the flags, so repeated
            // checks stay consistent.
            if (Parser == null || (Parser as TmxParserHelper).SourceLang == null || (Parser as TmxParserHelper).SourceLang.Count < 1 || (Parser as TmxParserHelper).SourceLang[0] == null)
            {
                warningAndErrorHandler.RemoveWarning(ImportTMFilesWarningAndErrorHandler.ImportTMFilesWarningType.SourceLanguageMismatch, true);
                warningAndErrorHandler.AddError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.NoSourceLanguage, true);
            }
            else if (LanguageData.GetIsoCode3LetterFromLanguageCode((Parser as TmxParserHelper).SourceLang[0]) == null)
            {
                warningAndErrorHandler.RemoveWarning(ImportTMFilesWarningAndErrorHandler.ImportTMFilesWarningType.SourceLanguageMismatch, true);
                warningAndErrorHandler.AddError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.InvalidSourceLanguage, true);
            }
            else
            {
                warningAndErrorHandler.RemoveError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.InvalidSourceLanguage, true);
                warningAndErrorHandler.RemoveError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.NoSourceLanguage, true);

                // Compares the 3-letter codes, so for example "en-US" and "en-GB" both count as a
                // match if they map to the same code.
                if (!TmInfo.LanguagePair.Source.LangCode.Equals(LanguageData.GetIsoCode3LetterFromLanguageCode((Parser as TmxParserHelper).SourceLang[0])))
                {
                    warningAndErrorHandler.AddWarning(ImportTMFilesWarningAndErrorHandler.ImportTMFilesWarningType.SourceLanguageMismatch, true);
                }
                else
                {
                    warningAndErrorHandler.RemoveWarning(ImportTMFilesWarningAndErrorHandler.ImportTMFilesWarningType.SourceLanguageMismatch, true);
                }
            }

            if (Parser == null || (Parser as TmxParserHelper).TargetLang == null || (Parser as TmxParserHelper).TargetLang.Count < 1 || (Parser as TmxParserHelper).TargetLang[0] == null)
            {
                warningAndErrorHandler.RemoveWarning(ImportTMFilesWarningAndErrorHandler.ImportTMFilesWarningType.TargetLanguageMismatch, true);
                warningAndErrorHandler.AddError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.NoTargetLanguage, true);
            }
            else if (LanguageData.GetIsoCode3LetterFromLanguageCode((Parser as TmxParserHelper).TargetLang[0]) == null)
            {
                warningAndErrorHandler.RemoveWarning(ImportTMFilesWarningAndErrorHandler.ImportTMFilesWarningType.TargetLanguageMismatch, true);
                warningAndErrorHandler.AddError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.InvalidTargetLanguage, true);
            }
            else
            {
                warningAndErrorHandler.RemoveError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.InvalidTargetLanguage, true);
                warningAndErrorHandler.RemoveError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.NoTargetLanguage, true);

                if (!TmInfo.LanguagePair.Target.LangCode.Equals(LanguageData.GetIsoCode3LetterFromLanguageCode((Parser as TmxParserHelper).TargetLang[0])))
                {
                    warningAndErrorHandler.AddWarning(ImportTMFilesWarningAndErrorHandler.ImportTMFilesWarningType.TargetLanguageMismatch, true);
                }
                else
                {
                    warningAndErrorHandler.RemoveWarning(ImportTMFilesWarningAndErrorHandler.ImportTMFilesWarningType.TargetLanguageMismatch, true);
                }
            }
        }
        #endregion
    }
}
