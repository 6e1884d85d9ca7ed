/*
 * Drives translation-memory import from the GUI. Import shows a multi-select file dialog and
 * refuses read-only memories; it then routes a single chosen file to import and several files to
 * batchImport. The single-file path builds a parser for the file's format and lets it run its own
 * setup through Init. It then hands a local or remote importer job to ClientJobExecuter and turns
 * exclusion errors into a warning box. The batch path shows a WPF wizard and runs a
 * TMBatchImportExecuter job built from the wizard's final choices.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common.Security;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Controls.Wizard;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;
using RentaZo.Utils.Gui;
using RentaZo.Common.Job;
using System.Linq;
using RentaZo.Common.Telemetry;
using Microsoft.Extensions.DependencyInjection;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;

namespace RentaZo.TranslationMemory.GUI.Import;

/// <summary>
/// Holds only static members and is reached through Import; being abstract, it is never
/// instantiated.
/// </summary>
public abstract class TMImportExecuter
{
    public static void Import(Form ownerForm, TMGlobalInfo info, TMImportSourceFormat sourceFormat, bool insideTMDirectEdit, bool showBackgroundTasksWindow, string serverURL = "", ProjectSettingInfos activeProjectInfos = null)
    {
        using OpenFileDialog dlg = new();
        dlg.Multiselect = true;
        dlg.InitialDirectory = UserApplicationData.Instance.DocumentPath;
        // A specific format gets a filter for that format plus an all-files entry. With All, the
        // filter lists each supported format and then one combined entry.
        if (sourceFormat != TMImportSourceFormat.All)
        {
            string importWhat;
            switch (sourceFormat)
            {
                case TMImportSourceFormat.CSV:
                    importWhat = RentaZoResourceManager.Instance.GetString("FileNameFilters.CSV") + " (*.csv)|*.csv";
                    break;
                case TMImportSourceFormat.TMX:
                    importWhat = RentaZoResourceManager.Instance.GetString("FileNameFilters.TMX") + " (*.tmx)|*.tmx";
                    break;
                // Any value other than CSV and TMX, including SdlTm, falls here and gets the SDLTM
                // filter.
                default:
                    importWhat = RentaZoResourceManager.Instance.GetString("FileNameFilters.SDLTM") + " (*.sdltm)|*.sdltm";
                    break;
            }

            var allFiles = RentaZoResourceManager.Instance.GetString("FileNameFilters.All") + " (*.*)|*.*";
            dlg.Filter = importWhat + "|" + allFiles;
        }
        else
        {
            dlg.Filter = RentaZoResourceManager.Instance.GetString("FileNameFilters.CSV") + " (*.csv)|*.csv|" +
                         RentaZoResourceManager.Instance.GetString("FileNameFilters.TSV") + " (*.txt, *.tsv)|*.txt;*.tsv|" +
                         RentaZoResourceManager.Instance.GetString("FileNameFilters.TMX") + " (*.tmx)|*.tmx|" +
                         RentaZoResourceManager.Instance.GetString("FileNameFilters.SDLTM") + " (*.sdltm)|*.sdltm|" +
                         RentaZoResourceManager.Instance.GetString("FileNameFilters.AllSupported") +
                         "|*.csv;*.txt;*.tsv;*.tmx;*.sdltm";
            // FilterIndex is one-based, so 5 selects the fifth entry, the combined all-supported
            // filter.
            dlg.FilterIndex = 5;
        }

        if (dlg.ShowDialog() != DialogResult.OK)
        {
            return;
        }
        else
        {
            // The folder of the first chosen file is stored before the read-only check, so it is
            // remembered even when the import is refused.
            UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(dlg.FileNames[0]);

            if (info.ReadOnly)
            {
                string message = RentaZoResourceManager.Instance.GetString("TM.ImportToReadOnly");
                MessageBox.Show(ownerForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (dlg.FileNames.Length == 1)
            {
                var fileToImport = dlg.FileName;
                var extension = Path.GetExtension(fileToImport).ToLower(CultureInfo.InvariantCulture);
                // The format comes from the extension, not from the chosen filter. .tmx and .sdltm
                // map to their formats, and every other extension, including .txt and .tsv, goes
                // to the CSV parser. Lowercasing makes ".TMX" match as well. showLangs is passed
                // as true, so a TMX import shows its language dialog.
                sourceFormat = extension == ".tmx"
                    ? TMImportSourceFormat.TMX
                    : extension == ".sdltm"
                        ? TMImportSourceFormat.SdlTm
                        : TMImportSourceFormat.CSV;
                import(ownerForm, info, sourceFormat, fileToImport, true, insideTMDirectEdit,
                    showBackgroundTasksWindow);
            }
            else
            {
                // Several files skip extension detection entirely; the batch wizard handles them.
                batchImport(ownerForm, info, dlg.FileNames, serverURL, activeProjectInfos, insideTMDirectEdit,
                    showBackgroundTasksWindow);
            }
        }
    }

    /// <summary>
    /// Wraps the WinForms owner into an IParentForm, the type the parsers and job executer take.
    /// </summary>
    private static void import(Form ownerForm, TMGlobalInfo info, TMImportSourceFormat sourceFormat, string fileToImport, bool showLangs, bool insideDirectEdit, bool showBackgroundTasksWindow)
    {
        import(ParentForm.CreateParentForm(ownerForm), info, sourceFormat, fileToImport, showLangs, insideDirectEdit,
            showBackgroundTasksWindow);
    }

    private static void import(IParentForm ownerForm, TMGlobalInfo info, TMImportSourceFormat sourceFormat, string fileToImport, bool showLangs, bool insideDirectEdit, bool showBackgroundTasksWindow)
    {
        try
        {
            // Without an owner, the parent form registered for the current thread is used.
            if (ownerForm == null)
            {
                ownerForm = ThreadParentFormHelper.CurrentThreadsParentForm;
            }

            ITMParser cp;
            switch (sourceFormat)
            {
                case TMImportSourceFormat.TMX:
                    // silentMode is the inverse of showLangs, so the TMX language selection dialog
                    // appears only when showLangs is true.
                    cp = new TMTmxParserWithImportSettingsForm(info, TMFunctions.GetMetaScheme(info), fileToImport,
                        !showLangs, ownerForm);
                    break;
                case TMImportSourceFormat.CSV:
                    cp = new TMCsvParserWithImportSettingsForm(info, fileToImport,
                        ProjectTMManager.Instance.EntryInfo.UserName);
                    break;
                case TMImportSourceFormat.SdlTm:
                    cp = new TMSdltmParserWithNotExactLangaugeMatchForm(info, fileToImport,
                        ProjectTMManager.Instance.EntryInfo.UserName);
                    break;
                default:
                    // This is thrown inside the try, so the general handler below rethrows it
                    // wrapped.
                    throw new Exception("Branch not handled.");
            }

            // A false result from Init ends the import with no message.
            if (!cp.Init())
            {
                return;
            }

            // The check runs after Init, so any setup dialog has already been shown before this
            // memory type is rejected. The exception is then wrapped by the general handler.
            if (info.TMType == TMType.MultilingualMergingMemory)
                throw new NotSupportedException("This operation is not supported for Language Terminal resources.");

            TMImporterBase<IGuiContextProgressForm> importer;
            // The importer only differs by where the memory lives; both receive the same file and
            // parser.
            if (!info.IsLocal())
            {
                importer = new RemoteTMImporter(info, fileToImport, cp);
            }
            else
            {
                importer = new LocalTMImporter(info, fileToImport, cp);
            }

            // Inside direct edit the job runs with a plain progress form; otherwise it uses the
            // hideable progress, optionally showing the background tasks window.
            if (insideDirectEdit)
                ClientJobExecuter.ExecuteWithProgressForm(importer, ownerForm, false, false);
            else
                ClientJobExecuter.ExecuteWithHideableProgress(importer, ownerForm, showBackgroundTasksWindow, true);
        }
        catch (ExclusionException)
        {
            // Both exclusion exception types end with the same localized warning and are
            // swallowed, so the caller sees a normal return. These handlers must precede the
            // general one.
            var message = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMImportTMXFailedExclusion.Text");
            var caption = AppDefines.AppName;
            MessageBox.Show(
                ownerForm,
                message,
                caption,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
        catch (TMExclusionException)
        {
            var message = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMImportTMXFailedExclusion.Text");
            var caption = AppDefines.AppName;
            MessageBox.Show(
                ownerForm,
                message,
                caption,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
        catch (Exception e)
        {
            // Every other failure, including the two exceptions thrown above, is rethrown as
            // RentazoAppException with a localized message and the original as its inner
            // exception.
            var messageDuringProcess =
                RentaZoResourceManager.Instance.GetString("TranslationMemory.TMXImporter.Import.Text");
            var ex = new RentazoAppException(messageDuringProcess, e);
            throw ex;
        }
    }

    private static void batchImport(Form ownerForm, TMGlobalInfo info, string[] fileNames, string serverURL,
        ProjectSettingInfos activeProjectInfos, bool insideDirectEdit, bool showBackgroundTasksWindow)
    {
        // The view model receives all file names and the caller's context; the user's choices are
        // read back from it after the dialog closes.
        BatchImportWizardViewModel viewModel =
            new BatchImportWizardViewModel(fileNames, info, serverURL, insideDirectEdit, activeProjectInfos);
        BatchImportWizardView view = new BatchImportWizardView(viewModel);
        if (ownerForm != null)
        {
            // WindowInteropHelper makes the WinForms form the owner of the WPF wizard window by
            // its handle.
            new System.Windows.Interop.WindowInteropHelper(view).Owner = ownerForm.Handle;
        }

        var dialogResult = view.ShowDialog();
        // ShowDialog returns a nullable bool; only an explicit true starts the job, so false or
        // null count as cancel.
        if (dialogResult.HasValue && dialogResult.Value)
        {
            // The server URL and import mode are read from the wizard's start page rather than
            // from the serverURL argument.
            var job = new TMBatchImportExecuter<IGuiContextOwnerForm>(viewModel.StartPageViewModel.ServerUrl,
                viewModel.StartPageViewModel.ImportMode, viewModel.TMFilesListViewModel.GetFinalModels());
            // Same progress choice as the single-file path.
            if (insideDirectEdit)
                ClientJobExecuter.ExecuteWithProgressForm(job, ownerForm, false, false);
            else
                ClientJobExecuter.ExecuteWithHideableProgress(job, ownerForm, showBackgroundTasksWindow, true);
        }
    }
}
