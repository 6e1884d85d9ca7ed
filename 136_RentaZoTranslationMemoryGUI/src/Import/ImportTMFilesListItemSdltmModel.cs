/*
 * A list item for an SDLTM file. The constructor starts parsing on a background thread, and the
 * item is usable only after parseFile has run. parseFile builds the SdltmParserHelper, copies its
 * language pair into TmInfo when the import creates a new TM, then sets ReadingFinished and
 * notifies subscribers. The language properties and CheckForErrorsAndWarnings read that parser.
 * This item has no settings form.
 */
using System;

using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;
using System.Threading.Tasks;

namespace RentaZo.TranslationMemory.GUI.Import
{
    public class ImportTMFilesListItemSdltmModel : ImportTMFilesListItemModelBase
    {
        #region Properties

        // Shared properties

        public override string SourceLang
        {
            // Parser is assigned on the background thread, so before parseFile runs the
            // null-conditional gives null and an empty string is returned instead of throwing.
            get { return (Parser as SdltmParserHelper)?.SourceLang == null ? string.Empty : (Parser as SdltmParserHelper).SourceLang.DisplayName; }
        }

        public override string TargetLang
        {
            get { return (Parser as SdltmParserHelper)?.TargetLang == null ? string.Empty : (Parser as SdltmParserHelper).TargetLang.DisplayName; }
        }

        public override string ImportSettingsLinkText
        {
            get { return ""; }
        }
        #endregion


        #region Constructor & Initiation

        public ImportTMFilesListItemSdltmModel(string nameValue, BatchImportWizardTmHelper tmHelper) : base(nameValue, tmHelper)
        {
            initiateModelAsync(tmHelper);
        }

        /// <summary>
        /// When parseFile throws, the exception comes back here and is shown with the item name as
        /// the title. onReadingFinishedChangeOccurred is then never reached, so ReadingFinished
        /// stays false.
        /// </summary>
        private async void initiateModelAsync(BatchImportWizardTmHelper tmHelper)
        {
            try
            {
                await Task.Run(() => { parseFile(tmHelper); });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, Name, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void parseFile(BatchImportWizardTmHelper tmHelper)
        {
            Parser = new SdltmParserHelper(TmInfo, Name);
            (Parser as SdltmParserHelper).InitParserBase();

            // A separate new TM takes its language pair from the file itself. The later mismatch
            // checks then compare the file with its own languages.
            if (tmHelper.ImportMode == ImportMode.ImportIntoSeparateNew)
            {
                TmInfo.LanguagePair = new LanguagePair(((SdltmParserHelper)Parser).SourceLang, ((SdltmParserHelper)Parser).TargetLang);
            }
            //The indicator value is initialized as false value, and we set it to true if the reading progress is finished.
            onReadingFinishedChangeOccurred();
        }
        #endregion

        #region Methods
        // Methods which overrides the base class's virtual methods

        public override bool ShowImportSettingsForm(ImportTMFilesWarningAndErrorHandler warningAndErrorHandler)
        {
            return false;
        }

        public override void CheckForErrorsAndWarnings(ImportTMFilesWarningAndErrorHandler warningAndErrorHandler)
        {
            // A missing language adds an error, and a present one that differs from TmInfo's pair
            // adds only a warning. Source and target are checked on their own, and this method
            // only adds entries.
            if ((Parser as SdltmParserHelper).SourceLang == null)
            { 
                warningAndErrorHandler.AddError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.NoSourceLanguage, true);
            }
            else if(!TmInfo.LanguagePair.Source.Equals((Parser as SdltmParserHelper).SourceLang))
            {
                warningAndErrorHandler.AddWarning(ImportTMFilesWarningAndErrorHandler.ImportTMFilesWarningType.SourceLanguageMismatch, true);
            }

            if ((Parser as SdltmParserHelper).TargetLang == null)
            {
                warningAndErrorHandler.AddError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.NoTargetLanguage, true);
            }
            else if(!TmInfo.LanguagePair.Target.Equals((Parser as SdltmParserHelper).TargetLang))
            {
                warningAndErrorHandler.AddWarning(ImportTMFilesWarningAndErrorHandler.ImportTMFilesWarningType.TargetLanguageMismatch, true);
            }
        }
        #endregion
    }
}
