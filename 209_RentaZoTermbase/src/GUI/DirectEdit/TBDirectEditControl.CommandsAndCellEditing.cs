/*
 * Wires the term base grid editor's commands, attaches the control to its open term base document,
 * and keeps command state in step with the current edit mode and selection. Cell text typed into
 * the grid is split by ParseData and reconciled term by term into a TBItem by parseTermList, first
 * on a clone during validation and then on the real entry when editing ends. Review support
 * approves selected entries and shows their history, using the shared maps of deleted entry
 * positions and ids. Find runs through the document's direct-edit handler: FindNext starts or
 * continues a search, findNextResult remaps positions in duplicate mode, and selectFindResult
 * highlights the match inside the cell's editing text box. InitCommandTable registers the fixed
 * bindings, while OnDocumentAttached later adds the review and rights-gated ones, so
 * handleUpdateCommandUI checks Contains before touching those.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text.RegularExpressions;

using RentaZo.Common.ResFx;
using RentaZo.Common;
using RentaZo.Common.Model;

using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Grids;
using RentaZo.Controls.Security;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.CoreStructures;


using TBEntry = RentaZo.Termbase.Common.TBEntry;
using TBInfo = RentaZo.Termbase.Common.TBInfo;
using TBCaseMatchingPolicy = RentaZo.Termbase.Common.TBCaseMatchingPolicy;
using TBManualMatchingPolicy = RentaZo.Termbase.Common.TBManualMatchingPolicy;
using TBSearchResult = RentaZo.Termbase.Common.TBSearchResult;
using TBItem = RentaZo.Termbase.Common.TBItem;
using TBTerm = RentaZo.Termbase.Common.TBTerm;
using TBFindOptions = RentaZo.Termbase.Common.TBFindOptions;
using ITBExportHandler = RentaZo.Termbase.Common.ITBExportHandler;
using ItemUpdatedEventArgs = RentaZo.Termbase.Common.ItemUpdatedEventArgs;
using RentaZo.ApplicationFramework;
using RentaZo.Common.Framework;
using SecurityHelper = RentaZo.Controls.Security.SecurityHelper;

namespace RentaZo.Termbase.GUI.DirectEdit {
	public partial class TBDirectEditControl: DocumentControl {

        #region -=: Overrides of document control :=-

        /// <summary>
        /// Initializes the command table of the control.
        /// </summary>
        protected override void InitCommandTable() {
            // The bindings registered here exist for every document; the history, approval,
            // export, import and properties bindings are only added in OnDocumentAttached, which
            // is why the UI update code tests for their presence before using them.
            base.addCommandBindingWithHandler("TBNew", new CommandBinding.CommandHandler(newentry), false);
            base.addCommandBindingWithHandler("TBDelete", new CommandBinding.CommandHandler(delete), false);
            base.addCommandBindingWithHandler("AddTermEntry", new CommandBinding.CommandHandler(quickAddTerm), false);
            base.addCommandBindingWithHandler(AppCommands.Concordance, concordance, false);
            base.addCommandBindingWithHandler(AppCommands.ConcordanceSource, concordanceSource, false);
            base.addCommandBindingWithHandler(AppCommands.ConcordanceTarget, concordanceTarget, false);
            // This must come after the AddTermEntry binding is registered, because the edit
            // control is handed the binding object from commandBindingTable so it can use the same
            // shortcut.
            editTBEntryControl.ShortcutQuickAddTerm = commandBindingTable["AddTermEntry"];
            base.addCommandBindingWithHandler("TBFilter", new CommandBinding.CommandHandler(filter), false);
            base.addCommandBindingWithHandler("TBTidyUpView", new CommandBinding.CommandHandler(tidyUpView), false);
            base.addCommandBindingWithHandler("TBSelectAll", new CommandBinding.CommandHandler(SelectAll), false);

            //This is just for do not enable the export commands (Export Active Document to file, Export Active Document as text)
            base.addCommandBindingWithHandler("ExportActiveDocument", new CommandBinding.CommandHandler(OnDummy), false);
            base.addCommandBindingWithHandler("ExportActiveDocAsText", new CommandBinding.CommandHandler(OnDummy), false);
            // The three active-row layout commands also get the do-nothing handler, and
            // handleUpdateCommandUI sets IsEnabled to false on all five of these bindings on every
            // refresh.
            base.addCommandBindingWithHandler(RentaZo.ApplicationFramework.AppCommands.ActiveRowAnywhere, new CommandBinding.CommandHandler(OnDummy), false);
            base.addCommandBindingWithHandler(RentaZo.ApplicationFramework.AppCommands.ActiveRowMiddleLeftRight, new CommandBinding.CommandHandler(OnDummy), false);
            base.addCommandBindingWithHandler(RentaZo.ApplicationFramework.AppCommands.ActiveRowHorizontal, new CommandBinding.CommandHandler(OnDummy), false);
            
            //Find 
            base.addCommandBindingWithHandler("Find", new CommandBinding.CommandHandler(OnFind), false);
            base.addCommandBindingWithHandler("Replace", new CommandBinding.CommandHandler(OnReplace), false);

            // Remove-duplicates is enabled only in normal mode, while back-to-normal and the merge
            // and mark commands below are enabled and shown only outside normal mode.
            base.addCommandBindingWithHandler("TBRemoveDuplicates", new CommandBinding.CommandHandler(onRemoveDuplicates), false);
            base.addCommandBindingWithHandler("TBBackToNormalMode", new CommandBinding.CommandHandler(onBackToNormalMode), false);
            base.addCommandBindingWithHandler("TBHelp", new CommandBinding.CommandHandler(onHelp), false);

            //"Merge with current" button
            base.addCommandBindingWithHandler("TBMergeCurrent", new CommandBinding.CommandHandler(commitCurrent), false);
            //"Merge all" button
            base.addCommandBindingWithHandler("TBMergeAll", new CommandBinding.CommandHandler(commitAllDuplicates), false);
            //"Mark as master" button
            base.addCommandBindingWithHandler("TBMarkAsMaster", new CommandBinding.CommandHandler(markEntryAsMaster), false);
            //"Mark for merge" button
            base.addCommandBindingWithHandler("TBMarkForMerge", new CommandBinding.CommandHandler(markEntryAsMerge), false);
            //"Mark for delete" button
            base.addCommandBindingWithHandler("TBMarkForDelete", new CommandBinding.CommandHandler(markEntryAsDelete), false);
            //"Mark to skip" button
            base.addCommandBindingWithHandler("TBMarkToSkip", new CommandBinding.CommandHandler(markEntryAsSkip), false);
        }

        /// <summary>
        /// Shared handler for the bindings this control keeps disabled; it does nothing and reports
        /// the command as handled.
        /// </summary>
        private bool OnDummy() {
            return true;
        }

        /// <summary>
        /// Opens the help page for editing a term base and reports the command as handled.
        /// </summary>
        private bool onHelp(){
            HelpHelper.ShowHelp("edit-term-base.html");
            return true;
        }

        /// <summary>
        /// Does actions when a document is attached to the control.
        /// </summary>
        protected override void OnDocumentAttached()
        {
            // These subscriptions let the control dispose itself when the application closes or
            // when an exception leaves its document no longer open; Dispose removes both of them.
            RentaZo.Controls.Application.ExceptionHandler.Instance.CloseApplication += UnInitHandler;
            RentaZo.Controls.Application.ExceptionHandler.Instance.ExceptionOccured += HandleException;

            ((ITBExportHandler)Document.TBDirectEditHandler).ReturnImages = editTBEntryControl.DisplayImages;
            Document.TBDirectEditHandler.AsyncResources = true;
            Document.TBDirectEditHandler.ItemUpdated += TBDirectEditHandler_ItemUpdated;

            //Is TB reviewable
            if (Document.Reviewable) {
                // History and approval commands are registered only for reviewable term bases, so
                // other code must check that these bindings exist before using them.
                base.addCommandBindingWithHandler("TBShowEntryHistory", new CommandBinding.CommandHandler(showEntryHistory), false);
                base.addCommandBindingWithHandler("TBApproveCurrentEntry", new CommandBinding.CommandHandler(approveCurrentEntry), false);
               
                // The checked state of the history command and the visibility of the history box
                // and its label all follow the stored user setting; setColumnSizes is called once
                // the visibility has been chosen.
                if(UserApplicationData.Instance.ShowEntryHistory) {
                    commandBindingTable["TBShowEntryHistory"].IsChecked = true;
                    rtbHistory.Visible = true;
                    lblHistory.Visible = true;
                }else {
                    commandBindingTable["TBShowEntryHistory"].IsChecked = false;
                    rtbHistory.Visible = false;
                    lblHistory.Visible = false;
                }
                setColumnSizes();
            }
            

            // Export, import and properties are registered only when the rights checks pass; an
            // access-denied exception from either check is swallowed, those three bindings are
            // never added, and the rest of the attach sequence still runs.
            try {
                // TBInfo is read as GlobalInfo: a server resource is checked by its URL and GUID,
                // a directory resource by its directory, each against the edit permission.
                if((Document.TBInfo as RentaZo.Common.ResFx.GlobalInfo).Type == ResourceType.Resource) {
                    SecurityHelper.AssertGlobalRight((Document.TBInfo as RentaZo.Common.ResFx.GlobalInfo).Url, (Document.TBInfo as RentaZo.Common.ResFx.GlobalInfo).Guid, RentaZo.Security.TermbasePCR.Permissions.CanEdit);
                }
                if((Document.TBInfo as RentaZo.Common.ResFx.GlobalInfo).Type == ResourceType.DirectoryResource) {
                    TBOperationsHelper.AssertOfflineRight((Document.TBInfo as RentaZo.Common.ResFx.GlobalInfo).Directory, (int)RentaZo.Security.TermbasePCR.Permissions.CanEdit);
                }
                
                base.addCommandBindingWithHandler("TBExport", new CommandBinding.CommandHandler(export), false);
                base.addCommandBindingWithHandler("TBImport", new CommandBinding.CommandHandler(import), false);
          
                base.addCommandBindingWithHandler("TBProperties", new CommandBinding.CommandHandler(properties), false);

                
            } catch (UnAuthorizedAccessException) {
            } catch (System.ServiceModel.Security.SecurityAccessDeniedException) {
            }
            initLanguageControls();

            // The first selector gets the first language and the second gets the second language,
            // or the first again when only one exists; for example, languages [en, de, fr] give en
            // and de, while [en] gives en twice, and with no languages neither selector is set.
            if (Document.TBInfo.Languages.Count > 0) {
                languageControl1.SelectedLanguage = new Languages.Language(Document.TBInfo.Languages[0]);
                languageControl2.SelectedLanguage = new Languages.Language(Document.TBInfo.Languages[Document.TBInfo.Languages.Count > 1 ? 1 : 0]);
            }

            // New terms created in the edit control use the term base's default options per
            // language.
            editTBEntryControl.LangSetts = Document.TBInfo.LanguageNewDefaultOptions;

            // update runs before the control is enabled and the editing flag is set, so this first
            // refresh happens with editing still false.
            update(false);
            this.Enabled = true;
            editing = true;

            // A status label is created and handed to the document's status strip, and
            // updateStatusbar is then called to refresh it.
            statusLabelForDuplicateMode = new ToolStripStatusLabelEx();
            statusLabelForDuplicateMode.Visible = true;
            statusLabelForDuplicateMode.Text = "help";
            Document.DoSetStatusStripItems(new ToolStripStatusLabel[] { statusLabelForDuplicateMode });
            updateStatusbar();
        }

        //entry image has been loaded
        private void TBDirectEditHandler_ItemUpdated(ItemUpdatedEventArgs args) {
            // Passes the entry whose image finished loading to the edit control so it can show the
            // image.
            editTBEntryControl.ImageLoaded(args.Item.Entry);
        }

        /// <summary>
        /// Closing is always allowed here; the check for unsaved moderated changes is done in
        /// CanClose.
        /// </summary>
        protected override bool OnClose(bool closeApp) {
            return true;
        }

        /// <summary>
        /// Decides whether the document may close; with no handler or no edited entries it returns
        /// the current canClose value unchanged, otherwise it saves pending changes one of two ways
        /// and returns the flag they leave behind.
        /// </summary>
        public bool CanClose() {
            if (Document.TBDirectEditHandler != null && editedEntryCount != 0) {
                // Only a saved current entry that needs moderation and has unsaved changes goes
                // through the close-time save; entryChanged then sets canClose, and when closing
                // is refused the edit control is marked changed again so the edits are not treated
                // as saved.
                if (curEntry != null && curEntry.ID != -1 && Document.TBDirectEditHandler.GetItemNeedsModeration(getEntryPosition(curEntry.ID)) && editTBEntryControl.EntryChanged) {
                    // The closing and prevCurEntryChanged flags are set before SaveChangesOnClose
                    // and entryChanged run, and closing is reset afterwards, so it is true only
                    // during this save.
                    closing = true;
                    prevCurEntryChanged = true;
                    editTBEntryControl.SaveChangesOnClose();
                    // Both the current and previous entry are taken from the edit control after
                    // saving, so entryChanged works on the saved state.
                    curEntry = prevCurEntry = editTBEntryControl.Entry;

                    entryChanged();
                    if (!canClose)
                        editTBEntryControl.EntryChanged = true;
                    closing = false;
                } else {
                    // Without a moderated pending change, closing is allowed and any plain
                    // modification is saved first.
                    canClose = true;
                    editTBEntryControl.SaveChangesIfWasModification();
                }
            }

            return canClose;
        }


        /// <summary>
        /// Disposes the control when the application closes.
        /// </summary>
        void UnInitHandler() {
            this.Dispose(true);
        }

        /// <summary>
        /// On any reported exception, the control disposes itself only if its document is no longer
        /// among the main window's open documents.
        /// </summary>
        void HandleException(Exception e) {
            if (!MainWindowManager.Instance.Documents.Contains(Document)) {
                this.Dispose(true);
            }
        }


        protected override void Dispose(bool disposing) {
            // The disposed flag makes the cleanup run once, since both exception handler events
            // and the framework can call Dispose; base.Dispose is still called every time.
            if (!disposed) {
                disposed = true;
                RentaZo.Controls.Application.ExceptionHandler.Instance.CloseApplication -= UnInitHandler;
                RentaZo.Controls.Application.ExceptionHandler.Instance.ExceptionOccured -= HandleException;
                // The document is uninitialised only while it still has a direct-edit handler.
                if (Document != null && Document.TBDirectEditHandler != null) {
                    ((TBDirectEditDocument)Document).UnInit();

                }
            }
            base.Dispose(disposing);
        }

        private void tbEntryDirectEditControl1_OnUpdate(object sender, EventArgs e) {
            // Changes reported by the edit control trigger a refresh of every command's state.
            UpdateCommandUI();
        }


        /// <summary>
        /// Recomputes enabled and hidden state for the bindings from the current selection and edit
        /// mode on every command UI refresh.
        /// </summary>
        protected override void handleUpdateCommandUI() {
            commandBindingTable["ExportActiveDocument"].IsEnabled = false;
            commandBindingTable["ExportActiveDocAsText"].IsEnabled = false;
            commandBindingTable[RentaZo.ApplicationFramework.AppCommands.ActiveRowAnywhere].IsEnabled = false;
            commandBindingTable[RentaZo.ApplicationFramework.AppCommands.ActiveRowMiddleLeftRight].IsEnabled = false;
            commandBindingTable[RentaZo.ApplicationFramework.AppCommands.ActiveRowHorizontal].IsEnabled = false;

            // With exactly one row selected, delete is disabled when that position is one of the
            // values in deletedEntryPositions; for example, with {-3: 7} and row 7 selected,
            // delete is off, while zero or several selected rows leave it on at this step.
            if (selectedPositionManager.SelectedRowCount == 1) {
                //if new line is present don't allow to delete that line
                if (deletedEntryPositions.ContainsValue(selectedPositionManager.GetSelectedPosition(0))) {
                    commandBindingTable["TBDelete"].IsEnabled = false;
                } else {
                    commandBindingTable["TBDelete"].IsEnabled = true;
                }
            } else {
                commandBindingTable["TBDelete"].IsEnabled = true;
            }

            bool isNormalMode = TBEditMode == TBEditControlMode.NormalMode;
            commandBindingTable["TBNew"].IsEnabled = isNormalMode;
            // Delete is then also tied to normal mode, so it ends enabled only in normal mode and
            // when the single-row check above allowed it.
            commandBindingTable["TBDelete"].IsEnabled = isNormalMode && commandBindingTable["TBDelete"].IsEnabled;
            commandBindingTable["TBFilter"].IsEnabled = isNormalMode;
            if (commandBindingTable.Contains("TBImport"))
                commandBindingTable["TBImport"].IsEnabled = isNormalMode;
            if (commandBindingTable.Contains("TBExport"))
                commandBindingTable["TBExport"].IsEnabled = isNormalMode;

            if (commandBindingTable.Contains("TBRemoveDuplicates"))
                commandBindingTable["TBRemoveDuplicates"].IsEnabled = isNormalMode;

            // In normal mode the duplicate commands are both disabled and hidden; outside normal
            // mode they are enabled and shown.
            if (commandBindingTable.Contains("TBBackToNormalMode"))
                commandBindingTable["TBBackToNormalMode"].IsEnabled = !isNormalMode;
            if (commandBindingTable.Contains("TBMergeCurrent"))
                commandBindingTable["TBMergeCurrent"].IsEnabled = !isNormalMode;
            if (commandBindingTable.Contains("TBMergeAll"))
                commandBindingTable["TBMergeAll"].IsEnabled = !isNormalMode;
            if (commandBindingTable.Contains("TBMarkAsMaster"))
                commandBindingTable["TBMarkAsMaster"].IsEnabled = !isNormalMode;
            if (commandBindingTable.Contains("TBMarkForMerge"))
                commandBindingTable["TBMarkForMerge"].IsEnabled = !isNormalMode;
            if (commandBindingTable.Contains("TBMarkForDelete"))
                commandBindingTable["TBMarkForDelete"].IsEnabled = !isNormalMode;
            if (commandBindingTable.Contains("TBMarkToSkip"))
                commandBindingTable["TBMarkToSkip"].IsEnabled = !isNormalMode;

            if (commandBindingTable.Contains("TBBackToNormalMode"))
                commandBindingTable["TBBackToNormalMode"].IsHidden = isNormalMode;
            if (commandBindingTable.Contains("TBMergeCurrent"))
                commandBindingTable["TBMergeCurrent"].IsHidden = isNormalMode;
            if (commandBindingTable.Contains("TBMergeAll"))
                commandBindingTable["TBMergeAll"].IsHidden = isNormalMode;
            if (commandBindingTable.Contains("TBMarkAsMaster"))
                commandBindingTable["TBMarkAsMaster"].IsHidden = isNormalMode;
            if (commandBindingTable.Contains("TBMarkForMerge"))
                commandBindingTable["TBMarkForMerge"].IsHidden = isNormalMode;
            if (commandBindingTable.Contains("TBMarkForDelete"))
                commandBindingTable["TBMarkForDelete"].IsHidden = isNormalMode;
            if (commandBindingTable.Contains("TBMarkToSkip"))
                commandBindingTable["TBMarkToSkip"].IsHidden = isNormalMode;

            // The duplicate command panel needs all three: a mode other than normal, a window
            // large enough for the panel, and the ribbon links setting.
            duplicateCommandPanel.Visible = !isNormalMode && isWindowSizeEnoughForCommandPanel() &&
                UserApplicationData.Instance.RibbonShowLinks;

            SetMenuVisibility();
        }


        #endregion

        #region -=: GUI Element handling functions :=-

        private void btnHelp_Click(object sender, EventArgs e) {
            // Opens the direct-edit help page.
            HelpHelper.ShowHelp("tb_direct_edit.html");
        }

        private void dataGridViewEx1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e) {
            // A cell entering edit gets a light green background; CellEndEdit restores white in
            // normal mode or the duplicate action colour otherwise.
            DataGridViewCell cell = dataGridViewEx1.Rows[e.RowIndex].Cells[e.ColumnIndex];
            cell.Style.BackColor = Color.FromArgb(192, 255, 192);
        }

        /// <summary>
        /// Reconciles an item's terms with the typed list and returns true when terms were added,
        /// removed, cleared or given new wildcard text or boundaries; cancelled is set only when
        /// complain is true and the user rejects a failed wildcard parse, and a null item returns
        /// false with cancelled untouched.
        /// </summary>
        private bool parseTermList(string termlist, TBItem item, bool complain, ref bool cancelled) {
            // termlist must not be null, since ParseData calls Split on it; parsing happens before
            // the null item check.
            string[] arr = ParseData(termlist);

            bool changed = false;

            if (item == null) {
                return false;
            }

            // When the text has no pieces, for example an empty cell, all terms are cleared and a
            // change is reported only if there were terms before.
            if (arr == null || arr.Length == 0) {
                changed = item.Terms.Count > 0;
                item.Terms.Clear();
                return changed; /* rapid exit */
            }

            // termTexts and boundaryArrays run parallel to arr: index i of each belongs to the
            // same typed piece.
            string[] termTexts = new string[arr.Length];
            int[][] boundaryArrays = new int[arr.Length][]; //~text might be wildcard
            for (int i = 0; i < arr.Length; i++) {
                string str = arr[i];
                int[] boundaries = null;

                // With custom prefix support each piece goes through TryParseWildcards to get the
                // plain text and its boundaries; if parsing fails, the raw piece is kept without
                // boundaries when the term already exists, when complain is false, or when the
                // user accepts, and otherwise the method returns before the item is changed.
                if (Document.TBDirectEditHandler.SupportsCustomPrefix && 
                    !CustomPrefixMatchingHelper.TryParseWildcards(arr[i], item.Language, out str, out boundaries)) {

                    //we show a message || not, because
                    // if it is already in the list,
                    // or if the uesr sais it is okay
                    if(item.ContainsTerm(arr[i]) || !complain || CustomPrefixMatchingHelperGui.ShowMsgParseFailed()) {
                        termTexts[i] = arr[i];
                        continue;
                    } else {
                        cancelled = true;
                        return false;
                    }
                    
                }

                termTexts[i] = str;
                boundaryArrays[i] = boundaries;

                // A change is recorded when wildcard parsing yields boundaries or alters the text,
                // even if a term with that text already exists.
                if (boundaries != null || str != arr[i]) {
                    changed = true;
                }
            }

            // Old terms are copied before any additions so a new term at index i can inherit
            // IsForbidden from the term that held index i; for example, old [a (forbidden), b]
            // with typed "c, b" makes c forbidden.
            List<TBTerm> oldTerms = new List<TBTerm>(item.Terms);

            for (int i = 0; i < termTexts.Length; i++) {
                if (!item.ContainsTerm(termTexts[i])) {
                    TBTerm term = new TBTerm();
                    term.Text = termTexts[i];
                    term.PrefixBoundaries = boundaryArrays[i];
                    // Defaults are applied before IsForbidden is copied, so the copied flag
                    // overrides the default.
                    NewTermDefaultSettingsHelper.SetDefaultSettingsForNewTerm(
                        this.Document.TBInfo.LanguageNewDefaultOptions,
                        term,
                        item.Language);

                    if(oldTerms.Count > i) {
                        term.IsForbidden = oldTerms[i].IsForbidden;
                    }

                    item.Terms.Add(term);
                    changed = true;
                } else {
                    // For an existing term only the first term with the same text is updated, and
                    // its boundaries are replaced unless its WildText already equals the raw typed
                    // piece.
                    foreach (TBTerm tbTerm in item.Terms) {
                        if (tbTerm.Text == termTexts[i]) { //Maybe we have just entered the wildcard (for non-custom-prefix terms)
                            if(tbTerm.WildText == arr[i])
                                break;
                            tbTerm.PrefixBoundaries = boundaryArrays[i];
                            break;
                        }
                    }
                }
            }

            // Terms whose text is absent from termTexts are removed, and i is decremented so the
            // element that slides down is checked; for example, terms [a, b, c] with texts [a, c]
            // remove b and then test c at the same index.
            for (int i = 0; i < item.Terms.Count; i++) {
                int j = 0;
                for (j = 0; j < arr.Length; j++) {
                    if (item.Terms[i].Text == termTexts[j])
                        break;
                }

                if (j == arr.Length) {
                    item.Terms.RemoveAt(i);
                    changed = true;
                    i--;
                }
            }
            return changed;
        }

        /// <summary>
        /// Validates an in-progress edit against a clone so the entry itself is never changed here;
        /// cells not in edit mode, rows without an id in column 1 and rows with a negative id are
        /// skipped.
        /// </summary>
        private void dataGridViewEx1_CellValidating(object sender, DataGridViewCellValidatingEventArgs e) {
            DataGridViewCell cell = dataGridViewEx1.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (cell.IsInEditMode == false)
                return;
            if (dataGridViewEx1.Rows[e.RowIndex].Cells[1].Value == null)
                return;
            int id = (int)dataGridViewEx1.Rows[e.RowIndex].Cells[1].Value;            
            if (id < 0)
                return;
            TBEntry entry = getEntryByPosition(getEntryPosition(id));

            TBItem item = null;
            string data = e.FormattedValue.ToString();

            // Column 2 holds lang1 and column 3 lang2; an existing item is cloned, otherwise a new
            // empty item in that language is used.
            if (e.ColumnIndex == 2 && entry.Languages.ContainsStrict(lang1))
                item = entry.Languages[lang1].Clone();
            else if (e.ColumnIndex == 3 && entry.Languages.ContainsStrict(lang2))
                item = entry.Languages[lang2].Clone();
            else
                item = new TBItem(e.ColumnIndex == 2 ? lang1 : lang2);

            bool cancelled = false; //we should cancel the edit

            // With complain true a failed wildcard parse asks the user, and a rejection cancels
            // the edit so the grid keeps the cell in edit mode.
            parseTermList(data, item, true, ref cancelled);
            e.Cancel = cancelled;

        }

        /// <summary>
        /// Commits the edited cell text into the real entry; a negative id in column 1 means the
        /// row is the current entry rather than one looked up by position.
        /// </summary>
        private void dataGridViewEx1_CellEndEdit(object sender, DataGridViewCellEventArgs e) {
            DataGridViewCell cell = dataGridViewEx1.Rows[e.RowIndex].Cells[e.ColumnIndex];

            if (dataGridViewEx1.Rows[e.RowIndex].Cells[1].Value == null)
                return;
            int id = (int)dataGridViewEx1.Rows[e.RowIndex].Cells[1].Value;
            
            TBEntry entry; 
            if (id < 0)
                entry = curEntry;
            else
                entry = getEntryByPosition(getEntryPosition(id));

            if (entry == null)
                return;
            TBItem item = null;
            // cell.Value is read with ToString, so it must not be null at this point.
            string data = cell.Value.ToString();

            // Restores the background set in CellBeginEdit; in duplicate mode the colour comes
            // from the row's duplicate action, looked up by row index in duplicatedEntryList.
            if (TBEditMode == TBEditControlMode.NormalMode) {
                cell.Style.BackColor = Color.FromArgb(255, 255, 255);
            } else {
                cell.Style.BackColor = duplicatedEntryColorDictionary[duplicatedEntryList[e.RowIndex].Action];
            }

            // A missing language item is added to the entry before parsing, so the parsed terms
            // are written into the entry itself.
            if (e.ColumnIndex == 2) {
                if (entry.Languages.ContainsStrict(lang1) == false) {
                    entry.Languages.Add(new TBItem(lang1));
                }
                item = entry.Languages[lang1];
            } else if (e.ColumnIndex == 3) {
                if (entry.Languages.ContainsStrict(lang2) == false) {
                    entry.Languages.Add(new TBItem(lang2));
                }
                item = entry.Languages[lang2];
            }
            bool changed = false;
            bool cancelled = false; //setting this is pointless here

            // complain is false because validation already asked the user, so a failed wildcard
            // parse now keeps the raw text silently; only a real change notifies the entry-changed
            // handler.
            changed = parseTermList(data, item, false, ref cancelled);
            if (changed) {
                editTBEntryControl_TBEntryChanged(this, entry);
            }
        }

        /// <summary>
        /// Splits on the current culture's list separator followed by a space and drops empty
        /// pieces, returning null instead of an empty array; with a comma separator, "car, auto"
        /// gives [car, auto], while "car,auto" stays one piece.
        /// </summary>
        private string[] ParseData(string text) {
            string[] arr = text.Split(new string[] { System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator + " " }, StringSplitOptions.RemoveEmptyEntries);
            return arr.Length == 0 ? null : arr;
        }
        #endregion

        #region -=: Handling TB Entry history :=-
        /// <summary>
        /// Shows the recent terabase entries.
        /// </summary>
        private bool showEntryHistory() {
            // Toggles the checked state, stores it as the user setting, and lets fixHistory(false)
            // apply it.
            commandBindingTable["TBShowEntryHistory"].IsChecked = !commandBindingTable["TBShowEntryHistory"].IsChecked;
            if (commandBindingTable["TBShowEntryHistory"].IsChecked) {
                UserApplicationData.Instance.ShowEntryHistory = true;
            } else {
                UserApplicationData.Instance.ShowEntryHistory = false;
            }
            fixHistory(false);
            return true;
        }


        /// <summary>
        /// Approves the current TB Entry.
        /// </summary>
        private bool approveCurrentEntry() {
            
            // With no current entry, or a current entry whose ID is -1, nothing is approved but
            // the command still counts as handled.
            if (curEntry == null || curEntry.ID == -1) {
                return true;
            }

            // Several selected rows need confirmation first; answering No ends the command without
            // approving anything.
            if (selectedPositionManager.SelectedRowCount > 1) {
                string title = AppDefines.AppName;
                string message = RentaZoResourceManager.Instance.GetString("TBDirectEdit.WantApproveSelectedEntries");

                DialogResult result = MessageBox.Show(ParentForm,
                                                                   message,
                                                                   title,
                                                                   MessageBoxButtons.YesNo,
                                                                   MessageBoxIcon.Question);

                if (result == DialogResult.No) {
                    return true;
                }
            }

            // The selection is walked backwards so RemoveSelectedPositionAt(i) cannot shift
            // indexes not yet visited; a negative id marks a deleted entry, which leaves the
            // selection and is approved at its real position from deletedEntryPositions.
            for (int i = selectedPositionManager.SelectedRowCount - 1; i >= 0; i--) {

                int id = getEntryByPosition(selectedPositionManager.GetSelectedPosition(i)).ID;
                //the entry has been deleted
                if (id < 0) {
                    selectedPositionManager.RemoveSelectedPositionAt(i);
                }

                if (id < 0)
                    ApproveItem(deletedEntryPositions[id]);
                else {
                    ApproveItem(selectedPositionManager.GetSelectedPosition(i));
                }
            }

            // After the grid is refreshed and the selection reapplied, history is shown for the
            // last selected row, whose grid row index is its position minus offset and whose id is
            // read from column 1.
            update(true);

            SetSelectedRowsInGrid();

            if (selectedPositionManager.SelectedRowCount > 0) {
                int id_2 = int.Parse(dataGridViewEx1.Rows[selectedPositionManager.GetSelectedPosition(selectedPositionManager.SelectedRowCount - 1) - offset].Cells[1].Value.ToString());
                if (id_2 < 0)
                    ShowHistory(deletedEntryPositions[id_2]);
                else {
                    ShowHistory(selectedPositionManager.GetSelectedPosition(selectedPositionManager.SelectedRowCount - 1));
                }
            } else {
                rtbHistory.Clear();
            }

            return true;
        }

        /// <summary>
        /// Approves the item.
        /// </summary>
        /// <param name="pos">The pos.</param>
        private void ApproveItem(int pos) {
            // Only reviewable term bases with an item needing moderation are approved; if the
            // position belongs to a deleted entry, its id is taken from deletedEntryIds or
            // pendingDeletionEntryIds, both keyed by position, and removed there and from
            // deletedEntryPositions.
            if (Document.Reviewable && (Document.TBDirectEditHandler.GetItemNeedsModeration(pos))) {
                Document.TBDirectEditHandler.ApproveItem(pos);

                if (deletedEntryPositions.ContainsValue(pos)) {
                    int id = 0;
                    if (deletedEntryIds.ContainsKey(pos)) {
                        id = deletedEntryIds[pos];
                        deletedEntryIds.Remove(pos);
                    } else if (pendingDeletionEntryIds.ContainsKey(pos)) {
                        id = pendingDeletionEntryIds[pos];
                        pendingDeletionEntryIds.Remove(pos);
                    }
                    deletedEntryPositions.Remove(id);
                    prevCurEntry = null;
                }
            }
        }
        #endregion

        #region -=: Find and Replace Handling :=-
        private void FindNext(TBFindOptions options, string text) {
            // Ending the cell edit first makes the search run over committed data; a startIndex of
            // -1 means searching has run out, so the find state is reset and no more matches is
            // reported.
            dataGridViewEx1.EndEdit();
            if (startIndex == -1) {
                ResetFindSettings();
                string message = RentaZoResourceManager.Instance.GetString("FindReplace.NoMoreMatches");
                MessageBox.Show(ParentForm, message, AppDefines.AppName);
                return;
            }

            // The handler's source and target languages are set to the grid's two languages before
            // each search.
            Document.TBDirectEditHandler.SourceLanguage = lang1;
            Document.TBDirectEditHandler.TargetLanguage = lang2;

            // A change of text or of any of the four options starts a new search from startIndex
            // and stores its first hit as firstResult; otherwise the previous search continues.
            if (prevFind != text
                    || findPrevCaseMatch != options.CaseMatch
                    || findPrevMatchType != options.MatchType
                    || findPrevSearchForward != options.SearchForward
                    || findPrevWrapAround != options.WrapAround) {
                prevFind = text;
                findPrevCaseMatch = options.CaseMatch;
                findPrevMatchType = options.MatchType;
                findPrevSearchForward = options.SearchForward;
                findPrevWrapAround = options.WrapAround;
                result = null;

                int foundResult = Document.TBDirectEditHandler.IssueNewSearch(text, startIndex, options);
                // A zero result from IssueNewSearch skips fetching; when a fetch fails after a
                // nonzero result, FindPrevious steps the handler back before the no-more-matches
                // message.
                if (foundResult != 0) {
                    result = firstResult = findNextResult();
                }
                if (result == null) {
                    if (foundResult != 0)
                        Document.TBDirectEditHandler.FindPrevious();
                    ResetFindSettings();
                    string message = RentaZoResourceManager.Instance.GetString("FindReplace.NoMoreMatches");
                    MessageBox.Show(ParentForm, message, AppDefines.AppName);
                    return;
                }
            } else {
                result = findNextResult();
                if (result == null) {
                    Document.TBDirectEditHandler.FindPrevious();
                    ResetFindSettings();
                    string message = RentaZoResourceManager.Instance.GetString("FindReplace.NoMoreMatches");
                    MessageBox.Show(ParentForm, message, AppDefines.AppName);
                    return;
                }
                // A continued search that returns the first hit again, with all five fields equal,
                // has gone all the way round, so it is reported as no more matches and result is
                // cleared.
                if (firstResult.ItemPosition == result.ItemPosition
                        && firstResult.Language == result.Language
                        && firstResult.Length == result.Length
                        && firstResult.StartPos == result.StartPos
                        && firstResult.TermID == result.TermID) {
                    Document.TBDirectEditHandler.FindPrevious();
                    ResetFindSettings();
                    string message = RentaZoResourceManager.Instance.GetString("FindReplace.NoMoreMatches");
                    MessageBox.Show(ParentForm, message, AppDefines.AppName);
                    result = null;
                    return;
                }
            }
            // A hit outside firstPos..lastPos moves the window so it sits near the bottom: for
            // position 250 with 20 displayed rows, firstPos becomes 230, and
            // calculateFirstPosition is false during update so that value is kept.
            if (result.ItemPosition < firstPos || result.ItemPosition > lastPos) {
                firstPos = result.ItemPosition - dataGridViewEx1.DisplayedRowCount(false);
                calculateFirstPosition = false;
                update(false);
                calculateFirstPosition = true;
            }
            selectFindResult();

        }

        /// <summary>
        /// Selects the found row, moves to the column for the match's language, opens the cell for
        /// editing and highlights the matched text; canReplace marks the selection as usable by
        /// replace.
        /// </summary>
        private void selectFindResult() {
            if (result != null) {

                selectRow(result.ItemPosition - offset);

                if (result.Language == lang1) {
                    dataGridViewEx1.CurrentCell = dataGridViewEx1.Rows[result.ItemPosition - offset].Cells[2];
                } else if (result.Language == lang2) {
                    dataGridViewEx1.CurrentCell = dataGridViewEx1.Rows[result.ItemPosition - offset].Cells[3];
                }

                canReplace = true;
                dataGridViewEx1.BeginEdit(false);
                string termText = string.Empty;
                // The editing control is used as a TextBox, and the term text is read from
                // curEntry, so the found entry must be current after selectRow.
                TextBox textbox = (TextBox)dataGridViewEx1.EditingControl;

                termText = curEntry.Languages[result.Language].Terms[result.TermID].Text;

                int skippedCharCount;
                int index = calculateTheStartingIndexInTb(textbox.Text, termText, out skippedCharCount);


                textbox.HideSelection = false;
                // The selection length includes the skipped pipe characters so it covers the whole
                // match as shown in the text box.
                textbox.Select(index, result.Length + skippedCharCount);

            }
        }


        /// <summary>
        /// With several terms, the first occurrence of each earlier term is removed from the text,
        /// the match is searched in the rest, and the removed lengths are added back; for "car,
        /// auto", TermID 1, StartPos 0 and Length 4, removing "car" leaves ", auto", "auto" is
        /// found at 2, and adding 3 gives 5.
        /// </summary>
        private int calculateTheStartingIndexInTb(string tbText, string termText, out int skippedPipeCharCount) {
            int tbStartIndex = 0;

            string subString;
            if (curEntry.Languages[result.Language].Terms.Count > 1) {
                int totaclLength = 0;
                int num = 0;
                subString = tbText;
                while (num < result.TermID) {
                    Regex rgExp = new Regex(Regex.Escape(curEntry.Languages[result.Language].Terms[num].Text));
                    subString = rgExp.Replace(subString, string.Empty, 1);
                    totaclLength += curEntry.Languages[result.Language].Terms[num].Text.Length;
                    num++;
                }

                tbStartIndex = IndexOfWithSkippingPipes(subString, termText.Substring(result.StartPos, result.Length), out skippedPipeCharCount, result.StartPos);
                tbStartIndex += totaclLength;
            } else {
                tbStartIndex = IndexOfWithSkippingPipes(tbText, termText.Substring(result.StartPos, result.Length), out skippedPipeCharCount, result.StartPos);
            }
            return tbStartIndex;
        }

        /// <summary>
        /// Outside duplicate mode this returns the handler's next hit as is; in duplicate mode it
        /// skips hits not in duplicatedEntryList, rewrites ItemPosition to the list index
        /// (ViewIndex [12, 40] maps a hit at 40 to 1), and returns null once the first hit comes
        /// back or no hit remains.
        /// </summary>
        private TBSearchResult findNextResult() {
            TBSearchResult firstRes;
            TBSearchResult secondRes;

            TBSearchResult curResult = firstRes = Document.TBDirectEditHandler.FindNext();
            if (TBEditMode == TBEditControlMode.DuplicateMode) {
                int count = 0;
                do {
                    if (curResult == null)
                        return null;
                    int newPosition = -1;
                    for (int i = 0; i < duplicatedEntryList.Count; i++) {
                        if (duplicatedEntryList[i].ViewIndex == curResult.ItemPosition) {
                            newPosition = i;
                            break;
                        }
                    }

                    if (newPosition != -1) {
                        curResult.ItemPosition = newPosition;
                        return curResult;
                    } else {
                        curResult = secondRes = Document.TBDirectEditHandler.FindNext();
                    }

                    if (secondRes != null && firstRes.ItemPosition == secondRes.ItemPosition
                        && firstRes.Language == secondRes.Language
                        && firstRes.Length == secondRes.Length
                        && firstRes.StartPos == secondRes.StartPos
                        && firstRes.TermID == secondRes.TermID) {
                        count++;
                    }
                } while (count < 1);
                return null;
            } else {
                return curResult;
            }
        }

        /// <summary>
        /// Finds searchedItem in text from startPos while allowing '|' characters between its
        /// characters after the first, and returns the start index with the count of pipes skipped;
        /// for "ab|c" and "abc" it returns 0 with one skipped, and an empty search returns -1.
        /// </summary>
        private int IndexOfWithSkippingPipes(string text, string searchedItem, out int skippedPipeCharCount, int startPos) {
            skippedPipeCharCount = 0;

            if (searchedItem.Length == 0)
                return -1;

            char firstChar = searchedItem[0];

            int pos = startPos;
            while ((pos = text.IndexOf(firstChar, pos)) > -1) {
                // The pipe count is reset for each candidate start, so only the pipes inside the
                // returned match are counted.
                skippedPipeCharCount = 0;

                int curpos = pos;
                int i;
                for (i = 1; i < searchedItem.Length; i++) {
                    char c = text[++curpos];

                    // Decrementing i cancels the loop's increment, so the same searched character
                    // is compared with the next text character after a pipe.
                    if (c == '|') {
                        skippedPipeCharCount++;
                        i--;
                        continue;
                    } else if (searchedItem[i] != c) {
                        break;
                    }

                }

                if (i == searchedItem.Length)
                    return pos;

                pos++;
            }

            return -1;
        }
        #endregion
    }
}
