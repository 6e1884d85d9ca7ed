/*
 * Shows deleted translation documents inside a WinForms control by hosting a WPF view in
 * ehDocumentGrid. A LocalTranslationDocumentsViewModel in DeletedDocuments mode supplies the data.
 * Its SelectionChanged event refreshes command UI here and in the project document. A context menu
 * offers expand and collapse actions, shown only for grouped views, plus a history Reports dialog
 * that needs exactly one selected translation item.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
    /// <summary>
    /// This is the local project view shown on the Deleted Translations tab of packages.
    /// </summary>
    [NonLocalized]
    partial class LocalProjectDeletedSourceFilesControl : LocalProjectSourceFilesControl
    {
        #region Constructor

        /// <summary>
        /// InitializeComponent must come first, because the menu items it creates are used by
        /// localizeContextMenuItems and by the Opened subscription.
        /// </summary>
        public LocalProjectDeletedSourceFilesControl() : base(false)
        {
            InitializeComponent();
            localizeContextMenuItems();

            // Dispatches to the empty override below, so this control sets up no commands.
            InitCommandTable();
            contextMenuStrip.Opened += new System.EventHandler(contextMenuStrip_Opened);
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Runs after the menu opens, once setContextMenuStates has hidden items. It hides any
        /// visible separator that directly follows another visible separator.
        /// </summary>
        private void contextMenuStrip_Opened(object sender, EventArgs e)
        {
            TranslationsTabContextMenuHelper.HideDuplicatedSeparators(contextMenuStrip);
        }
        /// <summary>
        /// Keeps this control's menu state and the project document's selection-dependent commands
        /// in step with the view model's selection.
        /// </summary>
        private void deletedTranslationDocumentsViewModel_SelectionChanged(object sender, System.EventArgs e)
        {
            UpdateCommandUI();
            projectDocument.DocumentControl.UpdateCommandUiRelatedToDocSelection();
        }
        private void tsmiExpandCollapse_Click(object sender, System.EventArgs e)
        {
            // Flips the expansion of the single physically selected item, then relabels the menu
            // item so it offers the opposite action next time.
            translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded = !translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded;
            tsmiExpandCollapse.Text = translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded ? RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Collapse") : RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Expand");
        }

        private void tsmiExpandAll_Click(object sender, System.EventArgs e)
        {
            // Expands every item in the view model; the collapse handler below passes false
            // instead.
            translationDocumentsViewModel.SetItemsExpandedState(true);
        }

        private void tsmiCollapseAll_Click(object sender, System.EventArgs e)
        {
            translationDocumentsViewModel.SetItemsExpandedState(false);
        }
        private void tsmiReports_Click(object sender, EventArgs e)
        {
            this.handleReports();
        }
        #endregion

        #region Init

        protected override void InitCommandTable()
        {
        }

        /// <summary>
        /// Empty override, so this control sets no command states.
        /// </summary>
        protected override void setCommandStates()
        {
        }

        /// <summary>
        /// Recomputes visibility, enabled state and labels of the context menu items from the
        /// current selection and grouping.
        /// </summary>
        protected override void setContextMenuStates()
        {
            if (translationDocumentsViewModel.CurrentViewIsGrouped)
            {
                // Expand/Collapse is offered for a single selected language, folder or package, or
                // for a single document when the selection holds only parent documents.
                tsmiExpandCollapse.Visible = 
                    translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedLanguage
                    || translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedFolder
                    || translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedPackage
                    || (
                        translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedDocument
                        && translationDocumentsViewModel.SelectionManager.SelectionContainsParentDocsOnly
                        );
                tsmiExpandAll.Visible = true;
                tsmiCollapseAll.Visible = true;
                tss1.Visible = true;
            }
            else
            {
                // Without grouping there is nothing to expand, so all tree actions and their
                // separator are hidden.
                tsmiExpandCollapse.Visible = tsmiExpandAll.Visible = tsmiCollapseAll.Visible = tss1.Visible = false;
            }

            // Reports needs exactly one translation item, because OnHistoryReports reads a single
            // document.
            tsmiReports.Enabled = translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 1;

            // Without a physically selected item the label keeps its previous text.
            if (translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem != null)
            {
                tsmiExpandCollapse.Text = translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded ? RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Collapse") : RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Expand");
            }
        }

        /// <summary>
        /// Only Reports is localized here. The Expand/Collapse label is set from resources in
        /// setContextMenuStates and in the click handler.
        /// </summary>
        private void localizeContextMenuItems()
        {
            this.tsmiReports.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Reports");
        }
        #endregion

        private void handleReports()
        {
            // Passes the DocumentInfo directly, which skips the count check in OnHistoryReports;
            // the menu item is enabled only when the count is 1.
            OnHistoryReports(this.translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo.DocumentInfo);
        }

        public override void OnHistoryReports(DocumentInfo docInfo = null)
        {
            // A null argument means the document is taken from the current selection, and the
            // method returns silently unless exactly one translation item is selected.
            if (docInfo == null)
            {
                if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount != 1)
                {
                    return;
                }
                docInfo = this.translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo.DocumentInfo;
            }
            // The using block disposes the modal form once ShowDialog returns.
            using (HistoryGraphReportsForm historyForm = new HistoryGraphReportsForm(projectDocument, docInfo, false))
            {
                historyForm.ShowDialog();
            }
        }

        public override void OpenContextMenu()
        {
            // Opens the menu at the current mouse pointer position in screen coordinates.
            this.contextMenuStrip.Show(Cursor.Position);
        }

        #region Grid operations

        LocalDeletedTranslationDocumentsView deletedTranslationDocumentsView;

        protected override void InitializeTranslationGrid()
        {
            deletedTranslationDocumentsView = new LocalDeletedTranslationDocumentsView();
            // The view model is wired to this control and the project document, and is limited to
            // deleted documents.
            translationDocumentsViewModel = new LocalTranslationDocumentsViewModel(projectDocument,this, LocalTranslationDocumentsViewModel.ViewMode.DeletedDocuments);
            // Subscribing before ReInit and LoadPersistedSettings means selection changes raised
            // while loading also refresh the command UI.
            translationDocumentsViewModel.SelectionChanged += new EventHandler(deletedTranslationDocumentsViewModel_SelectionChanged);
            translationDocumentsViewModel.ReInit();
            translationDocumentsViewModel.LoadPersistedSettings();
            // The DataContext is set after loading, so the view binds to an initialized model
            // before ehDocumentGrid displays it.
            deletedTranslationDocumentsView.DataContext = translationDocumentsViewModel;
            ehDocumentGrid.Child = deletedTranslationDocumentsView;
        }

        public override void FocusDocumentGrid()
        {
            // The view exists only after InitializeTranslationGrid has run; before that, this call
            // does nothing.
            if (deletedTranslationDocumentsView != null)
            {
                deletedTranslationDocumentsView.FocusDocumentGrid();
            }
        }

        #endregion
    }
}
