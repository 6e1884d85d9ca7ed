/*
 * Imports documents into the project, re-imports a single document, removes documents and
 * packages, and renders the progress text and tooltip shown in the status bar. Each import entry
 * point builds a LocalImportController, sets its source files, base path and options, and passes
 * it to executeImportJob. RemoveDocuments checks whether any selected document is included in a
 * view, then runs a RemoveTranslationsDocumentJob and auto-saves; RemoveDocument does the cleanup
 * for one document. The status bar code shares the translationDocActive flag and the document
 * progress fields: setting TranslationDocActive calls UpdateStatusBarText, which always finishes
 * by rebuilding the tooltip through SetStatusbarTooltip.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.MonolingualReview;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.TranslationsTab;
using RentaZo.Translation;
using RentaZo.Translation.Versioning;
using Bridarix.Utils;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Project
{

    public partial class ProjectDocument : ProjectDocumentBase,
        IRentaZoProject, IProjectDiscussionContext, IAddTermSource, IHandoffImportProjectContext
    {
        #region Import and export

        /// <summary>
        /// Import document with the manual import dialog plus import dialog
        /// </summary>
        public void ImportDocumentWithOptions( Form owner )
        {
            // Creates the project's storage database on first use when no storage service is set
            // yet, so the import job below always has one to write into.
            if ( StorageService == null )
            {
                StorageService = RentaZo.Translation.Storage.SqlCeStorageService.CreateDatabase(ProjectDirectory, ProjectGuid, GetTranslationDocumentProjectContext());
            }

            try
            {
                // The documents-list refresh event stays suspended for the whole import; the
                // finally block resumes it even when the controller or the job throws, so the
                // event is never left suspended.
                GUIChangeTracker.Instance.SuspendEvent( GUIRefreshCategories.MainWindowUpdateDocumentsList );
                TranslationDocImportExport.LocalImportController controller = new TranslationDocImportExport.LocalImportController( this, null );
                // Setting this flag makes the controller show its import configuration form before
                // importing.
                controller.ShowImportConfigForm = true;

                executeImportJob( controller, parentForm );
            }
            finally
            {
                GUIChangeTracker.Instance.ResumeEvent( GUIRefreshCategories.MainWindowUpdateDocumentsList );
            }
        }

        /// <summary>
        /// Import a folder structure and display the ImportFolderStructure dialog after the folder selection.
        /// </summary>
        /// <param name="owner"></param>
        public void ImportDocumentFolderStructure( Form owner )
        {
            // A set, so that several filter configurations with the same extension yield a single
            // pattern.
            var extensionList = new HashSet<string>();
            // Determine supported file extension from templates. Config is based on file path/name, not on the file content so it is static content.
            if ( TemplateManager.ParentTemplate != null )
            {
                foreach ( var templateConfig in TemplateManager.ParentTemplate.ProjectLightResorces.FilterConfigurations )
                {
                    string fileExtension = System.IO.Path.GetExtension( templateConfig.PathOrFileNameRule );
                    if ( !string.IsNullOrEmpty( fileExtension ) && ( !fileExtension.Contains( "*" ) || fileExtension == ".*" ) && !fileExtension.Contains( "?" ) )
                    {
                        // Lowercasing folds ".DOCX" and ".docx" into one "*.docx" entry.
                        extensionList.Add( string.Format( "*{0}", fileExtension.ToLower() ) );
                    }
                }
            }
            // Empty when there is no parent template, so the form then receives no extension
            // patterns.
            var extensions = extensionList.ToList();

            // Show the ImportFolderStructure dialog and pass the export path rule and files.
            using ( var form = new ImportFolderStructureForm( ProjectFolderExportPathRule, extensions ) )
            {
                // The form gets the source paths of all documents already in the project.
                form.AddProjectFiles( TranslationInfos.Select( p => p.SourceFilePath ) );
                // On cancel nothing is suspended or imported; the using block disposes the form.
                if ( form.ShowDialog( parentForm ) != DialogResult.OK )
                {
                    return;
                }

                try
                {
                    GUIChangeTracker.Instance.SuspendEvent( GUIRefreshCategories.MainWindowUpdateDocumentsList );
                    TranslationDocImportExport.LocalImportController controller = new TranslationDocImportExport.LocalImportController( this, null );
                    // The controller takes the export path rule, root folder and file list chosen
                    // in the form, so files are imported relative to that folder.
                    controller.ExportPathRule = form.SelectedExportPathRule;
                    controller.BasePath = form.SelectedFolder;
                    controller.SourceFiles = form.ImportableFiles.ToArray();
                    controller.ShowImportConfigForm = true;

                    executeImportJob( controller, parentForm );
                }
                finally
                {
                    GUIChangeTracker.Instance.ResumeEvent( GUIRefreshCategories.MainWindowUpdateDocumentsList );
                }
            }
        }

        /// <summary>
        /// Performs a targeted re-import for the specified document. Asks for some confirmation first.
        /// </summary>
        internal void ReimportDocument( TranslationDocDisplayedRecord selectedDoc )
        {
            // Re-imports only the first document info of the displayed record, so the record must
            // hold at least one.
            ReimportDocument( selectedDoc.TranslationDocInfos[ 0 ] );
        }


        /// <summary>
        /// Performs a targeted re-import for the specified document. Asks for some confirmation first.
        /// </summary>
        internal void ReimportDocument( ProjectTranslationDocumentInfo docInfo )
        {
            // Documents that are included in a view or belong to a handoff cannot be re-imported;
            // the user gets an information message and nothing changes.
            if ( IsTranslationDocumentIncludedInView( docInfo.DocumentGuid ) || IsDocumentPartOfHandoff( docInfo ) )
            {
                MessageBox.Show( parentForm, RentaZoResourceManager.Instance.GetString( "Project.ReimportTranslation.NotAllowedInView.Text" ),
                    RentaZoResourceManager.Instance.GetString( "Project.ReimportTranslation.NotAllowedInView.Caption" ),
                    MessageBoxButtons.OK, MessageBoxIcon.Information );
                return;
            }

            // Counts the project documents sharing this document's multi-document group id; when
            // more than one exists, the re-import touches the other group members too, so the user
            // must confirm and No aborts.
            if ( TranslationInfos.Count( x => x.DocumentInfo.StaticInfo.MultiDocGroupId == TranslationInfos[ docInfo.DocumentGuid ].DocumentInfo.StaticInfo.MultiDocGroupId ) > 1 )
            {
                if ( MessageBox.Show( parentForm, RentaZoResourceManager.Instance.GetString( "Project.ReimportTranslation.MultiDocGroup.Text" ),
                    RentaZoResourceManager.Instance.GetString( "Project.ReimportTranslation.MultiDocGroup.Caption" ),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.No )
                {
                    return;
                }
            }

            string sourceFile = null;
            // When the original source file still exists, Yes re-imports that same file, No lets
            // the user pick another one and Cancel aborts; when it is missing, the user must pick
            // a file.
            if ( File.Exists( docInfo.SourceFilePath ) )
            {
                switch ( MessageBox.Show( parentForm, RentaZoResourceManager.Instance.GetString( "Project.ReimportTranslation.SameFile.Text" ),
                    RentaZoResourceManager.Instance.GetString( "Project.ReimportTranslation.SameFile.Caption" ),
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question ) )
                {
                    case DialogResult.Yes: sourceFile = docInfo.SourceFilePath; break;
                    case DialogResult.No:
                        sourceFile = browseFileToImport();
                        if ( sourceFile == null )
                        {
                            return;
                        }
                        else
                            break;
                    case DialogResult.Cancel: return;
                }
            }
            else
            {
                sourceFile = browseFileToImport();
                if ( sourceFile == null ) return;
            }

            // When the file was not imported with a folder structure, the controller is told to
            // re-evaluate the export path during the re-import.
            bool fileIsImportedInFolderStructure = ExportPathHelper.IsImportedWithFolderStructure( sourceFile, docInfo.DocumentInfo, this, RelativePathBase, ProjectFolderExportPathRule );

            // The match hint is keyed by the chosen file. Its candidate guids are every document
            // in the same multi-document group or the same language-independent group. Its
            // languages depend on the view: with no current target language, each project language
            // that has such a group document, e.g. languages de, fr and it with group documents in
            // de and fr give {de, fr}; with one language selected, only this document's own target
            // language.
            var controller = new TranslationDocImportExport.LocalImportController( this, null )
            {
                ShowImportConfigForm = true,
                ReimportExportPathReEvaluate = !fileIsImportedInFolderStructure,
                SourceFiles = new string[] { sourceFile },
                BasePath = Path.GetDirectoryName( sourceFile ),
                ReimportMatchHints =
                {
                    { sourceFile,
                        new TranslationDocImportExport.ProjectImportControllerBase.ReimportMatchHint(
                            TranslationInfos.Where( d => d.DocumentInfo.StaticInfo.MultiDocGroupId == docInfo.DocumentInfo.StaticInfo.MultiDocGroupId || d.DocumentInfo.StaticInfo.LangIndependentGroupId == docInfo.DocumentInfo.StaticInfo.LangIndependentGroupId )
                                .Select( d => d.DocumentGuid ),
                            CurrentTargetLangCode == null
                                ? TargetLangCodes.Where( l => TranslationInfos.Any( d =>
                                    d.TargetLangCode == l &&
                                    ( d.DocumentInfo.StaticInfo.MultiDocGroupId == docInfo.DocumentInfo.StaticInfo.MultiDocGroupId || d.DocumentInfo.StaticInfo.LangIndependentGroupId == docInfo.DocumentInfo.StaticInfo.LangIndependentGroupId ) ) ).Distinct().ToArray()
                                : new string[] { docInfo.TargetLangCode } ) }
                }
            };

            executeImportJob( controller, parentForm );
        }


        private string browseFileToImport()
        {
            // Single-select dialog, so a valid result has exactly one entry.
            string[] filenames = GetImportableFileNames.ShowOpenFileDialogAndGetFileNames( parentForm, multiSelect: false );
            // Returns null on cancel or for any result other than one file; every caller treats
            // null as abort.
            if ( filenames == null || filenames.Length != 1 ) return null;
            return filenames[ 0 ];
        }


        /// <summary>
        /// Removes a series of document translations from the project
        /// </summary>
        public void RemoveDocuments( ProjectTranslationDocumentInfo[] tdis, bool runAutomatedActions, bool deleteChildDocuments = true )
        {
            // A null or empty array is a no-op: no job runs, no status change is raised and
            // nothing is saved.
            if ( tdis == null || tdis.Length == 0 ) return;

            // A single document included in a view is refused outright; for several documents the
            // user is only asked, and Yes passes the whole array to the job, including the
            // documents included in views.
            if ( tdis.Length == 1 )
            {
                if ( IsTranslationDocumentIncludedInView( tdis[ 0 ].DocumentGuid ) )
                {
                    MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl( parentForm, string.Format( RentaZoResourceManager.Instance.GetString( "Project.RemoveTranslation.InlcudedInView" ), tdis[ 0 ].Name ),
                        AppDefines.AppName, MessageBoxButtons.OK,
                        MessageBoxIcon.Hand );
                    return;
                }
            }
            else
            {
                if ( tdis.Any( tdi => IsTranslationDocumentIncludedInView( tdi.DocumentGuid ) ) )
                {
                    if ( MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl( parentForm, RentaZoResourceManager.Instance.GetString( "Project.RemoveTranslation.InlcudedInViewMultiple" ), AppDefines.AppName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question ) != DialogResult.Yes )
                        return;
                }
            }

            // The job runs with a progress form that appears only after a delay; the status change
            // notification and the auto-save follow the job.
            RemoveTranslationsDocumentJob removeDocumentJob = new RemoveTranslationsDocumentJob( this, tdis, runAutomatedActions, deleteChildDocuments );
            ClientJobExecuter.ExecuteWithDelayedProgressForm( removeDocumentJob, parentForm );
            OnTranslationStatusChanged();
            AutoSave();
        }

        public bool RemoveDocument( ProjectTranslationDocumentInfo tdi )
        {
            // View documents skip the version history, review session and folder cleanup below;
            // they are closed, dropped from ViewInfos, deleted from storage and reported to the
            // handoff info.
            if ( tdi.IsView ) // extension view document
            {
                safeCloseTranslationDocument( tdi.Document ); // make sure we uninit the Document object and such

                ViewInfos.Remove( tdi );

                // remove from database
                StorageService.DeleteDocument( tdi.DocumentInfo );
                HandoffInfo.OnProjectChanged();
                return true;
            }

            // Returns false without closing or deleting anything, so callers can tell that the
            // document was kept.
            if ( IsTranslationDocumentIncludedInView( tdi.DocumentGuid ) ) return false;

            // Diff views and the resolve-errors tab that show this document are closed before the
            // document object itself is closed.
            CloseAllVersionDifViewsForDocument( tdi );
            CloseResolveErrorsTabIfDocumentHasContentInIt( tdi );

            safeCloseTranslationDocument( tdi.Document ); // make sure we uninit the Document object and such

            // First, remove (any) version history for the document which is about to
            // be deleted. (We remove the history before the document itself in order
            // to make sure that we won't leave any dangling history behind should something
            // with the docs go wrong midway removing the document)
            string versionStoreDir = LocalVersionHandler.GetVersionStoreDir( ProjectDirectory, tdi.DocumentGuid );
            if ( Directory.Exists( versionStoreDir ) )
            {
                IOHelper.DeleteDirectoryRetry( versionStoreDir, recursive: true );
            }

            // Checking MR sessions should be binded to the document
            // If there is any session to close it.
            if ( MonoLingReviewSessionsManager.Sessions.Any( s => s.DocumentGuid.Equals( tdi.DocumentGuid ) ) )
            {
                // check whether monolingualreview window is opened.
                InvokeHelper.SyncInvoke( documentControl,
                    () =>
                    {
                        // Closes at most one monolingual review window for the document, since the
                        // loop breaks after the first match; the session is then deleted whether
                        // or not a window was open.
                        foreach ( Document doc in MainWindowManager.Instance.Documents )
                        {
                            var mdoc = doc as MonolingReviewDocument;
                            if ( mdoc != null )
                            {
                                if ( mdoc.DocumentGuid.Equals( tdi.DocumentGuid ) )
                                {
                                    ClientApplication.Instance.WindowManager.OnCloseDocument( mdoc );
                                    break;
                                }
                            }
                        }

                        //delete the session for that TransDoc
                        MonoLingReviewSessionsManager.DeleteSession( tdi.DocumentGuid, _monoLingReviewCorpusManager );
                        // update command ui, otherwise the saving time display will be changed and make some trouble
                        DocumentControl.UpdateCommandUIPublic();
                    }
                    );
            }

            // remove from database (this will remove
            // the translation document under the store)
            StorageService.DeleteDocument( tdi.DocumentInfo );
            // The document leaves TranslationInfos only after its storage is deleted, and the
            // check below then looks only at the remaining documents.
            TranslationInfos.Remove( tdi );

            // Several documents can share one storage directory name, so the storage and preview
            // folders are deleted only when no remaining document uses the same name, e.g. with
            // two documents on one name the first removal keeps the folders and the second deletes
            // them.
            if ( !TranslationInfos.Any( ptdi => ptdi.DocumentInfo.StaticInfo.StorageDirectoryName == tdi.DocumentInfo.StaticInfo.StorageDirectoryName ) )
            {
                if ( Directory.Exists( tdi.DocumentInfo.GetDocumentStorageDirectoryPath( ProjectDirectory ) ) )
                {
                    IOHelper.DeleteDirectoryRetry( tdi.DocumentInfo.GetDocumentStorageDirectoryPath( ProjectDirectory ), recursive: true );
                }

                if ( Directory.Exists( tdi.DocumentInfo.GetPreviewDirectoryPath( ProjectDirectory ) ) )
                {
                    IOHelper.DeleteDirectoryRetry( tdi.DocumentInfo.GetPreviewDirectoryPath( ProjectDirectory ), recursive: true );
                }
            }

            // Reports the change to the handoff info after storage and folders are cleaned up.
            HandoffInfo.OnProjectChanged();
            return true;
        }

        /// <summary>
        /// 1. Bug #49831 - With originals in a project, FileUnpackingAndNameModificationManager.FileNameModificationHints cannot be filled on import, because no packages are present.
        /// After deleting the package wich provides the function with the documents, and using a filter file, executing the filter opens a save dialog for each file in the package.
        /// => Remove the unusable artificial packages from the project on package removal.
        /// 
        /// 2. Bug #30951 - Multi-step Project - artificial package and pigstiy item remains after deletion
        /// Remove the removed package CurrentPath information.
        /// </summary>
        public void RemovePackages( IReadOnlyCollection<Guid> packageIdsToRemove )
        {
            // Documents without a package id are never selected; the matching ones are removed
            // with automated actions enabled and, by default, with their child documents.
            ProjectTranslationDocumentInfo[] tdis = TranslationInfos.Where( tdi => tdi.PackageId.HasValue && packageIdsToRemove.Contains( tdi.PackageId.Value ) )
                                                                    .ToArray();
            RemoveDocuments( tdis, true );

            // Entries are dropped from both the original and the artificial package lists before
            // the package details are saved, so neither list keeps a removed package.
            originalPackageDetails.RemoveAll( p => packageIdsToRemove.Contains( p.PackageId ) );
            artificialPackageDetails.RemoveAll( p => packageIdsToRemove.Contains( p.PackageId ) );

            SaveProjectPackageDetails();
        }
        #endregion

        /// <summary>
        /// Write-only; assigning the same value again does not refresh the status bar.
        /// </summary>
        public bool TranslationDocActive
        {
            set
            {
                if ( value != translationDocActive )
                {
                    translationDocActive = value;
                    UpdateStatusBarText();
                }
            }
        }

        /// <summary>
        /// With a translation document active, the text combines the language, the project progress
        /// for that language and the document progress; if the active window is not a
        /// TranslationDocument, the text is left unchanged and lang stays empty. With the project
        /// active, the text shows either the overall percent or the percent of the selected
        /// language, and the command UI is refreshed too.
        /// </summary>
        public void UpdateStatusBarText()
        {
            string lang = "";
            TranslationDocument aDoc = null;
            if ( translationDocActive )
            {
                aDoc = MainWindowManager.Instance.ActiveDocument as TranslationDocument;
                if ( aDoc != null )
                {
                    // is a translation doc active?
                    string textTemplate = RentaZoResourceManager.Instance.GetTrickyString( "StatusBar.ProjectDocumentProgress" );

                    lang = aDoc.TargetLangCode;
                    RoleProgressInfo langProgress = GetProjectLanguageProgress( lang );
                    string progressText = GetProgressText( langProgress );

                    string docProgressText;
                    // Until the document progress is initialized, a default placeholder is shown
                    // instead of the document values.
                    if ( docProgressInitialized )
                        docProgressText = GetDocumentProgressText();
                    else
                        docProgressText = GetDefaultProgressText();

                    string progressString = string.Format( textTemplate, lang, progressText, docProgressText );
                    StatusbarHelper.UpdateStatusStripItemText( statusStripItemProgress, progressString );
                }
            }
            else
            {
                // project doc active then
                string progressString;
                // A null current target language means all project languages are shown.
                if ( currentTargetLang == null )
                {
                    // all languages
                    string textTemplate = RentaZoResourceManager.Instance.GetTrickyString( "StatusBar.ProjectProgressAllLangs" );

                    // The cast to int drops any fraction rather than rounding it.
                    int projectPercent = (int)GetProjectProgressPercent();
                    progressString = string.Format( textTemplate, GetPercentText( projectPercent ) );
                }
                else
                {
                    string textTemplate = RentaZoResourceManager.Instance.GetTrickyString( "StatusBar.ProjectProgressOneLang" );

                    lang = currentTargetLang.LangCode;
                    RoleProgressInfo langProgress = GetProjectLanguageProgress( lang );
                    progressString = string.Format( textTemplate, lang,
                        GetPercentText( langProgress.Percent ) );
                }
                StatusbarHelper.UpdateStatusStripItemText( statusStripItemProgress, progressString );

                // Update the command-UI in the right part, as we have the opportunity:
                if ( DocumentControl != null )
                {
                    DocumentControl.UpdateCommandUiRelatedToDocSelection();
                }
            }

            // The tooltip is rebuilt in every case, with an empty language when all languages are
            // shown or no translation document was found.
            SetStatusbarTooltip( lang, aDoc );
        }


        private string GetDocumentProgressText()
        {
            // An empty document shows "-" instead of counts.
            if ( !docProgressEmpty )
            {
                return GetProgressText( docOverallProgress );
            }
            return "-";
        }

        private void SetStatusbarTooltip( string lang, TranslationDocument translationDocument )
        {
            StringBuilder hintText = new StringBuilder();
            if ( translationDocActive )
            {
                // For a PM in an online project, the tooltip gets per-role project progress for
                // the language plus the calculation mode. A role counts as assigned when any
                // project document, in any language, has it assigned, e.g. "Proj (de) - TR: 10/20
                // (50%) R1: – R2: –".
                if ( UserIsPMInOnlineProject )
                {
                    RoleProgressInfo transProgress = GetProjectLanguageRoleProgress( lang, (ushort)1000 );
                    RoleProgressInfo rev1Progress = GetProjectLanguageRoleProgress( lang, (ushort)2000 );
                    RoleProgressInfo rev2Progress = GetProjectLanguageRoleProgress( lang, (ushort)3000 );

                    bool transAssigned = false, rev1Assigned = false, rev2Assigned = false;
                    foreach ( var tdiToCheck in TranslationInfos )
                    {
                        if ( tdiToCheck.IsTranslatorAssigned )
                            transAssigned = true;

                        if ( tdiToCheck.IsReviewer1Assigned )
                            rev1Assigned = true;

                        if ( tdiToCheck.IsReviewer2Assigned )
                            rev2Assigned = true;
                    }

                    string projectLeangTransText = GetRoleProgressText( transProgress, transAssigned );
                    string projectLeangRev1Text = GetRoleProgressText( rev1Progress, rev1Assigned );
                    string projectLeangRev2Text = GetRoleProgressText( rev2Progress, rev2Assigned );
                    hintText.AppendLine( $"Proj ({lang}) - TR: {projectLeangTransText} R1: {projectLeangRev1Text} R2: {projectLeangRev2Text}" );
                    hintText.AppendLine();

                    // Document role lines appear only for non-view documents whose progress is
                    // initialized; a role is shown when it is assigned in the document or already
                    // has completed units.
                    if ( translationDocument != null && !translationDocument.IsView && docProgressInitialized )
                    {
                        var assignedRoles = translationDocument.Accessor.RolesAssigned();
                        string docLangTransText = GetRoleProgressText( docTranslatorProgress, assignedRoles[ (ushort)1000 ] || docTranslatorProgress.Completed > 0 );
                        string docLangRev1Text = GetRoleProgressText( docReviewer1Progress, assignedRoles[ (ushort)2000 ] || docReviewer1Progress.Completed > 0 );
                        string docLangRev2Text = GetRoleProgressText( docReviewer2Progress, assignedRoles[ (ushort)3000 ] || docReviewer2Progress.Completed > 0 );
                        hintText.AppendLine( $"Doc -  TR: {docLangTransText} R1: {docLangRev1Text} R2: {docLangRev2Text}" );
                        hintText.AppendLine();
                    }

                    hintText.AppendLine( GetProgressCalculationModeMessageForPm() );
                }
                else
                {
                    // Users who are not PMs see only the calculation mode message.
                    hintText.AppendLine( GetProgressCalculationModeMessage() );
                }
            }
            else
            {
                int projectPercent = (int)GetProjectProgressPercent();

                // With one target language, the tooltip shows the project percent and the mode;
                // with several, it shows one line per language, e.g. "de: 40%", "fr: n/a", then a
                // separator and the total.
                if ( TargetLangCodes.Count == 1 )
                {
                    if ( !translationDocActive )
                    {
                        hintText.AppendLine( "Project: " + GetPercentText( projectPercent ) );
                        hintText.AppendLine();
                        hintText.AppendLine( GetProgressCalculationModeMessageForPm() );
                    }
                }
                else
                {
                    foreach ( string targetLang in TargetLangCodes )
                    {
                        RoleProgressInfo langProgress = GetProjectLanguageProgress( targetLang );
                        hintText.AppendLine( targetLang + ": \t\t" + GetPercentText( langProgress.Percent ) );
                    }
                    hintText.AppendLine( "----------------------------" );
                    hintText.Append( "Total:\t\t" + GetPercentText( projectPercent ) );
                    hintText.AppendLine();
                    hintText.AppendLine();
                    hintText.AppendLine( GetProgressCalculationModeMessageForPm() );
                }
            }

            statusStripItemProgress.ToolTipText = hintText.ToString();
        }

        private string GetDefaultProgressText()
        {
            // Builds an empty progress record and formats it like real progress, so the
            // placeholder follows the PM and non-PM layouts.
            return GetProgressText( new RoleProgressInfo( 0, 0, -1 ) );
        }

        /// <summary>
        /// Users who are not PMs get counts and percent, e.g. 12 of 40 done at 30 percent gives
        /// "12/40 (30%)"; PMs get only the percent text.
        /// </summary>
        private string GetProgressText( RoleProgressInfo progress )
        {
            string percentText = GetPercentText( progress.Percent );
            if ( !UserIsPMInOnlineProject )
            {
                return string.Format( "{0}/{1} ({2})", progress.Completed, progress.All, percentText );
            }
            else
            {
                return percentText;
            }
        }

        /// <summary>
        /// Shows a dash when there is no progress or when the role is unassigned and nothing is
        /// completed; otherwise counts and percent, e.g. "3/10 (30%)".
        /// </summary>
        private static string GetRoleProgressText( RoleProgressInfo progress, bool isAssigned )
        {
            if ( progress == null )
                return "–";

            if ( !isAssigned && progress.Completed <= 0 )
                return "–";

            return $"{progress.Completed}/{progress.All} ({progress.Percent}%)";
        }

        private string GetPercentText( int percent )
        {
            // -1 marks a percent that cannot be given and shows as "n/a"; every other value prints
            // as a number with a percent sign.
            if ( percent == -1 )
            {
                return "n/a";
            }
            else
            {
                return string.Format( "{0}%", percent );
            }
        }

        /// <summary>
        /// Uses the PM resource keys; a calculation mode outside the three handled ones throws
        /// NotSupportedException, which escapes the tooltip update.
        /// </summary>
        private static string GetProgressCalculationModeMessageForPm()
        {
            string message;
            switch ( UserApplicationData.Instance.ProgressCalculationMode )
            {
                case ProgressCalculationMode.Segments:
                    message = RentaZoResourceManager.Instance.GetTrickyString( "StatusBar.PM.ProgressCalculationMode.Segments" );
                    break;
                case ProgressCalculationMode.Words:
                    message = RentaZoResourceManager.Instance.GetTrickyString( "StatusBar.PM.ProgressCalculationMode.Words" );
                    break;
                case ProgressCalculationMode.Characters:
                    message = RentaZoResourceManager.Instance.GetTrickyString( "StatusBar.PM.ProgressCalculationMode.Chars" );
                    break;
                default:
                    throw new NotSupportedException( "Not supported calculation mode." );
            }

            return message;
        }

        /// <summary>
        /// Same mapping as the PM variant but with the non-PM resource keys, and it throws the same
        /// way on an unknown mode.
        /// </summary>
        private static string GetProgressCalculationModeMessage()
        {
            string message;
            switch ( UserApplicationData.Instance.ProgressCalculationMode )
            {
                case ProgressCalculationMode.Segments:
                    message = RentaZoResourceManager.Instance.GetTrickyString( "StatusBar.ProgressCalculationMode.Segments" );
                    break;
                case ProgressCalculationMode.Words:
                    message = RentaZoResourceManager.Instance.GetTrickyString( "StatusBar.ProgressCalculationMode.Words" );
                    break;
                case ProgressCalculationMode.Characters:
                    message = RentaZoResourceManager.Instance.GetTrickyString( "StatusBar.ProgressCalculationMode.Chars" );
                    break;
                default:
                    throw new NotSupportedException( "Not supported calculation mode." );
            }

            return message;
        }

    }

}
