/*
 * Shows a project's translation documents in a grid and lets the user open, export, import,
 * remove, assign, comment on and add them to a corpus. FillList rebuilds the bound record list
 * from the project's view infos. With one target language selected, each document gets its own
 * row; with all target languages, documents sharing a name are merged into one row. Selection
 * changes drive SetLinkEnabledStates, which copies the link label states onto the matching context
 * menu items. Role edits made in the grid or in the assign dialog are written back to the document
 * infos and saved through the storage service. GUI refresh events re-run FillList while the
 * control is visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using RentaZo.Controls;
using RentaZo.CoreStructures;

using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Common.Data;
using RentaZo.Controls.Application;
using RentaZo.Application;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Design;
using System.ComponentModel.Design;
using RentaZo.Project.LogicAndData.Corpus;
using RentaZo.ReferenceDocuments.GUI;
using Bridarix.Utils.Serialization;


namespace RentaZo.Project {
    /// <summary>
    /// The control holds two project references, ProjectDocument and Document. FillList, ShowView,
    /// ExportView and Remove read ProjectDocument, while SetLinkEnabledStates,
    /// AreAllDocumentsRemovable, the comment editor and the grid property handler read Document.
    /// Both must therefore be set before FillList runs, because FillList ends by calling
    /// SetLinkEnabledStates.
    /// </summary>
    [RentaZoLocalized]
    public class ViewsProjectSettingsControl: UpdatableOnEvent {
        /// <summary>
        /// These are the rows bound to the grid. FillList clears and refills the list, and it
        /// subscribes each new record to PropertyChanged and UserAssignmentChanged as the record is
        /// added.
        /// </summary>
        protected SortableBindingList<TranslationDisplayedRecordBase> dataList = new SortableBindingList<TranslationDisplayedRecordBase>();
        /// <summary>
        /// Holds the distinct role holder names found by the last FillList. The list is handed to
        /// the grid and is also reused as all three choice lists of the assign dialog.
        /// </summary>
        private List<string> userNames;

        ProjectDocument projectDoc;

        LanguageMode languageMode;
        /// <summary>
        /// Starts as true so that the first FillList clears the grid's sort order and selection and
        /// passes the language mode to the grid. Saving the sort order and selection only happens
        /// on later fills.
        /// </summary>
        bool languageModeChanged = true;

        public delegate void ViewListChangedDelegate();
        /// <summary>
        /// Raised only by Remove, after a confirmed removal and the list refresh that follows it.
        /// </summary>
        private event ViewListChangedDelegate viewListChanged;


        /// <summary>
        /// Design-time instances stop right after localization. The runtime wiring below (menu
        /// texts, renderer, grid events and the edition check) runs only when the application is
        /// running.
        /// </summary>
        public ViewsProjectSettingsControl() {
            InitializeComponent();
              
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            if(DesignHelper.IsDesigning()) {
                return;
            }

            setContextMenuStripItemTexts();

            if(Common.GUI.RentaZoMenuStripRenderer.TheRenderer!=null) {
                contextMenu.Renderer=Common.GUI.RentaZoMenuStripRenderer.TheRenderer;
            }

            // Tells the grid which record type its rows carry. The casts in ShowView, ExportView,
            // Remove and SelectedNamedViews depend on every bound item being a
            // TranslationViewDisplayedRecord.
            translationSettingsDataGrid.ControlType=typeof(TranslationViewDisplayedRecord);

            translationSettingsDataGrid.DataGrid.SelectionChanged+=new EventHandler(DataGrid_SelectionChanged);
            translationSettingsDataGrid.DataGrid.CellMouseDoubleClick+=new DataGridViewCellMouseEventHandler(DataGrid_CellMouseDoubleClick);
            translationSettingsDataGrid.OnGridSettingsChanged+=new RentaZo.Project.TabDocuments.GridSettingsChangedEventHandler(translationSettingsDataGrid_OnGridSettingsChanged);


            // Do we have edition information?
            RentaZo.Activator.Common.Edition myEdition=RentaZo.Common.Activation.ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.prRentaZo));
            // Assigning documents requires an edition above Basic. No
            // edition means no assignment at all.
            if(myEdition==null) {
                // No edition count at all.  No documents may be assigned.
                linkLabelAssign.Enabled=false;
            } else {
                // At least some license.
                linkLabelAssign.Enabled=myEdition.EditionType > RentaZo.Activator.Common.Edition.EditionTypes.Basic;
            }
            // Gives the Assign link a keyboard mnemonic on the letter s; AddCommandKey decides
            // where the ampersand goes.
            linkLabelAssign.Text=AddCommandKey(linkLabelAssign.Text,'s');
        }

        /// <summary>
        /// Replaces the designer texts of the menu items with localized strings that are looked up
        /// at run time.
        /// </summary>
        private void setContextMenuStripItemTexts() {
            toolStripMenuOpenForTranslation.Text=Common.RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.ContextMenuStripItem.OpenForTranslation");

            toolStripMenuItemViewEditViewComments.Text=Common.RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.ContextMenuStripItem.ViewEditDocumentComments");

            toolStripMenuItemRemove.Text=Common.RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.ContextMenuStripItem.Remove");
            toolStripMenuItemImportRentaZoBilingual.Text=Common.RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.ContextMenuStripItem.ImportDocument");

            toolStripMenuItemExportBilingual.Text=Common.RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.ContextMenuStripItem.ExportBilingual");

            toolStripMenuItemAddToCorpus.Text=Common.RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.ContextMenuStripItem.AddToCorpus");
        }

        /// <summary>
        /// Add a command key to a link label
        /// </summary>
        /// <param name="linkLabelText"></param>
        /// <param name="commandKey"></param>
        /// <returns></returns>
        private static string AddCommandKey( string linkLabelText,char commandKey ) {
            // Is the command key there somewhere already?
            int commandPos=linkLabelText.ToLowerInvariant().IndexOf(commandKey);
            // The search is case-insensitive, but the ampersand is inserted into the original text
            // before the first match. Example: "• Assign" lowers to "• assign", where 's' is at
            // index 3, giving "• A&ssign". A text without the letter, such as "• Open", becomes "•
            // Open (&s)".
            if(commandPos!= -1) {
                // Yes.
                return string.Format("{0}&{1}",linkLabelText.Substring(0,commandPos),linkLabelText.Substring(commandPos));
            } else {
                // No.  Add at the end.
                return string.Format("{0} (&{1})" , linkLabelText,commandKey );
            }
        }

        /// <summary>
        /// Setting null only stores the null value. A non-null project loads the stored grid
        /// layouts and the role cap, then redraws the grid. Rows are not filled here; that is left
        /// to FillList.
        /// </summary>
        public ProjectDocument ProjectDocument {
            get {
                return projectDoc;
            }
            set {
                projectDoc=value;
                if(!(projectDoc == null)) {
                   // Restores the saved column layouts for both language modes.
                   // translationSettingsDataGrid_OnGridSettingsChanged writes them back whenever
                   // the user changes them.
                   translationSettingsDataGrid.GridSettingsForAllLang=projectDoc.ProjectInfo.StateInfo.TranslationViewsDataGridSettingsForAllLang;
                   translationSettingsDataGrid.GridSettingsForSpecifiedLang=projectDoc.ProjectInfo.StateInfo.TranslationViewsDataGridSettingsForSpecifiedLang;

                   // Limits which assignment roles can be edited in the grid cells to what the
                   // project allows, the same cap that is passed to the assign dialog.
                   translationSettingsDataGrid.MaxEditableDocumentAssignmentRole=projectDoc.GetMaxDocumentAssignmentRole();
                    UpdateDataGrid();
                }
            }
        }

        /// <summary>
        /// A change is only recorded when the value really differs. FillList reads the flag to
        /// decide between keeping the grid's sort order and selection or resetting them.
        /// </summary>
        public LanguageMode LanguageMode {
            set {
                if(languageMode!=value) {
                    languageMode=value;
                    languageModeChanged=true;
                }
            }
        }

        /// <summary>
        /// Forwards subscriptions to the private viewListChanged field, which Remove checks for
        /// null before raising it.
        /// </summary>
        public event ViewListChangedDelegate ViewListChanged {
            add {
                this.viewListChanged += value;
            }
            remove {
                this.viewListChanged -= value;
            }
        }

        /// <summary>
        /// Each link label and its context menu item call the same private action, so both entry
        /// points behave the same way.
        /// </summary>
        private void toolStripMenuOpenForTranslation_Click( object sender , EventArgs e ) {
            ShowView();
        }

        private void toolStripMenuItemExportBilingual_Click( object sender , EventArgs e ) {
            ExportView();
        }

        private void linkOpenView_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e ) {
            ShowView();
        }

        private void linkLabelExportBilingual_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e ) {
            ExportView();
        }

        private void removeToolStripMenuItem_Click( object sender , EventArgs e ) {
            Remove();
        }

        private void linkLabelRemove_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e ) {
            Remove();
        }

        private void listViews_SelectedIndexChanged( object sender , EventArgs e ) {
            SetLinkEnabledStates();
        }

        /// <summary>
        /// Wired to the Resize event in InitializeComponent, and redraws the grid. The OnResize
        /// override separately re-positions the split panels.
        /// </summary>
        private void ViewsProjectSettingsControl_Resize( object sender , EventArgs e ) {
            UpdateDataGrid();
        }

        private void linkLabelImportRentaZoBilingual_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e ) {
            importBilingual();
        }

        private void importRentaZoBilingualToolStripMenuItem_Click( object sender , EventArgs e ) {
            importBilingual();
        }

        private void ShowView() {
            // When the activation check doesn't return 1, the activation prompt is shown and no
            // document is opened.
            if ( RentaZo.Common.Activation.ActivationHandler.GetAuthCode(108) != 1)
            {
                NeedActivation.Show();
            }else{
                if (translationSettingsDataGrid.DataGrid.SelectedRows.Count != 0) {
                    foreach (DataGridViewRow row in translationSettingsDataGrid.DataGrid.SelectedRows) {
                        // Only the first document behind each selected row is opened. A merged row
                        // from the all-languages view can hold several documents, which is why
                        // double-click and SetLinkEnabledStates only allow opening there in
                        // narrower cases.
                        projectDoc.ShowTranslationDocument(((TranslationViewDisplayedRecord)row.DataBoundItem).DataItem[0] as ProjectTranslationDocumentInfo);
                    }
                }
            }
        }

        private void ExportView()
        {
            // Export needs both activation checks to return 1; the first check that fails shows
            // the activation prompt and stops the export.
            if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(84) != 1)
            {
                NeedActivation.Show();
            }else if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(108) != 1)
            {
                NeedActivation.Show();
            }
            else
            {
                if (translationSettingsDataGrid.DataGrid.SelectedRows.Count > 0)
                {
                    List<ProjectTranslationDocumentInfo> infos = new List<ProjectTranslationDocumentInfo>();
                    for (int i = 0; i < translationSettingsDataGrid.DataGrid.SelectedRows.Count; ++i)
                    {
                        // Every document behind every selected row goes into the export. A merged
                        // all-languages row therefore contributes one document per target
                        // language.
                        infos.AddRange(((TranslationViewDisplayedRecord)translationSettingsDataGrid.DataGrid.SelectedRows[i].DataBoundItem).DataItem as ProjectTranslationDocumentInfo[]);
                    }
                    // The project is auto-saved first, and then all gathered documents are passed
                    // to one export call.
                    projectDoc.AutoSave();
                    projectDoc.ExportBilingualDocument(infos.ToArray());
                }
            }
        }


        private void Remove() {
            string caption=Common.RentaZoResourceManager.Instance.GetString("Project.RemoveView.Caption");
            string text=Common.RentaZoResourceManager.Instance.GetString("Project.RemoveView.Text");
            // Removal happens only after the user confirms with Yes in a dialog owned by the
            // parent form.
            DialogResult res=MessageBox.Show(ParentForm,text,caption,MessageBoxButtons.YesNo,MessageBoxIcon.Question);
            if(res==DialogResult.Yes) {
                if(translationSettingsDataGrid.DataGrid.SelectedRows.Count != 0) {
                    List<ProjectTranslationDocumentInfo> viewInfos=new List<ProjectTranslationDocumentInfo>();
                    foreach(DataGridViewRow row in translationSettingsDataGrid.DataGrid.SelectedRows) {
                        // Each selected row may stand for several documents, one per language in
                        // the all-languages view, and all of them are queued for removal.
                        foreach(IDocumentInfo documentInfo in (((TranslationViewDisplayedRecord)(row.DataBoundItem)).DataItem)) {
                            ProjectTranslationDocumentInfo viewInfo=(ProjectTranslationDocumentInfo)documentInfo;
                            viewInfos.Add(viewInfo);
                        }

                    }
                    projectDoc.RemoveDocuments(viewInfos.ToArray(), false, false);
                }

                // The refresh and the viewListChanged event run after any Yes answer, even when no
                // rows were selected.
                this.FillList();
                if(this.viewListChanged != null) {
                    viewListChanged();
                }
            }
        }

        private void importBilingual() {
            // The import is delegated to the project document, with the application's main window
            // passed as the owner.
            projectDoc.ImportDocument(RentaZoApp.Instance.MainWindow);
        }

        /// <summary>
        /// Returns early until a project is set. The record list is then rebuilt in one of two
        /// ways: grouped by document name when no target language is selected, or one row per
        /// document of the selected target language.
        /// </summary>
        public void FillList() {
            if(this.ProjectDocument == null) {
                return;
            }

            // We only save sort order and selection when the languages haven't change since last time the list was filledwe
            if(!languageModeChanged) {
                translationSettingsDataGrid.SaveSortOrderAndSelection();
            } else {
                translationSettingsDataGrid.ClearSortOrderAndSelection();
                translationSettingsDataGrid.LanguageMode=languageMode;
                languageModeChanged=false;
            }
            // The name list is built anew on each fill, so names that are no longer assigned drop
            // out of the choice lists.
            userNames=new List<string>();

            // The progress measure is read once for the whole fill. Segments and Words pick their
            // own percentages, and any other mode uses the character-based figures.
            RentaZo.Controls.Application.UserSettings.ProgressCalculationMode mode=RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode;

            this.dataList.Clear();
            #region Operation if all target languages are selected
            // A null target language means all target languages are shown, so documents are merged
            // by name.
            if(this.ProjectDocument.CurrentLanguagePair.Target == null) {
                Dictionary<string,List<ProjectTranslationDocumentInfo>> dict=new Dictionary<string,List<ProjectTranslationDocumentInfo>>();
                foreach(ProjectTranslationDocumentInfo viewInfo in this.ProjectDocument.ViewInfos) {
                    // Documents with the same Name, usually one per target language, end up in one
                    // list. Each list starts with one element, so no group is ever empty.
                    if(dict.ContainsKey(viewInfo.Name)) {
                        dict[viewInfo.Name].Add(viewInfo);
                    } else {
                        dict.Add(viewInfo.Name,new List<ProjectTranslationDocumentInfo> { viewInfo });
                    }
                    // In this branch a name is collected when its Is...Assigned flag is set. The
                    // single-language branch below checks for a non-empty name instead.
                    if(viewInfo.IsTranslatorAssigned && !userNames.Contains(viewInfo.TranslatorName)) {
                        userNames.Add(viewInfo.TranslatorName);
                    }

                    if(viewInfo.IsReviewer1Assigned && !userNames.Contains(viewInfo.Reviewer1Name)) {
                        userNames.Add(viewInfo.Reviewer1Name);
                    }

                    if(viewInfo.IsReviewer2Assigned && !userNames.Contains(viewInfo.Reviewer2Name)) {
                        userNames.Add(viewInfo.Reviewer2Name);
                    }
                }

                foreach(KeyValuePair<string,List<ProjectTranslationDocumentInfo>> pair in dict) {
                    int allSegments=0;
                    double statusPercent=0;
                    double proofreadStatusPercent=0;
                    double rev1StatusPercent=0;
                    // The first document seeds the deadline and last-changed values. The loop then
                    // keeps the earliest deadline and the latest change across the group.
                    TimeStamp deadline=pair.Value[0].Deadline;
                    TimeStamp lastChanged=pair.Value[0].LastChanged;
                    string langCode=string.Empty;
                    foreach(ProjectTranslationDocumentInfo viewInfo in pair.Value) {
                        allSegments+=viewInfo.AllSegmentCount;
                        if(mode==RentaZo.Controls.Application.UserSettings.ProgressCalculationMode.Segments) {
                            statusPercent+=viewInfo.DocumentInfo.StatusPercentSegs;
                            proofreadStatusPercent+=viewInfo.DocumentInfo.ProofreadStatusPercentSegs;
                            rev1StatusPercent+=viewInfo.DocumentInfo.Rev1ConfirmedStatusPercentSegs;
                        } else if(mode==RentaZo.Controls.Application.UserSettings.ProgressCalculationMode.Words) {
                            statusPercent+=viewInfo.DocumentInfo.StatusPercentWords;
                            proofreadStatusPercent+=viewInfo.DocumentInfo.ProofreadStatusPercentWords;
                            rev1StatusPercent+=viewInfo.DocumentInfo.Rev1ConfirmedStatusPercentWords;
                        } else {
                            statusPercent+=viewInfo.DocumentInfo.StatusPercentChars;
                            proofreadStatusPercent+=viewInfo.DocumentInfo.ProofreadStatusPercentChars;
                            rev1StatusPercent+=viewInfo.DocumentInfo.Rev1ConfirmedStatusPercentChars;
                        }

                        if(viewInfo.Deadline<deadline) {
                            deadline=viewInfo.Deadline;
                        }
                        if(viewInfo.LastChanged>lastChanged) {
                            lastChanged=viewInfo.LastChanged;
                        }
                        // Builds a comma-separated list of language display names. For example,
                        // "German, French, " is trimmed to "German, French" by removing the final
                        // two characters. This is always possible because every group has at least
                        // one entry.
                        langCode+=new Language(viewInfo.TargetLangCode).DisplayName+", ";
                    }
                    langCode=langCode.Substring(0,langCode.Length-2);

                    // This is a plain mean over the languages, not weighted by segment count. For
                    // example, 40 and 80 percent with 100 and 900 segments still gives 60 percent,
                    // while allSegments gives 1000.
                    statusPercent=statusPercent/pair.Value.Count;
                    proofreadStatusPercent=proofreadStatusPercent/pair.Value.Count;
                    rev1StatusPercent=rev1StatusPercent/pair.Value.Count;
                    // Merged rows pass null for their role columns. The per-language assignments
                    // stay on the document infos held in the record's data item array.
                    TranslationViewDisplayedRecord newItemForDataGrid=new TranslationViewDisplayedRecord(
                        pair.Value[0].Name,
                        allSegments,
                        statusPercent,
                        rev1StatusPercent,
                        proofreadStatusPercent,
                        deadline,
                        null, null, null,
                        lastChanged,
                        langCode,
                        pair.Value.ToArray());

                    // Records in both branches get the same two handlers, so edits made in the
                    // grid reach translationViewInfo_PropertyChanged and
                    // translationViewInfo_UserAssignmentChanged.
                    newItemForDataGrid.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(translationViewInfo_PropertyChanged);
                    newItemForDataGrid.UserAssignmentChanged+=new EventHandler(translationViewInfo_UserAssignmentChanged);
                    this.dataList.Add(newItemForDataGrid);

                }
            #endregion
            #region Operation if only one target language is selected
            } else {
                foreach(ProjectTranslationDocumentInfo viewInfo in this.ProjectDocument.ViewInfos) {
                    // Documents are filtered by the target code of the current language pair, and
                    // each matching document becomes its own row.
                    if(viewInfo.TargetLangCode == this.ProjectDocument.CurrentLanguagePair.Target.LangCode) {
                        #region [Add the View to the dataList]
                        double statusPercent;
                        double proofreadStatusPercent;
                        double rev1StatusPercent;
                        if(mode==RentaZo.Controls.Application.UserSettings.ProgressCalculationMode.Segments) {
                            statusPercent=viewInfo.DocumentInfo.StatusPercentSegs;
                            proofreadStatusPercent=viewInfo.DocumentInfo.ProofreadStatusPercentSegs;
                            rev1StatusPercent=viewInfo.DocumentInfo.Rev1ConfirmedStatusPercentSegs;
                        } else if(mode==RentaZo.Controls.Application.UserSettings.ProgressCalculationMode.Words) {
                            statusPercent=viewInfo.DocumentInfo.StatusPercentWords;
                            proofreadStatusPercent=viewInfo.DocumentInfo.ProofreadStatusPercentWords;
                            rev1StatusPercent=viewInfo.DocumentInfo.Rev1ConfirmedStatusPercentWords;
                        } else {
                            statusPercent=viewInfo.DocumentInfo.StatusPercentChars;
                            proofreadStatusPercent=viewInfo.DocumentInfo.ProofreadStatusPercentChars;
                            rev1StatusPercent=viewInfo.DocumentInfo.Rev1ConfirmedStatusPercentChars;
                        }
                        // Single-language rows carry the role names and handoff statuses, so they
                        // can be edited directly in the grid. The data item array holds just this
                        // one document.
                        TranslationViewDisplayedRecord newItemForDataGrid=new TranslationViewDisplayedRecord(
                            viewInfo.Name,
                            viewInfo.AllSegmentCount,
                            statusPercent,
                            rev1StatusPercent,
                            proofreadStatusPercent,
                            viewInfo.Deadline,
                            viewInfo.TranslatorName,
                            viewInfo.TranslatorHandoffStatus,
                            viewInfo.Reviewer1Name,
                            viewInfo.Reviewer1HandoffStatus,
                            viewInfo.Reviewer2Name,
                            viewInfo.Reviewer2HandoffStatus,
                            viewInfo.LastChanged,
                            new Language(viewInfo.TargetLangCode).DisplayName,
                            new ProjectTranslationDocumentInfo[] {viewInfo}
                            );

                        newItemForDataGrid.UserAssignmentChanged+=new EventHandler(translationViewInfo_UserAssignmentChanged);
                        newItemForDataGrid.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(translationViewInfo_PropertyChanged);
                        // Null and empty names are skipped, and duplicates are kept out by the
                        // Contains check.
                        if(!string.IsNullOrEmpty(viewInfo.TranslatorName) && !userNames.Contains(viewInfo.TranslatorName)) {
                            userNames.Add(viewInfo.TranslatorName);
                        }

                        if(!string.IsNullOrEmpty(viewInfo.Reviewer1Name) && !userNames.Contains(viewInfo.Reviewer1Name)) {
                            userNames.Add(viewInfo.Reviewer1Name);
                        }

                        if(!string.IsNullOrEmpty(viewInfo.Reviewer2Name) && !userNames.Contains(viewInfo.Reviewer2Name)) {
                            userNames.Add(viewInfo.Reviewer2Name);
                        }

                        this.dataList.Add(newItemForDataGrid);
                        #endregion
                    }
                }
            }
            #endregion

            // Hands the collected names and rows to the grid, then re-evaluates the link states
            // for whatever selection the grid now has.
            translationSettingsDataGrid.UserNames=userNames;
            translationSettingsDataGrid.DataList=dataList;
            SetLinkEnabledStates();

        }

        /// <summary>
        /// Tells the project's handoff information that the project changed whenever a record
        /// reports a changed user assignment.
        /// </summary>
        void translationViewInfo_UserAssignmentChanged( object sender , EventArgs e ) {
            ProjectDocument.HandoffInfo.OnProjectChanged();
        }

        void translationViewInfo_PropertyChanged( object sender , System.ComponentModel.PropertyChangedEventArgs e ) {
            TranslationViewDisplayedRecord TranslationViewInfo=sender as TranslationViewDisplayedRecord;
            if(TranslationViewInfo != null) {
                // Edits are written to the first document behind the record. In the
                // single-language view that is the row's only document.
                ProjectTranslationDocumentInfo viewDoc=(ProjectTranslationDocumentInfo)TranslationViewInfo.DataItem[0];

                if(e.PropertyName=="Translator") {
                    if(viewDoc.TranslatorName!=TranslationViewInfo.Translator) {
                        // Assigning a non-empty name marks that role as needing handoff. Clearing
                        // the name to empty updates the name and deadline but leaves the handoff
                        // status as it was.
                        if(TranslationViewInfo.Translator!=string.Empty) {
                            viewDoc.TranslatorHandoffStatus=(byte)DocHandoffStatus.HandoffNeeded;
                        }

                        viewDoc.TranslatorName=TranslationViewInfo.Translator;
                        // The role deadline is set to the current UTC time whenever the name
                        // actually changes.
                        viewDoc.TranslatorDeadline=TimeStamp.UtcNow;
                    }
                } else if(e.PropertyName=="Reviewer1") {
                    if(viewDoc.Reviewer1Name!=TranslationViewInfo.Reviewer1) {
                        if(TranslationViewInfo.Reviewer1!=string.Empty) {
                            viewDoc.Reviewer1HandoffStatus=(byte)DocHandoffStatus.HandoffNeeded;
                        }

                        viewDoc.Reviewer1Name=TranslationViewInfo.Reviewer1;
                        viewDoc.Reviewer1Deadline=TimeStamp.UtcNow;
                    }
                } else if(e.PropertyName=="Reviewer2") {
                    if(viewDoc.Reviewer2Name!=TranslationViewInfo.Reviewer2) {
                        if(TranslationViewInfo.Reviewer2!=string.Empty) {
                            viewDoc.Reviewer2HandoffStatus=(byte)DocHandoffStatus.HandoffNeeded;
                        }

                        viewDoc.Reviewer2Name=TranslationViewInfo.Reviewer2;
                        viewDoc.Reviewer2Deadline=TimeStamp.UtcNow;
                    }
                }

                // The save runs for every property change a record reports, including property
                // names other than the three handled above.
                Document.StorageService.SaveDocumentWorkflowInfo(viewDoc.DocumentInfo,viewDoc.WorkflowInfo);
            }
        }

        /// <summary>
        /// With no selection, the four selection-based links are turned off; with one or more rows
        /// selected, they are turned on. Later rules can narrow this: the Open link depends on the
        /// language mode, and Assign can only be forced off, never back on, by this method.
        /// </summary>
        private void SetLinkEnabledStates() {
            if(translationSettingsDataGrid.DataGrid.SelectedRows.Count==0) {
                this.linkLabelExportBilingual.Enabled=false;
                this.linkOpenForTranslation.Enabled=false;
                this.linkLabelRemove.Enabled=false;
                this.linkAddToCorpus.Enabled=false;
            } else if(translationSettingsDataGrid.DataGrid.SelectedRows.Count==1) {
                this.linkLabelExportBilingual.Enabled=true;
                this.linkOpenForTranslation.Enabled=true;
                this.linkLabelRemove.Enabled=true;
                this.linkAddToCorpus.Enabled=true;
            } else {
                this.linkLabelExportBilingual.Enabled=true;
                this.linkOpenForTranslation.Enabled=true;
                this.linkLabelRemove.Enabled=true;
                this.linkAddToCorpus.Enabled=true;
            }
            // Import stays available unless this is a local copy project whose server side is a
            // document project.
            this.linkLabelImportRentaZoBilingual.Enabled=(!Document.IsLocalCopyProject || !Document.ProjectInfo.ServerProjectConnectInfo.ServerDocumentProject);
            if(languageMode != LanguageMode.SelectedLang) {
                // Outside the selected-language mode, rows may be merged, so opening is allowed
                // only when the project has exactly one target language.
                linkOpenForTranslation.Enabled=this.ProjectDocument.TargetLangCodes.Count == 1;
            }

            // Do we have edition information?
            RentaZo.Activator.Common.Edition myEdition=RentaZo.Common.Activation.ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.prRentaZo));
            bool hasEdition;
            if(myEdition==null) {
                // No edition count at all.  No documents may be assigned.
                hasEdition=false;
            } else {
                // At least some license.
                hasEdition=myEdition.EditionType > RentaZo.Activator.Common.Edition.EditionTypes.Basic;
            }

            // Assign is switched off when the edition is not above Basic, or when the project is a
            // local copy.
            if((!hasEdition)||(ProjectDocument != null && ProjectDocument.IsLocalCopyProject)) {
                // No rights, force disable.
                this.linkLabelAssign.Enabled=false;
            }

            // Each context menu item takes the state of its matching link label, so the menu
            // always agrees with the links.
            this.toolStripMenuItemExportBilingual.Enabled=this.linkLabelExportBilingual.Enabled;
            this.toolStripMenuOpenForTranslation.Enabled=this.linkOpenForTranslation.Enabled;
            this.toolStripMenuItemRemove.Enabled=this.linkLabelRemove.Enabled;
            this.toolStripMenuItemImportRentaZoBilingual.Enabled=this.linkLabelImportRentaZoBilingual.Enabled;
            toolStripMenuItemAddToCorpus.Enabled=this.linkAddToCorpus.Enabled;

            // The comments editor works on a single document, so its menu item requires exactly
            // one selected row.
            toolStripMenuItemViewEditViewComments.Enabled=translationSettingsDataGrid.DataGrid.SelectedRows.Count==1;
        }

        /// <summary>
        /// Returns null when nothing is selected. Otherwise it returns the documents behind all
        /// selected rows in one array, built anew on every read.
        /// </summary>
        public ProjectTranslationDocumentInfo[] SelectedNamedViews {
            get {
                if(this.translationSettingsDataGrid.DataGrid.SelectedRows.Count==0) {
                    return null;
                }
                else {
                    List<ProjectTranslationDocumentInfo> infos=new List<ProjectTranslationDocumentInfo>();
                    for(int i=0; i<this.translationSettingsDataGrid.DataGrid.SelectedRows.Count; ++i) {
                        infos.AddRange(((TranslationViewDisplayedRecord)(this.translationSettingsDataGrid.DataGrid.SelectedRows[i].DataBoundItem)).DataItem as ProjectTranslationDocumentInfo[]);
                    }
                    return infos.ToArray();
                }
            }
        }


        /// <summary>
        /// Only redraws the grid with the current list; the rows themselves are not rebuilt.
        /// </summary>
        public void UpdateDataGrid() {
            translationSettingsDataGrid.UpdateGrid();
        }

        /// <summary>
        /// Saves the grid layout back into the project's state info. AllLang goes to the
        /// all-languages slot, and any other mode goes to the specified-language slot.
        /// </summary>
        void translationSettingsDataGrid_OnGridSettingsChanged( LanguageMode languageMode ) {
            if(ProjectDocument != null) {
                if(languageMode==LanguageMode.AllLang)
                    ProjectDocument.ProjectInfo.StateInfo.TranslationViewsDataGridSettingsForAllLang=translationSettingsDataGrid.GridSettingsForAllLang;
                else
                    ProjectDocument.ProjectInfo.StateInfo.TranslationViewsDataGridSettingsForSpecifiedLang=translationSettingsDataGrid.GridSettingsForSpecifiedLang;
            }
        }

        void DataGrid_CellMouseDoubleClick( object sender , DataGridViewCellMouseEventArgs e ) {
            // Double-click opens a document only when one language is in view, either by mode or
            // because the project has a single target language. This matches the Open link rule in
            // SetLinkEnabledStates.
            if(languageMode==LanguageMode.SelectedLang || this.ProjectDocument.TargetLangCodes.Count==1) {
                ShowView();
            }
        }

        void DataGrid_SelectionChanged( object sender , EventArgs e ) {
            SetLinkEnabledStates();
        }

        private void linkLabelAssign_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e ) {
            // With no selection, the method returns without showing the dialog.
            if(SelectedNamedViews==null || SelectedNamedViews.Length==0) {
                return;
            }

            string oldTranslatorName;
            string oldReviewer1Name;
            string oldReviewer2Name;

            // Prefills the dialog with the current holder of each role. For several documents, a
            // role is prefilled only when all non-null names agree. For example, names X and X
            // give X, while X and Y give an empty field.
            if(SelectedNamedViews.Length==1) {
                oldTranslatorName=SelectedNamedViews[0].TranslatorName == null ? string.Empty : SelectedNamedViews[0].TranslatorName;
                oldReviewer1Name=SelectedNamedViews[0].Reviewer1Name == null ? string.Empty : SelectedNamedViews[0].Reviewer1Name;
                oldReviewer2Name=SelectedNamedViews[0].Reviewer2Name == null ? string.Empty : SelectedNamedViews[0].Reviewer2Name;
            } else {
                List<string> translators=new List<string>();
                List<string> reviewers1=new List<string>();
                List<string> reviewers2=new List<string>();
                foreach(ProjectTranslationDocumentInfo DocInfo in SelectedNamedViews) {
                    if(DocInfo.TranslatorName != null && !translators.Contains(DocInfo.TranslatorName)) {
                        translators.Add(DocInfo.TranslatorName);
                    }
                    if(DocInfo.Reviewer1Name != null && !reviewers1.Contains(DocInfo.Reviewer1Name)) {
                        reviewers1.Add(DocInfo.Reviewer1Name);
                    }
                    if(DocInfo.Reviewer2Name != null && !reviewers2.Contains(DocInfo.Reviewer2Name)) {
                        reviewers2.Add(DocInfo.Reviewer2Name);
                    }
                }
                if(translators.Count==1) {
                    oldTranslatorName=translators[0];
                } else {
                    oldTranslatorName=string.Empty;
                }
                if(reviewers1.Count==1) {
                    oldReviewer1Name=reviewers1[0];
                } else {
                    oldReviewer1Name=string.Empty;
                }
                if(reviewers2.Count==1) {
                    oldReviewer2Name=reviewers2[0];
                } else {
                    oldReviewer2Name=string.Empty;
                }
            }
            // The collected user names act as the choice list for all three roles, and the role
            // cap comes from the project.
            using(AssignUserForm auf=new AssignUserForm(userNames,oldTranslatorName,null,null,userNames,oldReviewer1Name,null,null,userNames,oldReviewer2Name,null,null,false,this.ProjectDocument.GetMaxDocumentAssignmentRole(),true, false)) {
                if(auf.ShowDialog()==DialogResult.OK) {
                    // If the dialog is confirmed without any role ticked, nothing is changed and
                    // the list is not refreshed.
                    if(auf.TranslatorChecked || auf.Reviewer1Checked || auf.Reviewer2Checked) {
                        // Applies only the roles whose boxes were ticked, and applies them to
                        // every selected document.
                        foreach(ProjectTranslationDocumentInfo viewDoc in SelectedNamedViews) {
                            if(auf.TranslatorChecked) {
                                viewDoc.TranslatorName=auf.TranslatorName;
                                // A non-empty name marks handoff as needed and stamps the deadline
                                // with the current UTC time. An empty name removes the assignment
                                // and clears the deadline.
                                if(viewDoc.TranslatorName!=string.Empty) {
                                    viewDoc.TranslatorHandoffStatus=(byte)DocHandoffStatus.HandoffNeeded;
                                    viewDoc.TranslatorDeadline=TimeStamp.UtcNow;
                                } else {
                                    viewDoc.TranslatorDeadline=null;
                                }
                            }

                            if(auf.Reviewer1Checked) {
                                viewDoc.Reviewer1Name=auf.Reviewer1Name;
                                if(viewDoc.Reviewer1Name!=string.Empty) {
                                    viewDoc.Reviewer1HandoffStatus=(byte)DocHandoffStatus.HandoffNeeded;
                                    viewDoc.Reviewer1Deadline=TimeStamp.UtcNow;
                                } else {
                                    viewDoc.Reviewer1Deadline=null;
                                }
                            }

                            if(auf.Reviewer2Checked) {
                                viewDoc.Reviewer2Name=auf.Reviewer2Name;
                                if(viewDoc.Reviewer2Name!=string.Empty) {
                                    viewDoc.Reviewer2HandoffStatus=(byte)DocHandoffStatus.HandoffNeeded;
                                    viewDoc.Reviewer2Deadline=TimeStamp.UtcNow;
                                } else {
                                    viewDoc.Reviewer2Deadline=null;
                                }
                            }

                            // Each document's workflow info is saved separately. The list is then
                            // refilled once at the end so the grid shows the new names.
                            Document.StorageService.SaveDocumentWorkflowInfo(viewDoc.DocumentInfo,viewDoc.WorkflowInfo);
                        }

                        FillList();
                    }
                }
            }
        }

        private void positionControls() {
            // Keeps the bottom link area five link-label heights tall. For example, a height of
            // 405 with labels 23 high gives a splitter distance of 405 - 115 = 290. The positive
            // check stops a negative distance when the control is too small.
            int dislocation=splitHorizontal.Height-(linkLabelRemove.Height*5);
            if(dislocation>0) {
                splitHorizontal.SplitterDistance=(splitHorizontal.Height) - (linkLabelRemove.Height*5);
                translationSettingsDataGrid.Size=new Size(splitHorizontal.Panel1.Width,splitHorizontal.Panel1.Height);
                splitVertical.Size=new Size(splitHorizontal.Panel2.Width,splitHorizontal.Panel2.Height);
            }
        }

        /// <summary>
        /// Sets the initial panel layout once the control loads; OnResize keeps it up to date
        /// afterwards.
        /// </summary>
        protected override void OnLoad( EventArgs e ) {
            base.OnLoad(e);
            positionControls();
        }

        protected override void OnResize( EventArgs e ) {
            base.OnResize(e);
            positionControls();
        }

        private void linkAddToCorpus_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e ) {
            addToCorpus();
        }

        private void toolStripMenuItemAddToCorpus_Click( object sender , EventArgs e ) {
            addToCorpus();
        }

        private void addToCorpus() {
            string caption;
            string text;
            // if there's no corpus simply show a message
            if(ProjectDocument.RDProjectInfos.CorpusList.Count==0) {
                caption=RentaZo.Common.RentaZoResourceManager.Instance.GetString("Translations.AddToCorpus.Caption");
                text=RentaZo.Common.RentaZoResourceManager.Instance.GetString("Translations.AddToCorpus.Text");
                MessageBox.Show(base.ParentForm,text,caption,MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return;
            } else {
                // offer the writable corpora for selection
                List<RentaZo.ReferenceDocuments.GUI.AddTranslationDocToCorpusForm.CorpusInfoItem> corpusInfo=new List<RentaZo.ReferenceDocuments.GUI.AddTranslationDocToCorpusForm.CorpusInfoItem>();
                // Only writable corpora are offered. A local corpus is labelled by its name, and
                // any other corpus by its name followed by its server URL.
                foreach(RentaZo.ReferenceDocuments.Common.CorpusInfo info in ProjectDocument.RDProjectInfos.CorpusList) {
                    if(!info.ReadOnly) {
                        corpusInfo.Add(new RentaZo.ReferenceDocuments.GUI.AddTranslationDocToCorpusForm.CorpusInfoItem(info.Guid,info.IsLocal() ? info.Name : string.Format("{0} {1}",info.Name,info.ServerURL)));
                    }
                }
                using(AddTranslationDocToCorpusForm corpusForm=new AddTranslationDocToCorpusForm(corpusInfo)) {
                    // When any selected document cannot be removed, the dialog's option to delete
                    // the documents after adding is disabled.
                    if(!AreAllDocumentsRemovable()) {
                        corpusForm.DisableDeleteDocument();
                    }
                    if(corpusForm.ShowDialog()==DialogResult.OK) {
                        // The controller receives the chosen corpus, the project and the selected
                        // documents, plus the options from the dialog, and does the adding itself
                        // in Execute.
                        AddTranslationDocToCorpusController addTransCntr=new AddTranslationDocToCorpusController(RentaZo.Controls.ParentForm.CreateParentForm(ParentForm),corpusForm.SelectedCorpusGuid,ProjectDocument,SelectedNamedViews);
                        addTransCntr.DefaultUser=corpusForm.DefaultUserName;
                        addTransCntr.KeyWords=corpusForm.KeyWords;
                        addTransCntr.KeepPreviewFiles=corpusForm.KeepPreviewFiles;
                        addTransCntr.RemoveDocAfterAddToCorpus=corpusForm.RemoveTranslationDocument;
                        addTransCntr.Execute();

                        // The list is refilled only when removing the documents was requested,
                        // since only then can rows have gone away.
                        if(corpusForm.RemoveTranslationDocument) {
                            FillList();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// If an editor is open. force it's commit to the inner business layer buffer
        /// </summary>
        public void ForceEndEdit() {
            translationSettingsDataGrid.ForceCellLeave();
        }
        
        #region Properties
        /// <summary>
        /// Kept separately from the ProjectDocument property. Setting it also subscribes this
        /// control to TranslationDocumentList refreshes for that project.
        /// </summary>
        private ProjectDocument document;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ProjectDocument Document {
            get {
                return document;
            }
            set {
                document=value;
                // The value must not be null, because its ProjectGuid is read here.
                this.StartListening(GUIRefreshCategories.TranslationDocumentList,document.ProjectGuid);
            }
        }

        #endregion

        /// <summary>
        /// Returns false when the project is a local copy. It also returns false when any selected
        /// document is part of a handoff, when the project type is OnlineLSP, or when any selected
        /// document is currently open in the main window.
        /// </summary>
        private bool AreAllDocumentsRemovable() {
            if(Document.IsLocalCopyProject) {
                return false;
            }
            foreach(ProjectTranslationDocumentInfo documentInfo in SelectedNamedViews) {
                if(Document.IsDocumentPartOfHandoff(documentInfo)) {
                    return false;
                } else if(Document.ProjectInfo.CoreInfo.Type == RentaZo.TranslationEnvironment.ProjectType.OnlineLSP) {
                    return false;
                }  else {
                    foreach(object openDocument in ApplicationFramework.MainWindowManager.Instance.Documents) {
                        // The match is by reference against the document objects the main window
                        // manager lists as open.
                        if(openDocument == (object)documentInfo.Document) {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public override void OnHandleUpdateGUIEvent(Controls.GUIRefreshCategories cat, object eventArg) {
            // While the control is visible, the list is rebuilt, moved onto the UI thread if the
            // event arrived on another thread. While hidden, the inherited updateNeeded flag is
            // set instead.
            if(Visible) {
                if(InvokeRequired) {
                    Invoke(new Bridarix.Utils.Delegates.SimpleDelegate(FillList));
                } else {
                    FillList();
                }
            } else {
                updateNeeded=true;
            }
        }

        /// <summary>
        /// Scrolls the first selected row to the top of the grid so it can be seen after the
        /// control is shown.
        /// </summary>
        internal void UpdateOnShown() {
            if(translationSettingsDataGrid.DataGrid.SelectedRows.Count>0) {
                translationSettingsDataGrid.DataGrid.FirstDisplayedScrollingRowIndex=translationSettingsDataGrid.DataGrid.SelectedRows[0].Index;
            }
        }

        private void viewEditViewCommentsToolStripMenuItem_Click( object sender , EventArgs e ) {
            ProjectTranslationDocumentInfo[] docInfos=SelectedNamedViews;
            // This covers the same one-row rule that enables the menu item. Any selection other
            // than a single row returns without opening the editor.
            if(docInfos.Length!=1) {
                return;
            }
            DocumentInfo docInfo=docInfos[0].DocumentInfo;

            using(Translation.MiscTools.CommentsEditForm commentsEditForm=new RentaZo.Translation.MiscTools.CommentsEditForm(RentaZo.Translation.MiscTools.CommentsEditFormInitSettings.None,Document.GetUserNamePovider().UserName,false)) {
                // The editor is given the document's current comments, and it is owned by the
                // parent form when shown.
                commentsEditForm.SetCommentList(docInfo.DocumentComments.Comments, null, null, 0, 0, null);

                if(commentsEditForm.ShowDialog(ParentForm)==DialogResult.OK) {
                    bool wasAnyChangeWorthSaving=false;

                    // Each kind of change saves the document properties on its own, and any change
                    // marks that the list needs a refill.
                    if(commentsEditForm.NewCommentDetails!=null) {
                        docInfo.DocumentComments.AddComment(new Comment(commentsEditForm.NewCommentDetails.NewCommentText,Document.GetUserNamePovider().UserName,TimeStamp.UtcNow,(byte)commentsEditForm.NewCommentDetails.NewCommentCategory,commentsEditForm.NewCommentDetails.NewCommentOrigin,commentsEditForm.NewCommentDetails.NewCommentAppliesTo));
                        Document.StorageService.SaveDocumentProperties(docInfo);
                        wasAnyChangeWorthSaving=true;
                    }

                    if(commentsEditForm.DeletedCmtGuids.Count()>0) {
                        foreach(Guid commentGuid in commentsEditForm.DeletedCmtGuids) {
                            // Single throws unless exactly one stored comment has the deleted ID.
                            docInfo.DocumentComments.DeleteComment(docInfo.DocumentComments.Comments.Single(c => c.CommentID.Equals(commentGuid)));
                        }
                        Document.StorageService.SaveDocumentProperties(docInfo);
                        wasAnyChangeWorthSaving=true;
                    }

                    // An edited comment replaces its original: the original is deleted, and a copy
                    // of the edit with a new ID is added. The copies are appended only after the
                    // scan, so the loop never visits them.
                    if(commentsEditForm.EditedComments.Count()>0) {
                        List<Comment> newCommentList=new List<Comment>();
                        for(int i=0; i<docInfo.DocumentComments.Comments.Count; i++) {
                            Comment comment=docInfo.DocumentComments.Comments[i];
                            Comment editedComment=commentsEditForm.EditedComments.SingleOrDefault(c => c.CommentID.Equals(comment.CommentID));
                            if(editedComment != null) {
                                // edited comment found, change comment
                                docInfo.DocumentComments.DeleteComment(comment);
                                newCommentList.Add(editedComment.WithNewId());
                            }
                        }
                        foreach(Comment newComment in newCommentList) {
                            docInfo.DocumentComments.AddComment(newComment);
                        }
                        Document.StorageService.SaveDocumentProperties(docInfo);
                        wasAnyChangeWorthSaving=true;
                    }

                    // The list is refilled only when at least one of the three change kinds was
                    // saved.
                    if(wasAnyChangeWorthSaving) {
                        FillList();
                    }
                }
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer's component container, which owns the context menu, and then the
        /// control itself.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. A horizontal split holds the grid above and a fixed-height bottom
        /// panel below. The bottom panel splits into two columns of link labels: Remove and Add to
        /// corpus on the left, and Open, Import, Export and Assign on the right. The context menu
        /// is attached to the grid, and each link and menu item is wired to its click handler.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.linkOpenForTranslation = new System.Windows.Forms.LinkLabel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.linkLabelRemove = new System.Windows.Forms.LinkLabel();
            this.linkAddToCorpus = new System.Windows.Forms.LinkLabel();
            this.splitVertical = new System.Windows.Forms.SplitContainer();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.linkLabelImportRentaZoBilingual = new System.Windows.Forms.LinkLabel();
            this.linkLabelExportBilingual = new System.Windows.Forms.LinkLabel();
            this.linkLabelAssign = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.splitHorizontal = new System.Windows.Forms.SplitContainer();
            this.translationSettingsDataGrid = new RentaZo.Project.TabDocuments.TranslationSettingsDataGrid();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuOpenForTranslation = new System.Windows.Forms.ToolStripMenuItem();
            this.line1_toolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemImportRentaZoBilingual = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExportBilingual = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddToCorpus = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemViewEditViewComments = new System.Windows.Forms.ToolStripMenuItem();
            this.flowLayoutPanel1.SuspendLayout();
            this.splitVertical.Panel1.SuspendLayout();
            this.splitVertical.Panel2.SuspendLayout();
            this.splitVertical.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.splitHorizontal.Panel1.SuspendLayout();
            this.splitHorizontal.Panel2.SuspendLayout();
            this.splitHorizontal.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // linkOpenForTranslation
            // 
            this.linkOpenForTranslation.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkOpenForTranslation.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.linkOpenForTranslation.ImeMode = System.Windows.Forms.ImeMode.On;
            this.linkOpenForTranslation.LinkArea = new System.Windows.Forms.LinkArea(0, 26);
            this.linkOpenForTranslation.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkOpenForTranslation.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkOpenForTranslation.Location = new System.Drawing.Point(3, 0);
            this.linkOpenForTranslation.Name = "linkOpenForTranslation";
            this.linkOpenForTranslation.Size = new System.Drawing.Size(365, 23);
            this.linkOpenForTranslation.TabIndex = 18;
            this.linkOpenForTranslation.TabStop = true;
            this.linkOpenForTranslation.Text = "• Open for translation";
            this.linkOpenForTranslation.UseCompatibleTextRendering = true;
            this.linkOpenForTranslation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkOpenView_LinkClicked);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.linkLabelRemove);
            this.flowLayoutPanel1.Controls.Add(this.linkAddToCorpus);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(255, 97);
            this.flowLayoutPanel1.TabIndex = 22;
            // 
            // linkLabelRemove
            // 
            this.linkLabelRemove.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkLabelRemove.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.linkLabelRemove.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkLabelRemove.ImeMode = System.Windows.Forms.ImeMode.On;
            this.linkLabelRemove.LinkArea = new System.Windows.Forms.LinkArea(0, 12);
            this.linkLabelRemove.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelRemove.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkLabelRemove.Location = new System.Drawing.Point(3, 0);
            this.linkLabelRemove.Name = "linkLabelRemove";
            this.linkLabelRemove.Size = new System.Drawing.Size(280, 23);
            this.linkLabelRemove.TabIndex = 8;
            this.linkLabelRemove.TabStop = true;
            this.linkLabelRemove.Text = "• Remove";
            this.linkLabelRemove.UseCompatibleTextRendering = true;
            this.linkLabelRemove.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkLabelRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRemove_LinkClicked);
            // 
            // linkAddToCorpus
            // 
            this.linkAddToCorpus.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkAddToCorpus.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.linkAddToCorpus.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkAddToCorpus.ImeMode = System.Windows.Forms.ImeMode.On;
            this.linkAddToCorpus.LinkArea = new System.Windows.Forms.LinkArea(0, 12);
            this.linkAddToCorpus.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkAddToCorpus.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkAddToCorpus.Location = new System.Drawing.Point(3, 23);
            this.linkAddToCorpus.Name = "linkAddToCorpus";
            this.linkAddToCorpus.Size = new System.Drawing.Size(280, 23);
            this.linkAddToCorpus.TabIndex = 9;
            this.linkAddToCorpus.TabStop = true;
            this.linkAddToCorpus.Text = "• Add to LiveDocs corpus";
            this.linkAddToCorpus.UseCompatibleTextRendering = true;
            this.linkAddToCorpus.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkAddToCorpus.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkAddToCorpus_LinkClicked);
            // 
            // splitVertical
            // 
            this.splitVertical.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitVertical.Location = new System.Drawing.Point(0, 0);
            this.splitVertical.Name = "splitVertical";
            this.splitVertical.Panel1.Controls.Add(this.flowLayoutPanel1);
            this.splitVertical.Panel2.Controls.Add(this.flowLayoutPanel2);
            this.splitVertical.Size = new System.Drawing.Size(673, 97);
            this.splitVertical.SplitterDistance = 255;
            this.splitVertical.TabIndex = 24;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.linkOpenForTranslation);
            this.flowLayoutPanel2.Controls.Add(this.linkLabelImportRentaZoBilingual);
            this.flowLayoutPanel2.Controls.Add(this.linkLabelExportBilingual);
            this.flowLayoutPanel2.Controls.Add(this.linkLabelAssign);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(414, 97);
            this.flowLayoutPanel2.TabIndex = 23;
            // 
            // linkLabelImportRentaZoBilingual
            // 
            this.linkLabelImportRentaZoBilingual.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkLabelImportRentaZoBilingual.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.linkLabelImportRentaZoBilingual.ImeMode = System.Windows.Forms.ImeMode.On;
            this.linkLabelImportRentaZoBilingual.LinkArea = new System.Windows.Forms.LinkArea(0, 26);
            this.linkLabelImportRentaZoBilingual.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelImportRentaZoBilingual.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkLabelImportRentaZoBilingual.Location = new System.Drawing.Point(3, 23);
            this.linkLabelImportRentaZoBilingual.Name = "linkLabelImportRentaZoBilingual";
            this.linkLabelImportRentaZoBilingual.Size = new System.Drawing.Size(365, 23);
            this.linkLabelImportRentaZoBilingual.TabIndex = 20;
            this.linkLabelImportRentaZoBilingual.TabStop = true;
            this.linkLabelImportRentaZoBilingual.Text = "• Import";
            this.linkLabelImportRentaZoBilingual.UseCompatibleTextRendering = true;
            this.linkLabelImportRentaZoBilingual.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelImportRentaZoBilingual_LinkClicked);
            // 
            // linkLabelExportBilingual
            // 
            this.linkLabelExportBilingual.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkLabelExportBilingual.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.linkLabelExportBilingual.ImeMode = System.Windows.Forms.ImeMode.On;
            this.linkLabelExportBilingual.LinkArea = new System.Windows.Forms.LinkArea(0, 26);
            this.linkLabelExportBilingual.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelExportBilingual.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkLabelExportBilingual.Location = new System.Drawing.Point(3, 46);
            this.linkLabelExportBilingual.Name = "linkLabelExportBilingual";
            this.linkLabelExportBilingual.Size = new System.Drawing.Size(365, 23);
            this.linkLabelExportBilingual.TabIndex = 19;
            this.linkLabelExportBilingual.TabStop = true;
            this.linkLabelExportBilingual.Text = "• Export bilingual";
            this.linkLabelExportBilingual.UseCompatibleTextRendering = true;
            this.linkLabelExportBilingual.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelExportBilingual_LinkClicked);
            // 
            // linkLabelAssign
            // 
            this.linkLabelAssign.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkLabelAssign.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.linkLabelAssign.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkLabelAssign.ImeMode = System.Windows.Forms.ImeMode.On;
            this.linkLabelAssign.LinkArea = new System.Windows.Forms.LinkArea(0, 26);
            this.linkLabelAssign.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelAssign.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.linkLabelAssign.Location = new System.Drawing.Point(3, 69);
            this.linkLabelAssign.Name = "linkLabelAssign";
            this.linkLabelAssign.Size = new System.Drawing.Size(365, 23);
            this.linkLabelAssign.TabIndex = 21;
            this.linkLabelAssign.TabStop = true;
            this.linkLabelAssign.Text = "• Assign";
            this.linkLabelAssign.UseCompatibleTextRendering = true;
            this.linkLabelAssign.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAssign_LinkClicked);
            // 
            // splitHorizontal
            // 
            this.splitHorizontal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitHorizontal.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitHorizontal.IsSplitterFixed = true;
            this.splitHorizontal.Location = new System.Drawing.Point(0, 0);
            this.splitHorizontal.Name = "splitHorizontal";
            this.splitHorizontal.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitHorizontal.Panel1.Controls.Add(this.translationSettingsDataGrid);
            this.splitHorizontal.Panel2.Controls.Add(this.splitVertical);
            this.splitHorizontal.Size = new System.Drawing.Size(673, 405);
            this.splitHorizontal.SplitterDistance = 304;
            this.splitHorizontal.TabIndex = 25;
            // 
            // translationSettingsDataGrid
            // 
            this.translationSettingsDataGrid.ContextMenuStrip = this.contextMenu;
            this.translationSettingsDataGrid.DataList = null;
            this.translationSettingsDataGrid.Location = new System.Drawing.Point(0, 0);
            this.translationSettingsDataGrid.Name = "translationSettingsDataGrid";
            this.translationSettingsDataGrid.Size = new System.Drawing.Size(673, 304);
            this.translationSettingsDataGrid.TabIndex = 7;
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuOpenForTranslation,
            this.toolStripMenuItemViewEditViewComments,
            this.line1_toolStripMenuItem,
            this.toolStripMenuItemRemove,
            this.toolStripMenuItemImportRentaZoBilingual,
            this.toolStripMenuItemExportBilingual,
            this.toolStripMenuItemAddToCorpus});
            this.contextMenu.Name = "contextMenuStrip";
            this.contextMenu.ShowImageMargin = false;
            this.contextMenu.Size = new System.Drawing.Size(187, 164);
            // 
            // toolStripMenuOpenForTranslation
            // 
            this.toolStripMenuOpenForTranslation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.toolStripMenuOpenForTranslation.Name = "toolStripMenuOpenForTranslation";
            this.toolStripMenuOpenForTranslation.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuOpenForTranslation.Text = "Open For Translation";
            this.toolStripMenuOpenForTranslation.Click += new System.EventHandler(this.toolStripMenuOpenForTranslation_Click);
            // 
            // line1_toolStripMenuItem
            // 
            this.line1_toolStripMenuItem.Name = "line1_toolStripMenuItem";
            this.line1_toolStripMenuItem.Size = new System.Drawing.Size(183, 6);
            // 
            // toolStripMenuItemRemove
            // 
            this.toolStripMenuItemRemove.Name = "toolStripMenuItemRemove";
            this.toolStripMenuItemRemove.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemRemove.Text = "Remove";
            this.toolStripMenuItemRemove.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // toolStripMenuItemImportRentaZoBilingual
            // 
            this.toolStripMenuItemImportRentaZoBilingual.Name = "toolStripMenuItemImportRentaZoBilingual";
            this.toolStripMenuItemImportRentaZoBilingual.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemImportRentaZoBilingual.Text = "Import";
            this.toolStripMenuItemImportRentaZoBilingual.Click += new System.EventHandler(this.importRentaZoBilingualToolStripMenuItem_Click);
            // 
            // toolStripMenuItemExportBilingual
            // 
            this.toolStripMenuItemExportBilingual.Name = "toolStripMenuItemExportBilingual";
            this.toolStripMenuItemExportBilingual.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemExportBilingual.Text = "Export Bilingual";
            this.toolStripMenuItemExportBilingual.Click += new System.EventHandler(this.toolStripMenuItemExportBilingual_Click);
            // 
            // toolStripMenuItemAddToCorpus
            // 
            this.toolStripMenuItemAddToCorpus.Name = "toolStripMenuItemAddToCorpus";
            this.toolStripMenuItemAddToCorpus.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemAddToCorpus.Text = "Add To LiveDocs Corpus";
            this.toolStripMenuItemAddToCorpus.Click += new System.EventHandler(this.toolStripMenuItemAddToCorpus_Click);
            // 
            // toolStripMenuItemViewEditViewComments
            // 
            this.toolStripMenuItemViewEditViewComments.Name = "viewEditViewCommentsToolStripMenuItem";
            this.toolStripMenuItemViewEditViewComments.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemViewEditViewComments.Text = "View/Edit view comments";
            this.toolStripMenuItemViewEditViewComments.Click += new System.EventHandler(this.viewEditViewCommentsToolStripMenuItem_Click);
            // 
            // ViewsProjectSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitHorizontal);
            this.Name = "ViewsProjectSettingsControl";
            this.Size = new System.Drawing.Size(673, 405);
            this.Resize += new System.EventHandler(this.ViewsProjectSettingsControl_Resize);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.splitVertical.Panel1.ResumeLayout(false);
            this.splitVertical.Panel1.PerformLayout();
            this.splitVertical.Panel2.ResumeLayout(false);
            this.splitVertical.Panel2.PerformLayout();
            this.splitVertical.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.splitHorizontal.Panel1.ResumeLayout(false);
            this.splitHorizontal.Panel2.ResumeLayout(false);
            this.splitHorizontal.ResumeLayout(false);
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// These are the designer-created controls. SetLinkEnabledStates keeps each link label and
        /// its context menu item in the same enabled state.
        /// </summary>
        private System.Windows.Forms.LinkLabel linkOpenForTranslation;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.SplitContainer splitVertical;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.SplitContainer splitHorizontal;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuOpenForTranslation;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripSeparator line1_toolStripMenuItem;
        private System.Windows.Forms.LinkLabel linkLabelExportBilingual;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExportBilingual;
        private System.Windows.Forms.LinkLabel linkLabelRemove;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRemove;
        private System.Windows.Forms.LinkLabel linkLabelImportRentaZoBilingual;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemImportRentaZoBilingual;
        private RentaZo.Project.TabDocuments.TranslationSettingsDataGrid translationSettingsDataGrid;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx linkLabelAssign;
        private System.Windows.Forms.LinkLabel linkAddToCorpus;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAddToCorpus;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemViewEditViewComments;

        #endregion
    }
}
