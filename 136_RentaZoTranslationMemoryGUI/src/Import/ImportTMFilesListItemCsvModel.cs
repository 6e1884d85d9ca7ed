using System;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.TranslationMemory.Common;
using RentaZo.Languages;
using RentaZo.TranslationMemory.Import;
using System.Threading.Tasks;

namespace RentaZo.TranslationMemory.GUI.Import
{
    /// <summary>
    /// List item for a CSV, TSV or TXT file. The languages come from the target TM rather than from
    /// the file, and the settings form is built in the background as soon as the item is created.
    /// </summary>
    public class ImportTMFilesListItemCsvModel : ImportTMFilesListItemModelBase
    {
        #region Fields
        
        // Private fields
        private Language sourceLang;
        private Language targetLang;
        private readonly string importSettingsLinkText;
        private TMCSVImportSettingsForm _importSettingsWindow = null;
        private readonly object _importSettingsWindowLock = new object();
        private bool importSettingsIsDefault = true;
        #endregion

        #region Properties

        // Shared properties
        public override string SourceLang
        {
            get { return sourceLang.DisplayName; }
        }

        public override string TargetLang
        {
            get { return targetLang.DisplayName; }
        }

        public override string ImportSettingsLinkText
        {
            get { return importSettingsLinkText; }

        }

        // Proprties which is different depends on file type

        public TMImportConfiguration ImportSettings
        {
            get
            {
                // Parser is always built as a TMCsvParserWithImportSettingsForm in the
                // constructor, so this cast only yields null if Parser is replaced by another
                // type.
                return (Parser as TMCsvParserWithImportSettingsForm).Configuration;
            }
            private set
            {
                // Keeps an already built form in step with the new settings, so showing it later
                // does not bring back the old configuration.
                lock (_importSettingsWindowLock)
                {
                if (_importSettingsWindow != null) //The dialog could be already opened by importFileSettingsWindow property getter
                {
                    _importSettingsWindow.SetConfigurationWithoutIsHeaderRowAndFields(value);
                }
                // Parser has two separate import setting field - they need to be set in pair.
                Parser.InitFromState(new TMCsvParser.CsvParserState((Parser as RentaZo.Common.ResFx.CsvParserBase).SourceFile, value, value.Encoding.WebName));
                // From here on the form is created with the non-default flag, so it keeps the
                // given settings instead of proposing defaults.
                importSettingsIsDefault = false;
                }
            }
        }

        // The TMCSVImportSettings count as private, because the dialog's configuration returns the correct configuration
        private TMCSVImportSettingsForm importSettingsWindow
        {
            get
            {
                // This is a fallback for the case where the background initiation has not yet
                // assigned the form. The check and the assignment are synchronised with that
                // task, so only one form is built.
                lock (_importSettingsWindowLock)
                {
                if (_importSettingsWindow == null)
                {
                    // Shows the busy cursor, since building the form reads the parser and can take
                    // noticeable time.
                    Cursor.Current = Cursors.AppStarting;
                    _importSettingsWindow = new TMCSVImportSettingsForm(sourceLang.DisplayName, targetLang.DisplayName, Parser as TMCsvParserWithImportSettingsForm, importSettingsIsDefault);
                    Cursor.Current = Cursors.Default;
                }

                return _importSettingsWindow;
                }
            }
        }

        #endregion
        #region Constructor & Initiation
        public ImportTMFilesListItemCsvModel(string nameValue, BatchImportWizardTmHelper tmHelper) : base (nameValue, tmHelper)
        {
            // Sets the fields of the shared properties.
            importSettingsLinkText = RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListItemModelBase.ImportSettingsLinkText");
            // The languages are taken once from the TM info at construction. Later changes to
            // TmInfo.LanguagePair are not seen by SourceLang or TargetLang.
            sourceLang = TmInfo.LanguagePair.Source;
            targetLang = TmInfo.LanguagePair.Target;
            // The parser must exist before the background initiation starts, because the form
            // built there reads it.
            Parser = new TMCsvParserWithImportSettingsForm(TmInfo, Name, ProjectTMManager.Instance.EntryInfo.UserName);
            // This call is fire-and-forget through async void. The constructor returns before
            // reading finishes, and an exception thrown in initiateForm is not observed by the
            // caller.
            initiateFormAsync();
        }

        private async void initiateFormAsync()
        {
            try
            {
                await Task.Run(() => { initiateForm(); });
            }
            catch (Exception)
            {
                // The form stays unbuilt; the property getter builds it when it is opened.
            }
        }
        private void initiateForm()
        {
            // Runs on a thread-pool thread, so the Windows Forms form is created off the UI
            // thread.
            lock (_importSettingsWindowLock)
            {
                if (_importSettingsWindow == null)
                {
                    _importSettingsWindow = new TMCSVImportSettingsForm(sourceLang.DisplayName, targetLang.DisplayName, Parser as TMCsvParserWithImportSettingsForm, importSettingsIsDefault);
                }
            }
            //The reading is finished once the settings form has been created.
            onReadingFinishedChangeOccurred();
        }

        #endregion

        #region Methods

        // Methods which overrides the base class's virtual methods

        public override bool ShowImportSettingsForm(ImportTMFilesWarningAndErrorHandler warningAndErrorHandler)
        {
            if (importSettingsWindow.ShowDialog() == DialogResult.OK)
            {
                CheckForErrorsAndWarnings(warningAndErrorHandler);
                return true;
            }
            return false;
        }

        public override void CheckForErrorsAndWarnings(ImportTMFilesWarningAndErrorHandler warningAndErrorHandler)
        {
            // An item whose form has not been built yet reports the same error as one that fails
            // validation, so it stays blocked until reading has finished.
            if (_importSettingsWindow == null || !_importSettingsWindow.Validate())
            {
                warningAndErrorHandler.AddError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.SourceAndTargetNotSelected, true);
                return;
            }

            warningAndErrorHandler.RemoveError(ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.SourceAndTargetNotSelected, true);
        }

        // Methods specified to CSV(TSV/TXT) item

        public void SetImportSettings(TMImportConfiguration importSettings, ImportTMFilesWarningAndErrorHandler warningAndErrorHandler)
        {
            ImportSettings = importSettings;
            CheckForErrorsAndWarnings(warningAndErrorHandler);
        }

        #endregion
    }
}
