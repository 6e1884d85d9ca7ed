/*
 * Wires the term-extraction grid control to application commands and carries it through attach,
 * tab switch, leave and close. InitCommandTable fills commandBindingTable with handlers and copies
 * each configured shortcut key into its on-screen hint label. OnDocumentAttached restores filter,
 * sort and active row from Document.TEXSessionInfo, then creates the data binder and the candidate
 * stepper that later calls use. TabPageChanged, OnLeave and OnClose write the active row ID back
 * to the session and flush edits. arrangeComponents sizes the nested splitters and panels from the
 * saved ratios and then positions the child controls.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;

using Bridarix.Utils;

using RentaZo.ApplicationFramework;

using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Utils.Gui;
using RentaZo.CoreStructures;
using RentaZo.LightResources.KeyboardShortcuts;

using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Activator;
using RentaZo.TEX.Data;
using RentaZo.Common.Interfaces;
using Language = RentaZo.Languages.Language;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.TEX
{
    public partial class TEXControl : DocumentControl, IUndoable, ISegmentPairExampleSourceControlEx, ISegmentPairSourceControlEx, IEditableControlEx, MouseSB.ISB
	{
        /// <summary>
        /// Registers every command this control answers. Two commands share a handler:
        /// InsertCurrentHit runs onGoTo like TEXGoTo, and DynamicFilter runs onFilter like
        /// TEXFilter. After the bindings, the method copies shortcut keys into labels and sets the
        /// menu visibility for this document type.
        /// </summary>
        protected override void InitCommandTable()
        {
            // ToggleInsert is stored directly in the table with its own handler, while the
            // neighbouring edit commands go through the default-handler helper.
            commandBindingTable[AppCommands.ToggleInsert] = new CommandBinding(AppCommands.ToggleInsert, onToggleInsert, false);
            addCutCopyPasteDefaultCommandBindings();
			addCommandBindingWithDefaultHandler(AppCommands.InsertSymbol, false);
			addCommandBindingWithDefaultHandler(AppCommands.InsertSpecialChar, false);
            addCommandBindingWithDefaultHandler(AppCommands.ToggleCase, false);
            addCommandBindingWithDefaultHandler(AppCommands.DeleteToEndOfSegment, false);
            addCommandBindingWithDefaultHandler(AppCommands.Concordance, false);
            addCommandBindingWithDefaultHandler(AppCommands.ConcordanceSource, false);
			addCommandBindingWithDefaultHandler(AppCommands.ConcordanceTarget, false);
            commandBindingTable[AppCommands.ShowNonPrinting] = new CommandBinding(AppCommands.ShowNonPrinting, onShowNonPrinting, false);
            //init checkbox status based on saved setting
            commandBindingTable[AppCommands.ShowNonPrinting].IsChecked = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.ShowNonPrintingCharacters;
            // Select All is routed to onSelectAllText, which is separate from SelectAllRows
            // registered below, so the two commands stay independent.
            addCommandBindingWithHandler(AppCommands.SelectAll, onSelectAllText, false);
			setUndoRedoHandlers();
            //custom
            commandBindingTable[AppCommands.SelectAllRows] = new CommandBinding(AppCommands.SelectAllRows, onSelectAllRows, false);
            commandBindingTable[AppCommands.CopySourceToTarget] = new CommandBinding(AppCommands.CopySourceToTarget, onCopySourceToTarget, false);
            commandBindingTable[AppCommands.CopySelectionToTarget] = new CommandBinding(AppCommands.CopySelectionToTarget, onCopySelectionToTarget, false);
            commandBindingTable[AppCommands.AcceptAsTerm] = new CommandBinding(AppCommands.AcceptAsTerm, onAcceptAsTerm, false);
            commandBindingTable[AppCommands.Drop] = new CommandBinding(AppCommands.Drop, onDrop, false);
            commandBindingTable[AppCommands.HideUnhideShorter] = new CommandBinding(AppCommands.HideUnhideShorter, onHideUnhideShorter, false);
            commandBindingTable[AppCommands.CandidateStatistics] = new CommandBinding(AppCommands.CandidateStatistics, onShowStatistics, false);
            commandBindingTable[AppCommands.MergeCandidates] = new CommandBinding(AppCommands.MergeCandidates, onMergeCandidates, false);
            commandBindingTable[AppCommands.Unmerge] = new CommandBinding(AppCommands.Unmerge, onUnmerge, false);
            commandBindingTable[AppCommands.PrefixMergeHide] = new CommandBinding(AppCommands.PrefixMergeHide, this.onPrefixMergeHide, false);
            commandBindingTable[AppCommands.ToggleOccurrenceTBResults] = new CommandBinding(AppCommands.ToggleOccurrenceTBResults, this.onToggleOccurrenceTBResults, false);
            commandBindingTable[AppCommands.TEXResort] = new CommandBinding(AppCommands.TEXResort, onResort, false);
            commandBindingTable[AppCommands.TEXGoTo] = new CommandBinding(AppCommands.TEXGoTo, onGoTo, false);            
            commandBindingTable[AppCommands.TEXFilter] = new CommandBinding(AppCommands.TEXFilter, onFilter, false);
            commandBindingTable[AppCommands.TEXMovePrevious] = new CommandBinding(AppCommands.TEXMovePrevious, onMoveUpInHits, false);
            commandBindingTable[AppCommands.TEXMoveNext] = new CommandBinding(AppCommands.TEXMoveNext, onMoveDownInHits, false);
            commandBindingTable[AppCommands.RevertSource] = new CommandBinding(AppCommands.RevertSource, onRevertSource, false);
            commandBindingTable[AppCommands.LookupTermsNow] = new CommandBinding(AppCommands.LookupTermsNow, onLookupTermsNow, false);
            commandBindingTable[AppCommands.TEXExportToTB] = new CommandBinding(AppCommands.TEXExportToTB, onTEXExportToTB, false);
            commandBindingTable[AppCommands.TEXExportToExcel] = new CommandBinding(AppCommands.TEXExportToExcel, onTEXExportToExcel, false);
            commandBindingTable[AppCommands.TEXExportToTaas] = new CommandBinding(AppCommands.TEXExportToTaas, onTEXExportToTaas, false);
            commandBindingTable[AppCommands.TEXRestartSession] = new CommandBinding(AppCommands.TEXRestartSession, onTEXRestartSession, false);
            commandBindingTable[AppCommands.AcceptAsTerm] = new CommandBinding(AppCommands.AcceptAsTerm, onAcceptAsTerm, false);
            commandBindingTable[AppCommands.InsertCurrentHit] = new CommandBinding(AppCommands.InsertCurrentHit, onGoTo, false);
            commandBindingTable[AppCommands.DynamicFilter] = new CommandBinding(AppCommands.DynamicFilter, onFilter, false);
            commandBindingTable[AppCommands.TEXAddSourceAsExample] = new CommandBinding(AppCommands.TEXAddSourceAsExample, onAddSourceAsExample, false);
            commandBindingTable[AppCommands.TEXAddTargetAsExample] = new CommandBinding(AppCommands.TEXAddTargetAsExample, onAddTargetAsExample, false);
            commandBindingTable[AppCommands.TEXAddAsTarget] = new CommandBinding(AppCommands.TEXAddAsTarget, onAddAsTarget, false);
            commandBindingTable[AppCommands.TEXGoToNextCandidate] = new CommandBinding(AppCommands.TEXGoToNextCandidate, onTEXGoToNextCandidate, false);
            commandBindingTable[AppCommands.TEXGoToPreviousCandidate] = new CommandBinding(AppCommands.TEXGoToPreviousCandidate, onTEXGoToPreviousCandidate, false);
            commandBindingTable[AppCommands.AddAsStopword] = new CommandBinding(AppCommands.AddAsStopword, onAddAsStopword, false);
            commandBindingTable[AppCommands.AddSelectionAsStopword] = new CommandBinding(AppCommands.AddSelectionAsStopword, onAddSelectionAsStopword, false);
            commandBindingTable[AppCommands.AddCandidateAsStopword] = new CommandBinding(AppCommands.AddCandidateAsStopword, onAddCandidateAsStopword, false);
            commandBindingTable[AppCommands.AddDroppedAsStopword] = new CommandBinding(AppCommands.AddDroppedAsStopword, onAddDroppedAsStopword, false);
            addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsLeft, false);
            addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsRight, false);
            
            // Reads the current shortcut list so the hint labels show the keys the user actually
            // has bound, not fixed text.
            KeyboardShortcutDataEx shortcutData = RentaZo.ApplicationFramework.CommandManager.Instance.CommandShortcutManager.CommandShortcutList;
            // Both navigation hints start as the bracketed "no shortcut" resource text. Either one
            // keeps that text if its command has no entry in the list.
            string mOccurNavigShortcut = string.Format("[{0}]",
                RentaZoResourceManager.Instance.GetString("TEX.Navigation.NoShortcut"));
            string pOccurNavigShortcut = mOccurNavigShortcut;
            // Each branch of the else-if chain matches one command ID. The TEXFilter and TEXResort
            // branches are empty, so those commands get no label update. TEXAddAsTarget and the
            // candidate navigation commands only update setShortCutText and have no label.
            foreach (CommandShortcutItem x in shortcutData.CommandItems)
            {
                if (x.CommandId == AppCommands.AcceptAsTerm)
                {
                    setShortCutText(AppCommands.AcceptAsTerm, x.ShortcutKey.ToString());
                    lblShortcutAcceptAsTerm.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.MergeCandidates)
                {
                    setShortCutText(AppCommands.MergeCandidates, x.ShortcutKey.ToString());
                    lblShortcutMergeCandidates.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.Unmerge)
                {
                    setShortCutText(AppCommands.Unmerge, x.ShortcutKey.ToString());
                    lblShortcutUnmerge.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.AddAsStopword)
                {
                    setShortCutText(AppCommands.AddAsStopword, x.ShortcutKey.ToString());
                    lblShortcutAddAsStopword.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.TEXGoTo)
                {
                    setShortCutText(AppCommands.TEXGoTo, x.ShortcutKey.ToString());
                    lblShortcutGoTo.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.TEXAddSourceAsExample)
                {
                    setShortCutText(AppCommands.TEXAddSourceAsExample, x.ShortcutKey.ToString());
                    lblShortcutAddSourceAsExample.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.TEXAddTargetAsExample)
                {
                    setShortCutText(AppCommands.TEXAddTargetAsExample, x.ShortcutKey.ToString());
                    lblShortcutAddTargetAsExample.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.TEXAddAsTarget)
                {
                    setShortCutText(AppCommands.TEXAddAsTarget, x.ShortcutKey.ToString());
                }
                else if (x.CommandId == AppCommands.TEXFilter)
                {
                }
                else if (x.CommandId == AppCommands.SelectAllRows)
                {
                    setShortCutText(AppCommands.SelectAllRows, x.ShortcutKey.ToString());
                    lblShortcutSelectAllRows.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.Drop)
                {
                    setShortCutText(AppCommands.Drop, x.ShortcutKey.ToString());
                    lblShortcutDrop.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.HideUnhideShorter)
                {
                    setShortCutText(AppCommands.HideUnhideShorter, x.ShortcutKey.ToString());
                    lblShortcutHideUnhideShorter.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.ToggleOccurrenceTBResults)
                {
                    setShortCutText(AppCommands.ToggleOccurrenceTBResults, x.ShortcutKey.ToString());
                    lblShortcutToggleOccurrenceTB.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.TEXResort)
                {
                }
                else if (x.CommandId == AppCommands.PrefixMergeHide)
                {
                    setShortCutText(AppCommands.PrefixMergeHide, x.ShortcutKey.ToString());
                    lblShortcutPrefixMergeHide.Text = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.TEXMovePrevious)
                {
                    // Only the local string is set here. The navigation label is built once after
                    // the loop, from both values together.
                    mOccurNavigShortcut = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.TEXMoveNext)
                {
                    pOccurNavigShortcut = "[" + x.ShortcutKey.ToString() + "]";
                }
                else if (x.CommandId == AppCommands.TEXGoToNextCandidate)
                {
                    setShortCutText(AppCommands.TEXGoToNextCandidate, x.ShortcutKey.ToString());
                }
                else if (x.CommandId == AppCommands.TEXGoToPreviousCandidate)
                {
                    setShortCutText(AppCommands.TEXGoToPreviousCandidate, x.ShortcutKey.ToString());
                }
            }
            // The resource format gets the previous-hit key as {0} and the next-hit key as {1}.
            // For example, if only TEXMoveNext is bound to F4, the label shows the no-shortcut
            // text for {0} and "[F4]" for {1}.
            lblOccurrencesNavigation.Text = string.Format(RentaZoResourceManager.Instance.GetString("TEX.Navigation.Shortcut"), mOccurNavigShortcut, pOccurNavigShortcut);
            
            // Selects the TEX edit menu layout and the view menu without layout entries, and asks
            // the base class to force-hide the "Translation" menu.
            this.MyEditMenuVisibility = MainWindowCommandControl.EditMenuVisibility.TEX;
            this.MyViewMenuVisibility = MainWindowCommandControl.ViewMenuVisibility.NoLayout;
            base.AddForceHideMenu("Translation");
        }

        /// <summary>
        /// Order matters here. The binder is created and sorted before the stepper and the grid
        /// receive it. Column widths are computed before the grid is bound. The active row is
        /// chosen only after the binder can map IDs to indexes.
        /// </summary>
        protected override void OnDocumentAttached() {
            // Layout runs here as well as in OnLoad, so sizes are recomputed once the document is
            // attached.
            this.arrangeComponents();
            
            this.texStatusBarInfo.AttachToDocument(Document, statusStripItemInsOvr);
            
            // The handler is detached while Checked is set from the session, so
            // chkAcceptedItemsLookup_CheckedChanged does not run for this restored value. It is
            // reattached right after.
            this.chkAcceptedItemsLookup.CheckedChanged -= new System.EventHandler(this.chkAcceptedItemsLookup_CheckedChanged);
            this.chkAcceptedItemsLookup.Checked = Document.TEXSessionInfo.UseImplicitTB;
            this.chkAcceptedItemsLookup.CheckedChanged += new System.EventHandler(this.chkAcceptedItemsLookup_CheckedChanged);

            // Both the grid and the results controls take the source language from the current
            // project. tbResultsControl is given a null target language, while occurrenceControl
            // gets the full source/target pair.
            grid.SrcLang = new Language(((IProject)MQApp.Instance.CurrentProject).SourceLangCode);
            grid.TrgLang = new Language(currentTargetLang);
            tbResultsControl.InitLangPair(new LanguagePair(((IProject)MQApp.Instance.CurrentProject).SourceLangCode, null));
            occurrenceControl.InitLangPair(new LanguagePair(((IProject)MQApp.Instance.CurrentProject).SourceLangCode, currentTargetLang));

            this.filterPanelControl.OnlyWithTBResults = Document.TEXSessionInfo.OnlyWithTBResults;
            // A null or empty session filter becomes "", so SetFilter always receives a string.
            this.filterPanelControl.SetFilter(string.IsNullOrEmpty(Document.TEXSessionInfo.Filter) ? "" : Document.TEXSessionInfo.Filter);

            // Sort column and direction are restored to the header before the binder is created
            // and sorted.
            this.SetHeaderSortInfo(Document.TEXSessionInfo.SortColumn, Document.TEXSessionInfo.SortAscending);

            this.dataBinder = new TEXCandidateGridDataBinder(Document, ((IProject)MQApp.Instance.CurrentProject).SourceLangCode);
            DataBinder.Sort();
            this.filterPanelControl.OnFiltering += new System.EventHandler(this.filterPanelControl_OnFiltering);
            this.filterPanelControl.OnResultFocusNeeded += new System.EventHandler(this.filterPanelControl_OnResultFocusNeeded);
            this.filterPanelControl.OnResort += new EventHandler(this.filterPanelControl_OnResort);

            // The stepper needs both the new binder and the grid, so it must be created after the
            // binder is assigned.
            this.candidateStepper = new TEXCandidateStepper(this.dataBinder, this.grid);

            // The saved active row ID is captured before grid.DataBinder is assigned, so the value
            // written back below is the session's original one.
            int oldActiveRowID = Document.TEXSessionInfo.ActiveRowID;

            // Fixed widths come from the binder's label objects as measured with lblWidthTest.
            // Flexible widths then share out the grid's client width, and the header buttons are
            // arranged to match.
            TEXCandidateRow.CalculateFixedWidths(DataBinder.MaxLabelObjects, lblWidthTest);
            TEXCandidateRow.CalculateFlexWidths(grid.ClientWidth);
            this.doArrangeHeaderButtons();

            grid.DataBinder = this.dataBinder;

            // this needs to be set again
            Document.TEXSessionInfo.ActiveRowID = oldActiveRowID;

            // -1 in the session means no row was recorded, so the first row is used. Otherwise the
            // stored ID is mapped to its current index.
            int activeIx = (Document.TEXSessionInfo.ActiveRowID == -1) ?
                0 : DataBinder.IXFromID(Document.TEXSessionInfo.ActiveRowID);

            // IXFromID returns -1 when the stored ID is not among the rows. For example, if the
            // saved ID was 42 and that row is gone, the first row is used when any rows exist.
            if (activeIx == -1 && DataBinder.RowCount != 0)
            {
                // ID could not be found, force set first row as active
                activeIx = 0;
            }

            // With zero rows nothing is activated, so an activeIx of -1 is never passed to
            // ActivateRow.
            if (DataBinder.RowCount != 0)
            {
                grid.SelM.ActivateRow(activeIx);
            }
        }		
		
        /// <summary>
        /// Runs when this tab becomes current. It records the active row ID first (-1 if none) so
        /// the session keeps it even if the grid is missing. It then refocuses the grid and
        /// refreshes the view, the undo/redo listeners, the edit menu and the status bar.
        /// </summary>
        public override void TabPageChanged()
        {
            Document.TEXSessionInfo.ActiveRowID = (ActiveItem == null) ? -1 : ActiveItem.ID;
			if (this.grid == null) return;
			grid.FocusActiveRow();
			// FocusActiveRow runs before this check, so the refresh steps below are skipped once
			// the control or grid has been disposed.
			if (this.IsDisposed || this.grid.IsDisposed) return;
            UpdateView();
            this.UndoRedoListChanged?.Invoke();
            this.UpdateEditMenuStates();
            this.updateStatusBarEditorFields();
        }

        /// <summary>
        /// The TB hit cache is cleared on every leave, even during disposal. Edits are flushed from
        /// the grid first so that ForceSaveData then saves them. The null-conditional covers a
        /// leave before OnDocumentAttached has created the binder.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Document.Data.TBHitsStorage.ClearCache();
            if (!this.Disposing) {
                grid.FlushAllEditedData();
                dataBinder?.ForceSaveData();
            }
        }

        protected override bool OnClose(bool closeApp) {
            // Stores the active row ID (-1 when nothing is active) so the next attach can restore
            // it. Returning true means this override never blocks the close.
            Document.TEXSessionInfo.ActiveRowID = (ActiveItem == null) ? -1 : ActiveItem.ID;
            return true;
        }

        public override bool SupportsAddTerm
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Hides the base Document with a typed view of the same field. The direct cast throws if
        /// the attached document is not a TEXDocument.
        /// </summary>
        public new TEXDocument Document
		{
			get
			{
				return (TEXDocument) this.document;
			}
		}

        public override string SelectedRibbonPageName {
            get {
                return "rpTermExtraction";
            }
        }

        /// <summary>
        /// After the base update, Undo and Redo are enabled only while their lists hold at least
        /// one entry.
        /// </summary>
        protected override void handleUpdateCommandUI() {
            base.handleUpdateCommandUI();
            this.UpdateEditMenuStates();
            updateCommandStates();
            safeSetEnabledCommandBinding(AppCommands.Undo, UndoListLength > 0);
            safeSetEnabledCommandBinding(AppCommands.Redo, RedoListLength > 0);
        }

        public override ShortcutContext ShortcutContext
        {
            get { return ShortcutContext.TEX; }
        }

        /// <summary>
        /// Wheel events are forwarded only when the control under the mouse is the grid. The method
        /// returns false in every case, including after forwarding.
        /// </summary>
        protected override bool OnFilteredMouseWheelEvent(MouseEventArgs e)
        {
            if (controlToScroll == null) {
                return false;
            }
            if (controlToScroll == grid)
            {
                grid.OnMouseWheelEvent(e);
            }
            return false;
        }

        /// <summary>
        /// Delegates to the binder created in OnDocumentAttached, so it depends on that method
        /// having run first.
        /// </summary>
        public override void UpdateView()
        {
            this.dataBinder.UpdateView();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Layout is skipped in the designer, where the saved options and runtime sizes are not
            // in use.
            if (DesignHelper.IsDesigning()) return;
            this.arrangeComponents();
        }

        /// <summary>
        /// Positions the controls from the outside in: the splitter distances first, then each
        /// panel relative to its parent panel, and finally the two command panels.
        /// </summary>
        private void arrangeComponents()
        {
            // Each ratio is multiplied by the current size and rounded to the nearest pixel by
            // adding 0.5 before truncating. For example, 0.333 × 500 = 166.5, plus 0.5 gives 167.
            this.splitterWholePage.SplitterDistance = (int)(options.TEXControlTopPanelRatio * splitterWholePage.Height + 0.5f);
            this.splitterBottom.SplitterDistance = (int)(options.TEXControlOccurrencesPanelRatio * splitterBottom.Width + 0.5f);

            panelTopCommand.Left = 0;
            panelTopCommand.Top = 0;
            panelTopCommand.Width = splitterWholePage.Panel1.Width;
            panelTopCommand.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // The grid panel starts at the bottom edge of the top command panel and takes the rest
            // of Panel1's height.
            pnlGrid.Location = new Point(0, panelTopCommand.Bottom);
            pnlGrid.Size = new Size(splitterWholePage.Panel1.Width, splitterWholePage.Panel1.Height - pnlGrid.Top);
            pnlGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.header.Location = new Point(0, 0);
            // The header height is taken from headerScore, and the grid then fills the space below
            // the header.
            this.header.Size = new Size(pnlGrid.ClientRectangle.Width, this.headerScore.Height);
            this.header.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            this.grid.Location = new Point(0, this.header.Bottom);
            this.grid.Size = new Size(pnlGrid.ClientRectangle.Width, pnlGrid.ClientRectangle.Height - this.grid.Top);
            this.grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            panelMiddleCommands.Left = 0;
            panelMiddleCommands.Top = 0;
            panelMiddleCommands.Width = splitterWholePage.Panel2.Width;
            panelMiddleCommands.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Labels and links are shrunk to their preferred widths before
            // doArrangeMiddleCommandPanel runs at the end.
            lblOccurrencesNavigation.Width = lblOccurrencesNavigation.PreferredWidth;
            lnkGoTo.Width = lnkGoTo.PreferredWidth;
            lblShortcutGoTo.Width = lblShortcutGoTo.PreferredWidth;
            lblTBNavigation.Width = lblTBNavigation.PreferredWidth;
            lnkAddSourceAsExample.Width = lnkAddSourceAsExample.PreferredWidth;
            lblShortcutAddSourceAsExample.Width = lblShortcutAddSourceAsExample.PreferredWidth;
            lnkAddTargetAsExample.Width = lnkAddTargetAsExample.PreferredWidth;
            lblShortcutAddTargetAsExample.Width = lblShortcutAddTargetAsExample.PreferredWidth;

            splitterBottom.Left = 0;
            // splitterBottom sits under the middle command panel and is reduced by that panel's
            // height.
            splitterBottom.Top = panelMiddleCommands.Bottom;
            splitterBottom.Size = new Size(splitterWholePage.Panel2.Width, splitterWholePage.Panel2.Height - panelMiddleCommands.Height);

            // The source panel is pinned to the bottom of the left pane. The occurrences panel
            // above it fills the remaining height.
            pnlOccurrenceSource.Location = new Point(0, splitterBottom.Panel1.Height - pnlOccurrenceSource.Height);
            pnlOccurrenceSource.Width = splitterBottom.Panel1.Width;
            pnlOccurrenceSource.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            lblSource.Width = lblSource.PreferredWidth;
            // The value label starts where the caption label ends and stretches to the panel's
            // right edge.
            lblSourceVal.Left = lblSource.Right;
            lblSourceVal.Width = pnlOccurrenceSource.Width - lblSourceVal.Left;
            lblSourceVal.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            pnlOccurrences.Location = new Point(0, 0);
            pnlOccurrences.Size = new Size(splitterBottom.Panel1.Width, splitterBottom.Panel1.Height - pnlOccurrenceSource.Height);
            pnlOccurrences.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            // The width is set explicitly before docking, and Fill then keeps it sized to the
            // right pane.
            tbResultsControl.Width = splitterBottom.Panel2.ClientRectangle.Width;
            tbResultsControl.Dock = DockStyle.Fill;

            // The command panels are arranged last, after the labels and links inside them have
            // their final widths.
            doArrangeTopCommandPanel();
            doArrangeMiddleCommandPanel();
        }        
    }
}
