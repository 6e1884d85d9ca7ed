/*
 * Binds the application's commands to handler methods and implements the clipboard and
 * file-location actions for the documents selected in a server project's document list.
 * InitCommandTable registers every command once, each through a lambda that usually hands a
 * handler method to executeCommand, and many are also tied to a context-menu item field declared
 * below. The copy handlers read the current selection through GetSelectedDocuments and put one
 * value per document on the clipboard. handleOpenLocation turns the selection into parent folders,
 * ranks them by how many selected documents they hold, and opens at most five of them in Windows
 * Explorer.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Job;
using RentaZo.Common.Resources;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.DocConverterConfiguration;
using RentaZo.ActivatorGUI;
using RentaZo.MonolingualReview;
using RentaZo.Muse.Common;
using RentaZo.Muse.GUI;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.TranslationMemory;
using RentaZo.Project;
using RentaZo.Project.Logic;
using RentaZo.ReferenceDocuments;
using RentaZo.Security.Model;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.GUI;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Windows.Forms;

namespace RentaZo.Project
{
    /// <summary>
    ///   Source files control for a server project.
    /// </summary>
    internal partial class ServerProjectSourceFilesControl : CommandControl,
        IServerTranslationDocCommandHandler
    {
        /// <summary>
        /// A public field rather than an event, so any caller can assign it outright, replacing
        /// whatever delegate it held before.
        /// </summary>
        public AddPeopleClickedDelegate AddPeople;

        private string miroNexAddress;

        /// <summary>
        /// Each binding pairs an AppCommands entry with a lambda, so the handler runs only when the
        /// command fires, not while the table is built. The ContextMenu variant also takes a menu
        /// item field, whose value is read at the moment of this call, so the binding gets whatever
        /// item that field holds when InitCommandTable runs. The trailing false in the Handler
        /// variant is passed as given for every such binding here.
        /// </summary>
        protected override void InitCommandTable()
        {
            addCommandBindingWithHandler(AppCommands.WrapUp, () => executeCommand(handleWrapUp), false);

            addCommandBindingWithContextMenu(AppCommands.ImportDocument, () => executeCommand(handleImportDocument), tsmiImport);
            addCommandBindingWithContextMenu(AppCommands.ImportDocumentWithOptions, () => executeCommand(handleImportDocumentWithOptions), tsmiImportWithOptions);
            addCommandBindingWithHandler(AppCommands.ImportDocumentFolderStructure, () => executeCommand(handleImportDocumentFolderStructure), false);

            addCommandBindingWithContextMenu(AppCommands.ExportBilingual, () => executeCommand(handleExportBilingual), tsmiExportBilingual);
            addCommandBindingWithContextMenu(AppCommands.ExportDialog, () => executeCommand(handleExportDialog), tsmiExportDialog);
            addCommandBindingWithContextMenu(AppCommands.ExportStoredPath, () => executeCommand(handleExportStoredPath), tsmiExportStoredPath);
            addCommandBindingWithHandler(AppCommands.ExportLeverage, () => executeCommand(handleExportLeverage), false);
            addCommandBindingWithHandler(AppCommands.ExportTransitProject, () => executeCommand(handleExportTransitPackage), false);
            addCommandBindingWithHandler(AppCommands.ChangeExportPath, () => executeCommand(handleChangeExportPath), false);

            addCommandBindingWithContextMenu(AppCommands.ExportDocAsHTML, () => executeCommand(onExportToHTMLWithDefaults), tsmiExportToHTMLWithDefaults);
            addCommandBindingWithContextMenu(AppCommands.SpecifyExportSettings, () => executeCommand(handleExportToHtmlSpecifySettings), tsmiExportToHTMLSpecifySettings);

            // Unlike most bindings, this lambda returns true directly instead of passing a handler
            // to executeCommand.
            addCommandBindingWithHandler(AppCommands.ContentConnected, () => true, false);
            addCommandBindingWithHandler(AppCommands.GetChangesFromSource, () => executeCommand(handleGetChangesFromSource), false);
            addCommandBindingWithHandler(AppCommands.SendTranslationToSource, () => executeCommand(handleSendTranslationToSource), false);

            addCommandBindingWithHandler(AppCommands.AddCGJobsToProject, () => executeCommand(handleAddCGJobsToProject), false);
            addCommandBindingWithContextMenu(AppCommands.SendJobsToCG, () => executeCommand(handleSendJobsToCG), tsmiSendJobsToCG);
            // Remove is bound to a handler that takes either a translation document or a package,
            // and it is also offered on the context menu through tsmiRemove.
            addCommandBindingWithContextMenu(AppCommands.RemoveTranslationDocument, () => executeCommand(HandleRemoveTranslationDocumentOrPackage), tsmiRemove);
            addCommandBindingWithHandler(AppCommands.OpenInWebTrans, () => executeCommand(handleOpenInWebTrans), false);
            addCommandBindingWithHandler(AppCommands.DeliverProject, () => executeCommand(handleDeliver), false);

            addCommandBindingWithContextMenu(AppCommands.CopyFullPath, () => executeCommand(handleCopyFullPath), tsmiCopyFullPath);
            addCommandBindingWithContextMenu(AppCommands.CopyRelativePath, () => executeCommand(handleCopyRelativePath), tsmiCopyRelativePath);
            addCommandBindingWithContextMenu(AppCommands.CopyFileName, () => executeCommand(handleCopyFileName), tsmiCopyFileName);
            addCommandBindingWithContextMenu(AppCommands.OpenLocation, () => executeCommand(handleOpenLocation), tsmiOpenLocation);

            addCommandBindingWithContextMenu(AppCommands.ReimportDocument, () => executeCommand(handleReimportDocument), tsmiReimportDocument);

            addCommandBindingWithContextMenu(AppCommands.XTranslate, () => executeCommand(handleXTranslate), tsmiXTranslate);

            addCommandBindingWithContextMenu(AppCommands.Statistics, () => executeCommand(handleStatistics), tsmiStatistics);
            addCommandBindingWithHandler(AppCommands.LQAStatistics, () => executeCommand(handleLQAStatistics), false);
            addCommandBindingWithContextMenu(AppCommands.Slice, () => executeCommand(onSlice), tsmiSlice);

            addCommandBindingWithContextMenu(AppCommands.Assign, () => executeCommand(handleAssign), tsmiAssign);
            addCommandBindingWithContextMenu(AppCommands.AutoAssign, () => executeCommand(handleAutoAssign), tsmiAutoAssign);

            addCommandBindingWithContextMenu(AppCommands.InCountryReviewOpenReadonlyOnWeb, () => executeCommand(handleInCountryReviewOpenReadonlyOnWeb), tsmiInCountryReviewOpenReadonlyOnWeb);
            addCommandBindingWithContextMenu(AppCommands.InCountryReviewCopyUrl, () => executeCommand(handleInCountryReviewCopyUrl), tsmiInCountryReviewCopyUrl);
            addCommandBindingWithContextMenu(AppCommands.InCountryReviewEditConfig, () => executeCommand(handleInCountryReviewEditConfig), tsmiInCountryReviewEditConfig);
            addCommandBindingWithContextMenu(AppCommands.InCountryReviewEditConfigForRolesRev1, () => executeCommand(handleInCountryReviewEditConfigForRolesRev1), tsmiInCountryReviewEditConfigForRolesRev1);
            addCommandBindingWithContextMenu(AppCommands.InCountryReviewEditConfigForRolesRev2, () => executeCommand(handleInCountryReviewEditConfigForRolesRev2), tsmiInCountryReviewEditConfigForRolesRev2);

            addCommandBindingWithContextMenu(AppCommands.ChangeWorkflowStatus, () => executeCommand(handleChangeWorkflowStatus), tsmiChangeWorkflowStatus);
            addCommandBindingWithContextMenu(AppCommands.CreateDocSnapshot, () => executeCommand(handleCreateDocumentSnapshot), tsmiCreateSnapshot);
            addCommandBindingWithContextMenu(AppCommands.HistoryReports, () => executeCommand(handleHistoryReports), tsmiHistoryReports);
            addCommandBindingWithContextMenu(AppCommands.PreTranslateAll, () => executeCommand(handlePreTranslate), tsmiPreTranslate);
            addCommandBindingWithHandler(AppCommands.AsiaOnline, () => executeCommand(handleAsiaOnline), false);
            addCommandBindingWithContextMenu(AppCommands.CommitAll, () => executeCommand(handleConfirmAndUpdate), tsmiConfirmAndUpdateRows);
            // Like ContentConnected, this binding returns true without calling a handler, while
            // the two image-pack commands that follow do the actual export and import work.
            addCommandBindingWithContextMenu(AppCommands.ImagePack, () => true, tsmiImages);
            addCommandBindingWithContextMenu(AppCommands.ExportImageLocalizationPack, () => executeCommand(handleExportImageLocalizationPack), tsmiPrepareImageLocalizationPack);
            addCommandBindingWithContextMenu(AppCommands.ImportImageLocalizationPack, () => executeCommand(handleImportImageLocalizationPack), tsmiImportLocalizedImages);
            addCommandBindingWithHandler(AppCommands.ScopedLock, () => executeCommand(handleScopeLock), false);
            addCommandBindingWithHandler(AppCommands.UpdateFromBilingual, () => executeCommand(handleUpdateFromBilingual), false);

            addCommandBindingWithHandler(AppCommands.ImportHandoffUpdatePackage, () => executeCommand(handleImportHandoffPackage), false);

            addCommandBindingWithHandler(AppCommands.TestGettingChanges, () => executeCommand(handleTestGettingChanges), false);
        }

        private bool initialized = false;
        private ServerTranslationDocumentsView translationDocumentsView;
        /// <summary>
        /// These members are protected rather than private, so classes that derive from this one
        /// can read and change the project document, language mode, target language code and view
        /// model directly.
        /// </summary>
        protected ServerProjectDocument projectDocument;
        protected LanguageMode languageMode;
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Integration.ElementHost ehDocumentGrid;
        protected string currentTargetLangIsoCode;
        protected ServerTranslationDocumentsViewModel translationDocumentsViewModel;
        /// <summary>
        /// Starts false and stays false until code elsewhere sets it.
        /// </summary>
        protected bool wereOnlyDivisionsSelected = false;
        /// <summary>
        /// The context menu and its items are held as fields so InitCommandTable can pass them to
        /// the ContextMenu bindings. Items such as tsmiExpandCollapse, tsmiBaseProgressOn and
        /// tsmiWeightedCounts get no binding in that table.
        /// </summary>
        private ContextMenuStripEx contextMenuStrip;
        private ToolStripMenuItem tsmiExpandCollapse;
        private ToolStripMenuItem tsmiExpandAll;
        private ToolStripMenuItem tsmiCollapseAll;
        private ToolStripSeparator tss1;
        private ToolStripMenuItem tsmiRemove;
        private ToolStripMenuItem tsmiReimportDocument;
        private ToolStripMenuItem tsmiExportBilingual;
        private ToolStripMenuItem tsmiExportDialog;
        private ToolStripMenuItem tsmiExportStoredPath;
        private ToolStripMenuItem tsmiExportAsHTML;
        private ToolStripMenuItem tsmiExportToHTMLWithDefaults;
        private ToolStripMenuItem tsmiExportToHTMLSpecifySettings;
        private ToolStripSeparator tss2;
        private ToolStripMenuItem tsmiStatistics;
        private ToolStripMenuItem tsmiPreTranslate;
        private ToolStripMenuItem tsmiXTranslate;
        private ToolStripMenuItem tsmiConfirmAndUpdateRows;
        private ToolStripSeparator tss3;
        private ToolStripMenuItem tsmiSlice;
        private ToolStripMenuItem tsmiReconsolidate;
        private ToolStripMenuItem tsmiAssign;
        private ToolStripMenuItem tsmiAutoAssign;
        private ToolStripMenuItem tsmiInCountryReview;
        private ToolStripMenuItem tsmiInCountryReviewOpenReadonlyOnWeb;
        private ToolStripMenuItem tsmiInCountryReviewCopyUrl;
        private ToolStripMenuItem tsmiInCountryReviewEditConfig;
        private ToolStripMenuItem tsmiInCountryReviewEditConfigForRoles;
        private ToolStripMenuItem tsmiInCountryReviewEditConfigForRolesRev1;
        private ToolStripMenuItem tsmiInCountryReviewEditConfigForRolesRev2;
        private ToolStripMenuItem tsmiChangeWorkflowStatus;
        private ToolStripMenuItem tsmiCreateSnapshot;
        private ToolStripMenuItem tsmiHistoryReports;
        private ToolStripSeparator tss4;
        private ToolStripMenuItem tsmiImport;
        private ToolStripMenuItem tsmiImportWithOptions;
        private ToolStripSeparator tss5;
        private ToolStripMenuItem tsmiEnablePreviewForTranslations;
        private ToolStripMenuItem tsmiBaseProgressOn;
        private ToolStripMenuItem tsmiBaseProgressOnSegments;
        private ToolStripMenuItem tsmiBaseProgressOnWords;
        private ToolStripMenuItem tsmiBaseProgressOnCharacters;
        private ToolStripMenuItem tsmiImages;
        private ToolStripMenuItem tsmiPrepareImageLocalizationPack;
        private ToolStripMenuItem tsmiImportLocalizedImages;
        private ToolStripMenuItem tsmiWeightedCounts;
        private ToolStripMenuItem tsmiCopyPath;
        private ToolStripMenuItem tsmiCopyFullPath;
        private ToolStripMenuItem tsmiCopyRelativePath;
        private ToolStripMenuItem tsmiOpenLocation;
        private ToolStripMenuItem tsmiCopyFileName;
        private ToolStripMenuItem tsmiSendJobsToCG;

        /// <summary>
        /// Copies the FullPath of every selected document, one per line, in the order
        /// GetSelectedDocuments returns them. For example, two documents at C:\a\x.doc and
        /// C:\b\y.doc put those two paths on the clipboard separated by Environment.NewLine.
        /// </summary>
        private void handleCopyFullPath()
        {
            var selectedDocs = GetSelectedDocuments();
            // Clipboard.SetText throws for an empty string, so an empty selection is skipped and
            // the clipboard keeps its old content.
            if (selectedDocs.Any())
            {
                Clipboard.SetText(string.Join(Environment.NewLine, selectedDocs.Select(d => d.FullPath)));
            }
        }

        /// <summary>
        /// Follows the same steps as handleCopyFullPath, but it copies each document's
        /// QualifiedName instead of its full path.
        /// </summary>
        private void handleCopyRelativePath()
        {
            var selectedDocs = GetSelectedDocuments();
            if (selectedDocs.Any())
            {
                Clipboard.SetText(string.Join(Environment.NewLine, selectedDocs.Select(d => d.QualifiedName)));
            }
        }

        /// <summary>
        /// Follows the same steps again, copying only each document's Name, so two selected files
        /// with the same name give two identical lines.
        /// </summary>
        private void handleCopyFileName()
        {
            var selectedDocs = GetSelectedDocuments();
            if (selectedDocs.Any())
            {
                Clipboard.SetText(string.Join(Environment.NewLine, selectedDocs.Select(d => d.Name)));
            }
        }

        /// <summary>
        /// Opens the folders that hold the selected documents, with the folder that holds the most
        /// selected documents opened first.
        /// </summary>
        private void handleOpenLocation()
        {
            var selectedDocs = GetSelectedDocuments();
            if (selectedDocs.Any())
            {
                var selectedPaths = selectedDocs.Select(doc => doc.FullPath);
                // Every document adds its own parent folder, so a folder appears once for each
                // selected document inside it, and those repeats are what the grouping below
                // counts.
                var parents = selectedPaths.Select(path => Directory.GetParent(path).FullName);

                // Groups identical folder paths and sorts them by group size, largest first. For
                // example, documents in A, B, A give A with two and B with one, so A comes first.
                // GroupBy keeps the order in which keys first appear, and OrderByDescending is
                // stable, so folders with the same count stay in the order they first appear in
                // the selection.
                var mostFrequentParents =
                    from parent in parents
                    group parent by parent into parentGroup
                    orderby parentGroup.Count() descending
                    select parentGroup.Key;

                // The query is deferred and runs only here. Take(5) limits the result to five
                // Explorer windows, however many folders the selection covers, and the less
                // frequent folders are dropped.
                foreach (var mostFrequentParent in mostFrequentParents.Take(5))
                {
                    // Each folder is checked separately. A missing folder shows an error dialog,
                    // and the loop then goes on with the remaining folders instead of stopping.
                    if (!Directory.Exists(mostFrequentParent))
                    {
                        string caption = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.OpenLocation.NonExistingLocation.Caption");
                        // The folder path is put into the localized message template, so the
                        // dialog names the exact missing folder.
                        string msg = string.Format(RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.OpenLocation.NonExistingLocation.Message"), mostFrequentParent);
                        MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        // Starts Windows Explorer with the folder path as its argument, so each
                        // folder that exists opens in its own Explorer window.
                        Process.Start("explorer", mostFrequentParent);
                    }
                }
            }
        }
    }
}
