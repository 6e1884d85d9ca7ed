/*
 * Implements a WinForms user control that shows an alignment document as a grid of source and
 * target segment rows, where users edit text, link segments, split and join them, manage inline
 * tags and run an automatic aligner. The constructor wires localized texts, the context menu,
 * command bindings and grid events, and OnDocumentAttached builds the data binder and positions
 * the grid on the first source segment. Commands that change document structure follow one
 * sequence: flush edited rows, save the selection as segment indices with saveGridState, change
 * Document, force-save through the binder, then rebuild with restoreGridState, closing the
 * document if the rebuild throws. Row-level and document-level undo items share two private lists,
 * and their merge rules drop row items once a document-level item arrives. Derived classes supply
 * the virtual hooks that decide which alignment commands are enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using MouseSB;
using Bridarix.Utils;
using Bridarix.Utils.Delegates;
using RentaZo.Common;
using RentaZo.Common.LightResources;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.LightResources.KeyboardShortcuts;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.Application;
using RentaZo.ApplicationFramework;
using RentaZo.ApplicationFramework.Images;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Alignment;
using Segment = RentaZo.CoreStructures.Segment;
using AlignmentLink = RentaZo.ReferenceDocuments.Common.AlignmentLink;
using AlignmentLinkCollection = RentaZo.ReferenceDocuments.Common.AlignmentLinkCollection;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;
using DesignHelper = RentaZo.Common.DesignHelper;
using InlineTagShowState = RentaZo.Controls.InlineTagShowState;
using Language = RentaZo.Languages.Language;
using RowEditUndoRedoItem = RentaZo.Translation.RowEditUndoRedoItem;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Base class for alignment views. Subclasses must override OnPanelSizeChanged,
	/// AlignmentCommandsAreEnabled, IsMonolingualDocument, SplitAllowed and JoinAllowed, because
	/// the base versions throw NotImplementedException. The constructor's InitCommandTable call
	/// already reaches UpdateMenu, which calls the first two of these hooks.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class AlignmentControlBase : AddTermEnabledControl, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, ISB
	{
		#region Fields
		/// <summary>
		/// Undo stack; the last element is the next item to undo. It holds row-level edit items and
		/// document-level items side by side, and onUndoRedoChanged removes trailing row items when
		/// a document-level item is pushed.
		/// </summary>
		private List<IUndoRedoItem> undoList = new List<IUndoRedoItem>();
		/// <summary>
		/// Redo stack. UndoLast fills it, RedoLast consumes it, and onUndoRedoChanged clears it
		/// whenever a new item is recorded.
		/// </summary>
		private List<IUndoRedoItem> redoList = new List<IUndoRedoItem>();

		/// <summary>
		/// saveGridState stores these as source segment indices rather than grid rows, so
		/// restoreGridState can map them back through GridRowFromSource after the grid has been
		/// rebuilt with a different row layout.
		/// </summary>
		private int saveSA, saveSB, saveSI;		// S-side selection, caret pos
		/// <summary>
		/// Target counterparts of the source fields, stored as target segment indices and mapped
		/// back through GridRowFromTarget.
		/// </summary>
		private int saveTA, saveTB, saveTI;		// T-side selection, caret pos
		/// <summary>
		/// Unlike the six fields above, this is a grid row number; restoreGridState clamps it to
		/// the last row of the rebuilt binder.
		/// </summary>
		private int saveAR;						// Active row num

		// control components
		protected System.Windows.Forms.Panel panel;

		// extra important control variables
		protected AligmentGridDataBinder dataBinder = null;
		/// <summary>
		/// Created by InitializeComponent and set to null in Dispose, which is why many members
		/// test it for null before use.
		/// </summary>
		protected AlignmentGridEx grid = null;

		// extra UI stuff
		private bool overwriteMode = false;
		/// <summary>
		/// Status strip label showing insert or overwrite mode. It is handed to the document in
		/// OnDocumentAttached, and clicking it toggles OverwriteMode.
		/// </summary>
		private ToolStripStatusLabel statusStripItemInsOvr;

		// Mouse SB handler
		private SBH _SBH;

		/// <summary>
		/// Command ids whose context menu entries InitContextMenuItems localizes. Each id needs a
		/// case in GetContextMenuItem, otherwise construction throws ArgumentOutOfRangeException.
		/// </summary>
		private static readonly List<string> contextMenuItems = new List<string>
			{
				AppCommands.SplitSegments,
				AppCommands.JoinSegments,
				AppCommands.Copy,
				AppCommands.Cut,
				AppCommands.Paste,
				AppCommands.SynchroLink,
				AppCommands.CrossLink,
				AppCommands.Insertion,
				AppCommands.RemoveLink,
				AppCommands.RunAligner,
				AppCommands.ReviewLink,
				AppCommands.RemoveAllAutoLinks,
				AppCommands.ConfirmAllAutoLinks
			};

		private RentaZo.CoreStructures.ISegmentSearcher segmentSearcher;

		#endregion
		#region Constructor and Dispose

		/// <summary>
		/// InitializeComponent must run first because it creates the grid, panel and context menu
		/// that everything below touches. When the designer hosts the control, all runtime wiring
		/// is skipped and _SBH stays null.
		/// </summary>
		public AlignmentControlBase()
		{
			InitializeComponent();
			
			//required for design-mode support
			if (DesignHelper.IsDesigning()) return;

			//control properties
			_SBH = new SBH(this);
			grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;

			//design time stuff
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			//init context menu-command bindings
			InitContextMenuItems();

			//init the commandtable
			CommandManager.Instance.CurrentWindowCommandManager.AddCommands(this);
			// Fills commandBindingTable. Its closing UpdateMenu call means the subclass overrides
			// for alignment commands are already invoked during construction.
			InitCommandTable();
			CommandManager.Instance.CommandShortcutManager.UpdateContextMenuShortcutStrings(this.contextMenuStripAlignmentGrid);

			//UI stuff
			statusStripItemInsOvr = new ToolStripStatusLabelEx();
			statusStripItemInsOvr.BorderSides = ToolStripStatusLabelBorderSides.Right;
			statusStripItemInsOvr.Click += onStatusStripItemInsOvrClick;

			// Looks up the key bound to ToggleInsert for the tooltip. If no command item has that
			// id, the string stays null and the tooltip text without a shortcut is used.
			string strInsertShortcutKey = null;
			var c = CommandManager.Instance.CommandShortcutManager.CommandShortcutList;
			foreach (CommandShortcutItem commandItem in c.CommandItems)
			{
				if (commandItem.CommandId == "ToggleInsert")
				{
					strInsertShortcutKey = commandItem.ShortcutKey.ToString();
					break;
				}
			}
			if (string.IsNullOrEmpty(strInsertShortcutKey))
			{
				statusStripItemInsOvr.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.InsOvrToolTip.NoShortcut", null);
			}
			else
			{
				string toolTip = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.InsOvrToolTip.WithShortcut", null);
				// The WithShortcut resource is used as a format string, and its placeholder
				// receives the shortcut key text.
				toolTip = string.Format(toolTip, strInsertShortcutKey);
				statusStripItemInsOvr.ToolTipText = toolTip;
			}

			//event handling
			panel.SizeChanged += OnPanelSizeChanged;
			// When the control is placed on a tab page, onCreatedOnTabPage calls
			// OnPanelSizeChanged and refreshes, so the subclass can lay out the grid.
			this.CreatedOnTabPage += onCreatedOnTabPage;

			//register grid control for collective scroll
			SBH.AddControlToSB(grid);
			// Each of these six grid subscriptions is removed again in Dispose, which mirrors this
			// list; keep the two in step when adding handlers.
			grid.RowEnter += OnRowEnter;
			grid.GridNavigationKey += onGridNavigationKey;
			grid.PosFormatChanged += onPosFormatChanged;
			grid.SelectionChanged += onSelectionChanged;
			grid.ColumnChanged += onColumnChanged;
			// Row edits in the grid and, after OnDocumentAttached, document changes both report to
			// onUndoRedoChanged, so both kinds of item end up in the same undo list.
			grid.UndoRedoChanged += onUndoRedoChanged;
		}
        #endregion Constructor and Dispose

        #region Public Properties and Events

        /// <summary>
        /// Selects the alignment set of keyboard shortcuts while this control is active.
        /// </summary>
        public override ShortcutContext ShortcutContext
		{
			get { return ShortcutContext.Alignment; }
		}

		/// <summary>
		/// Commands given an explicit handler run the private methods further down. The final
		/// UpdateMenu call sets the initial enabled state of the alignment commands as if the
		/// source side of row 0 were active.
		/// </summary>
		protected override void InitCommandTable()
		{
			addCommandBindingWithDefaultHandler(AppCommands.Concordance, false);
			addCommandBindingWithDefaultHandler(AppCommands.ConcordanceSource, false);
			addCommandBindingWithDefaultHandler(AppCommands.ConcordanceTarget, false);
			addCommandBindingWithHandler(AppCommands.AddTerm, new CommandBinding.CommandHandler(onAddTerm), false);
			addCommandBindingWithHandler(AppCommands.AddNonTrans, new CommandBinding.CommandHandler(onAddNonTrans), false);
			addCommandBindingWithHandler(AppCommands.QuickAddTerm, new CommandBinding.CommandHandler(onQuickAddTerm), false);
			addAddTermToRankedTBCommandBindings();
			addCommandBindingWithHandler(AppCommands.LookupTerm, new CommandBinding.CommandHandler(onLookupTerm), false);
			setUndoRedoHandlers();

			// merge functions inlinetag menu
			commandBindingTable[AppCommands.ReorderTags] = new CommandBinding(AppCommands.ReorderTags, new CommandBinding.CommandHandler(onReorderTags), false);
			commandBindingTable[AppCommands.CopyNextTagSequence] = new CommandBinding(AppCommands.CopyNextTagSequence, new CommandBinding.CommandHandler(onCopyNextTagSequence), false);
			commandBindingTable[AppCommands.RemoveAllTags] = new CommandBinding(AppCommands.RemoveAllTags, new CommandBinding.CommandHandler(onRemoveAllTags), false);
			commandBindingTable[AppCommands.InsertAllTag] = new CommandBinding(AppCommands.InsertAllTag, new CommandBinding.CommandHandler(onInsertAllTag), false);

			// inlinetag cmd
			addCommandBindingWithDefaultHandler(AppCommands.InsertNewInlineTag, false);
			addCommandBindingWithDefaultHandler(AppCommands.EditInlineTag, false);
			addCommandBindingWithDefaultHandler(AppCommands.InsertShortcutTag, false);			
			addCommandBindingWithDefaultHandler(AppCommands.QuickInsertTag, false);		
			addCommandBindingWithDefaultHandler(AppCommands.ShortInlineTags, false);
			addCommandBindingWithDefaultHandler(AppCommands.MediumInlineTags, false);
			addCommandBindingWithDefaultHandler(AppCommands.FilteredInlineTags, false);
			addCommandBindingWithDefaultHandler(AppCommands.LongInlineTags, false);
			// Needs the four tag-size bindings added just above, because it sets their check marks
			// from the stored edit box setting.
			updateTagSizeMenu();

			//overwrite
			commandBindingTable["ToggleInsert"] = new CommandBinding("ToggleInsert", new CommandBinding.CommandHandler(onToggleInsert), false);

			//FormatMenu
			addFormatDefaultCommandBindings();

			//editmenu
			addCutCopyPasteDefaultCommandBindings();

			// insert symbol dialog
			addCommandBindingWithDefaultHandler(AppCommands.InsertSymbol, false);

			//insert special dialog
			addCommandBindingWithDefaultHandler(AppCommands.InsertSpecialChar, false);

			//delete the last words
			addCommandBindingWithDefaultHandler(AppCommands.DeleteToEndOfSegment, false);

			//toggle case
			addCommandBindingWithDefaultHandler(AppCommands.ToggleCase, false);

			commandBindingTable["ShowNonPrinting"] = new CommandBinding("ShowNonPrinting", onShowNonPrinting, false);
			// Starts with the check state taken from the saved edit box option; onShowNonPrinting
			// keeps the check mark and the setting in step.
			commandBindingTable["ShowNonPrinting"].IsChecked = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.ShowNonPrintingCharacters;

			// Insertion function
			addCommandBindingWithHandler(AppCommands.Insertion, new CommandBinding.CommandHandler(onInsertion), false);

			// Alignment function
			addCommandBindingWithHandler(AppCommands.RemoveLink, new CommandBinding.CommandHandler(onRemoveLink), false);
			addCommandBindingWithHandler(AppCommands.SynchroLink, new CommandBinding.CommandHandler(onSynchroLink), false);
			addCommandBindingWithHandler(AppCommands.CrossLink, new CommandBinding.CommandHandler(onCrossLink), false);
			addCommandBindingWithHandler(AppCommands.RunAligner, new CommandBinding.CommandHandler(onRunAligner), false);
			addCommandBindingWithHandler(AppCommands.ReviewLink, new CommandBinding.CommandHandler(onReviewLink), false);
			addCommandBindingWithHandler(AppCommands.SplitSegments, new CommandBinding.CommandHandler(onSplitSegments), false);
			addCommandBindingWithHandler(AppCommands.JoinSegments, new CommandBinding.CommandHandler(onJoinSegments), false);
			// SelectAllSegments selects grid rows, while AppCommands.SelectAll selects the text
			// inside the active edit box.
			addCommandBindingWithHandler("SelectAllSegments", new CommandBinding.CommandHandler(onSelectAll), false);
			addCommandBindingWithHandler(AppCommands.SelectAll, new CommandBinding.CommandHandler(onSelectAllText), false);
			addCommandBindingWithHandler(AppCommands.RemoveAllAutoLinks, new CommandBinding.CommandHandler(onRemoveAllAutoLinks), false);
			addCommandBindingWithHandler(AppCommands.ConfirmAllAutoLinks, new CommandBinding.CommandHandler(onConfirmAllAutoLinks), false);

			//find stuff
			addFindDefaultCommands();

			//word moving
			addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsLeft, false);
			addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsRight, false);
			

			MyEditMenuVisibility = MainWindowCommandControl.EditMenuVisibility.Full;
			MyViewMenuVisibility = MainWindowCommandControl.ViewMenuVisibility.RefDoc;

			// Keeps the Translation menu hidden while this control is active.
			AddForceHideMenu("Translation");
			UpdateMenu(SourceOrTargetSide.Source, 0);
		}

		/// <summary>
		/// Recomputes enabled states for undo, redo and terminology commands. QuickAddTerm needs
		/// text selected in both the source and target cell of the active row, while the other
		/// terminology commands only need an attached document.
		/// </summary>
		protected override void handleUpdateCommandUI()
		{
			UpdateEditMenuStates();
			safeSetEnabledCommandBinding(AppCommands.Undo, UndoListLength > 0);
			safeSetEnabledCommandBinding(AppCommands.Redo, RedoListLength > 0);

			bool isRealDoc = this.Document != null;
			// The null-conditional chain is compared with true, so a missing grid, row or cell
			// gives false instead of throwing.
			bool isSourceEbSelected = this.grid?.ActiveRow?.SourceCell?.HasSelection == true;
			bool isTargetEbSelected = this.grid?.ActiveRow?.TargetCell?.HasSelection == true;

			safeSetEnabledCommandBinding(AppCommands.QuickAddTerm, isRealDoc && isSourceEbSelected && isTargetEbSelected);
			safeSetEnabledCommandBinding(AppCommands.AddTerm, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.AddNonTrans, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.Concordance, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.LookupTerm, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank1, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank2, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank3, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank4, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank5, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank6, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank7, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank8, isRealDoc);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank9, isRealDoc);
		}

		/// <summary>
		/// Refreshes the view when its tab becomes current. If the grid has rows but none is
		/// active, the saved position is reset to the start and restored. Listeners of the undo
		/// list and the menus are then refreshed for the current state.
		/// </summary>
		public override void TabPageChanged()
		{
			if (this.IsDisposed || grid == null || grid.IsDisposed) return;
			UpdateView();
			if (grid == null) return;

			if (grid.ActiveRow == null && grid.RowCount != 0)
			{
				// Example: if source segment 0 is shown on grid row 3, GridRowFromSource[0] is 3
				// and row 3 becomes the saved active row. With no source segments, row 0 is used.
				saveAR = Document.GridRowFromSource.Count == 0 ? 0 : Document.GridRowFromSource[0];
				saveSA = saveSB = saveSI = 0;
				saveTA = saveTB = saveTI = 0;
				restoreGridState();
			}
			if (UndoRedoListChanged != null)
			{
				UndoRedoListChanged();
			}
			this.UpdateEditMenuStates();
			updateStatusBarEditorFields();
			UpdateAlignmentMenu();
		}

		/// <summary>
		/// Edit mode is on only when neither the corpus nor the document is read-only and the
		/// document is stored locally. The binder then refreshes the rows.
		/// </summary>
		public override void UpdateView()
		{
			Document.SetEditMode(!Document.DocInfo.MyCorpusInfo.ReadOnly && !Document.DocInfo.ReadOnly && Document.DocumentStorageService.IsLocalDocument);
			dataBinder.UpdateView();
		}
			
		public void UpdateDataBinderView()
		{
			dataBinder.UpdateView();
		}

		/// <summary>
		/// Runs once Document is set. It builds the data binder, sets the grid languages and
		/// confidence scale, and positions on the first source segment. The binder must be assigned
		/// to the grid before restoreGridState, which rebuilds the grid from it.
		/// </summary>
		protected override void OnDocumentAttached()
		{
			Document.UndoRedoChanged += new AlignmentDocument.UndoRedoChangedHandler(this.onUndoRedoChanged);

			Document.DoSetStatusStripItems(statusStripItemInsOvr);

			grid.SrcLang = new Language(Document.DocInfo.SourceLangCode);
			grid.TrgLang = new Language(Document.DocInfo.TargetLangCode);

			this.dataBinder = new AligmentGridDataBinder(Document);

			// Feeds the document's confidence list into the grid's decile scale over the range 0
			// to 1; onRunAligner repeats this after the aligner produces new confidences.
			grid.Decile.Init(Document.ConfidenceList(), 0.0F, 1.0F);
			grid.DataBinder = this.dataBinder;

			grid.ActiveColumn = SourceOrTarget.Source;
			// Same start position as in TabPageChanged: the grid row of source segment 0, with all
			// six saved selection values at segment 0.
			saveAR = Document.GridRowFromSource.Count == 0 ? 0 : Document.GridRowFromSource[0];
			saveSA = saveSB = saveSI = 0;
			saveTA = saveTB = saveTI = 0;
			restoreGridState();

			//after the goto we update the grid, and the update restores
			//the caret pos for the row :) so after the repositioning we can safely goto the
			//source or target side and place the caret
			if (Document.PostponedGotoRow != -1)
				GotoRow(Document.PostponedGotoRow);

			grid.FocusActiveRow();
			UpdateCommandUI();
			UpdateEditMenuStates();
		}

		/// <summary>
		/// Saves pending edits when focus leaves the control, but only when the control is not
		/// disposing and the document is in edit mode.
		/// </summary>
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			if (!Disposing)
			{
				//save the actual grid row's data on leave, so a change is saved also
				//between close-open of the tab
				if (Document.EditMode)
				{
					// lastAction is set after the flush and before ForceSaveData, so the stored
					// change carries the row-edit undo message.
					FlushAllEditedData();
					this.Document.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RowEdit", null);
					if (dataBinder != null) dataBinder.ForceSaveData();
				}
			}
		}

		/// <summary>
		/// Forwards the wheel event to the grid when one exists; false is returned in every case.
		/// </summary>
		protected override bool OnFilteredMouseWheelEvent(MouseEventArgs e)
		{
			if (grid != null)
				grid.OnMouseWheelEvent(e);
			return false;
		}

		/// <summary>
		/// All cleanup runs only when components is non-null, which InitializeComponent ensures.
		/// Handlers are detached before the grid is disposed, and the document, binder and grid
		/// references are cleared so later null checks see them as gone.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					if (statusStripItemInsOvr != null)
						statusStripItemInsOvr.Click -= onStatusStripItemInsOvrClick;
					CreatedOnTabPage -= onCreatedOnTabPage;

					// _SBH is null when the constructor returned early in the designer, so the
					// grid was never registered with it.
					if (_SBH != null)
						_SBH.RemoveControlFromSB(grid);
					grid.RowEnter -= OnRowEnter;
					grid.GridNavigationKey -= onGridNavigationKey;
					grid.PosFormatChanged -= onPosFormatChanged;
					grid.SelectionChanged -= onSelectionChanged;
					grid.ColumnChanged -= onColumnChanged;
					grid.UndoRedoChanged -= onUndoRedoChanged;

					panel.SizeChanged -= OnPanelSizeChanged;
					this.components.Dispose();

					if (grid != null)
						grid.Dispose();
					// Removes the subscription made in OnDocumentAttached. A new delegate instance
					// works here because delegate equality compares target and method.
					if (this.document != null)
						((AlignmentDocument)this.document).UndoRedoChanged -= new AlignmentDocument.UndoRedoChangedHandler(this.onUndoRedoChanged);

					document = null;
					dataBinder = null;
					grid = null;

				}
			}
			base.Dispose(disposing);
		}
		#region Properties

		public override string SelectedRibbonPageName
		{
			get
			{
				return "rpAlignment";
			}
		}

		public AligmentGridDataBinder DataBinder
		{
			get
			{
				return dataBinder;
			}
		}

		/// <summary>
		/// Casts the base class's document field; a document of another type makes the cast throw,
		/// and a null document gives null.
		/// </summary>
		public AlignmentDocument Document
		{
			get
			{
				return (AlignmentDocument)this.document;
			}
		}

		/// <summary>
		/// Side is encoded as 1 for source and 2 for target. CharPos is the selection start of the
		/// active edit box, so an active row is required, because ActiveEditBox is null without
		/// one.
		/// </summary>
		public DocumentEditPosition EditPosition
		{
			get
			{
				if (DesignHelper.IsDesigning()) return null;

				DocumentEditPosition ret = new DocumentEditPosition();
				ret.Row = grid.ActiveRowNum;
				ret.Side = grid.ActiveColumn == SourceOrTarget.Source ? 1 : 2;
				ret.CharPos = ActiveEditBox.SelStart;

				return ret;
			}
		}

		/// <summary>
		/// This control reports no row selection: this property and GetSelectedRowIndexes both
		/// return null.
		/// </summary>
		public DocumentEditPosition RowSelectionEndPosition
		{
			get { return null; }
		}

		public int[] GetSelectedRowIndexes()
		{
			return null;
		}

		/// <summary>
		/// Returns -1 once the grid is gone; otherwise it returns the grid's active row number.
		/// </summary>
		public int ActiveRowIndex
		{
			get
			{
				if (grid == null) return -1;
				return grid.ActiveRowNum;
			}
		}

		public SBH SBH { get { return _SBH; } }

		/// <summary>
		/// Asks the grid to flush pending edits, and does nothing once the grid is null or
		/// disposed. Each command below that rebuilds the grid calls this first, so typed text
		/// reaches storage before rows are regenerated.
		/// </summary>
		public void FlushAllEditedData()
		{
			if (grid == null || grid.IsDisposed) return;
			grid.FlushAllEditedData();
		}

		/// <summary>
		/// Ignored while the grid has no rows; otherwise the index is passed to the grid without a
		/// range check.
		/// </summary>
		public void GotoRow(int rowIndex)
		{
			if (grid != null && grid.RowCount > 0)
				grid.ActiveRowNum = rowIndex;
		}

		/// <summary>
		/// Sets the enabled states of the alignment commands for a side and row; error covers a
		/// point outside any side or row. Bilingual documents get the link commands when the
		/// subclass allows alignment commands. Monolingual documents only allow removing and
		/// reviewing links, and they allow these regardless of AlignmentCommandsAreEnabled.
		/// </summary>
		public virtual void UpdateMenu(SourceOrTargetSide side, int rowIX)
		{
			bool error = side == SourceOrTargetSide.None || rowIX == -1;
			bool onOff = AlignmentCommandsAreEnabled();
			bool isMonolingualDocument = IsMonolingualDocument();

			this.commandBindingTable[AppCommands.RunAligner].IsEnabled = onOff;
			// Because of && short-circuiting, SplitAllowed and JoinAllowed run only after the
			// earlier conditions hold, so they are never called with rowIX -1.
			this.commandBindingTable[AppCommands.SplitSegments].IsEnabled = onOff && !error && SplitAllowed(rowIX);
			this.commandBindingTable[AppCommands.JoinSegments].IsEnabled = onOff && !error  && JoinAllowed(rowIX);

            if (!isMonolingualDocument)
			{
			   this.commandBindingTable[AppCommands.RemoveAllAutoLinks].IsEnabled = onOff;
			   this.commandBindingTable[AppCommands.ConfirmAllAutoLinks].IsEnabled = onOff;
			   this.commandBindingTable[AppCommands.RemoveLink].IsEnabled = onOff && !error;
			   this.commandBindingTable[AppCommands.Insertion].IsEnabled = onOff && !error;
			   this.commandBindingTable[AppCommands.SynchroLink].IsEnabled = onOff && !error;
			   this.commandBindingTable[AppCommands.CrossLink].IsEnabled = onOff && !error;  
			   this.commandBindingTable[AppCommands.ReviewLink].IsEnabled = false;	   
			}

            else
            {
                this.commandBindingTable[AppCommands.RemoveAllAutoLinks].IsEnabled = false;
                this.commandBindingTable[AppCommands.ConfirmAllAutoLinks].IsEnabled = false;
                this.commandBindingTable[AppCommands.RemoveLink].IsEnabled = !error;
                this.commandBindingTable[AppCommands.Insertion].IsEnabled = false;
                this.commandBindingTable[AppCommands.SynchroLink].IsEnabled = false;
                this.commandBindingTable[AppCommands.CrossLink].IsEnabled = false;
                this.commandBindingTable[AppCommands.ReviewLink].IsEnabled =  !error ;
            }
		}

		/// <summary>
		/// On a mouse-down, the side and row under the pointer drive UpdateMenu, so the alignment
		/// commands match what was clicked. Other messages, and calls where sink is false, change
		/// nothing. The result is false in every case.
		/// </summary>
		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			if (sink)
			{
				if (m == Msg.Down)
				{
					// PointToScreen followed by PointToClient moves the point from this control's
					// coordinates into the grid's.
					SourceOrTargetSide side = grid.SideBelow(grid.PointToClient(this.PointToScreen(e.Location)));
					int rowIx = grid.ItemBelowIX(grid.PointToClient(this.PointToScreen(e.Location)));
					UpdateMenu(side, rowIx);
				}
			}
			return false;
		}
			
		public bool OnMouseLeft(object sender)
		{
			return false;
		}
        
		protected void UpdateAlignmentMenu()
		{
			SourceOrTargetSide side = grid.ActiveColumn == SourceOrTarget.Source ? SourceOrTargetSide.Source : SourceOrTargetSide.Target;
			UpdateMenu(side, grid.ActiveRowNum);
		}

		/// <summary>
		/// A split needs the caret strictly inside the active side's cell of the given row. An
		/// empty grid, a missing row or cell, or any exception counts as not splittable.
		/// </summary>
		protected bool AtSplittablePosition(int rowToBeSplit)
		{
			try
			{
                
				if (grid.RowCount == 0) return false;
				AlignmentRow row = grid.GetRow(rowToBeSplit);
				if (row == null) return false;
				IEditBox EB;
				if (grid.ActiveColumn == SourceOrTarget.Source)
					EB = row.SourceCell;
				else
					EB = row.TargetCell;
				if (EB == null) return false;
				// Example: with ContentSize 10, InsPos 1 through 9 allow a split, while 0 and 10
				// do not.
				return EB.InsPos > 0 && EB.InsPos < EB.ContentSize;
			}
			catch
			{
				return false;
			}
		}
		#endregion
		#region Events

		#region Overridables

		/// <summary>
		/// Hook for derived classes; the base does nothing.
		/// </summary>
		public virtual void ClearEditMode()
		{
			//do nothing
		}

		/// <summary>
		/// Called with the previous row number after the active row changes. Pending edits of the
		/// previous row are flushed and, if the flush reports a change, saved under the row-edit
		/// undo message. The edit session is extended in edit mode, then menus, overwrite state and
		/// the status bar are refreshed for the new row.
		/// </summary>
		protected virtual void OnRowEnter(int oldRowNum)
		{
			// Re-entering the same row skips all work.
			if (oldRowNum == grid.ActiveRowNum) return;


			if (oldRowNum != -1 && oldRowNum != grid.ActiveRowNum)
			{
				this.Document.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RowEdit", null);
				if (grid.FlushRow(oldRowNum))
					dataBinder.ForceSaveData();
				// Checked after the save, because the remaining steps need a live control and
				// Document.
				if (IsDisposed) return;
				if (Document.EditMode && Document.DocumentStorageService != null)
					Document.DocumentStorageService.ExtendEditSession();
			}
			this.onPosFormatChanged();

			// The newly entered row's edit box takes over the control-wide overwrite mode, so Ins
			// or Ovr stays the same across rows.
			if (ActiveEditBox != null)
				ActiveEditBox.Overwrite = overwriteMode;

			updateStatusBarEditorFields();
		}

		/// <summary>
		/// Must be overridden. It is reached from panel resizes and from onCreatedOnTabPage, and
		/// the base version throws.
		/// </summary>
		protected virtual void OnPanelSizeChanged(object sender, EventArgs e)
		{
			throw new NotImplementedException("You should overwrite this function.");
		}

		/// <summary>
		/// Subclass decision on whether alignment commands may run. Most alignment command handlers
		/// ask it first and return false when it says no; onInsertion, onRemoveAllTags and
		/// onReviewLink do not ask it.
		/// </summary>
		protected virtual bool AlignmentCommandsAreEnabled()
		{
			throw new NotImplementedException("You should overwrite this function.");
		}
        
		/// <summary>
		/// Chooses the monolingual branch in UpdateMenu and updateMenuForKeyNavigation.
		/// </summary>
		protected virtual bool IsMonolingualDocument()
		{
			throw new NotImplementedException("You should overwrite this function.");
		}

		/// <summary>
		/// Consulted only after alignment commands are enabled and the row index is not -1;
		/// JoinAllowed below is used the same way.
		/// </summary>
		protected virtual bool SplitAllowed(int rowIX)
		{
			throw new NotImplementedException("You should overwrite this function.");
		}

		protected virtual bool JoinAllowed(int rowIX)
		{
			throw new NotImplementedException("You should overwrite this function.");
		}
        #endregion
		#region Designer Code

		/// <summary>
		/// InitializeComponent creates these menu items with English texts and resource images, and
		/// InitContextMenuItems then replaces them with localized texts and the image provider's
		/// images.
		/// </summary>
		protected RentaZo.Controls.ContextMenuStripEx contextMenuStripAlignmentGrid;
		private System.Windows.Forms.ToolStripMenuItem m_SplitSegments;
		private System.Windows.Forms.ToolStripMenuItem m_JoinSegments;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem m_SynchroLink;
		private System.Windows.Forms.ToolStripMenuItem m_CrossLink;
		private System.Windows.Forms.ToolStripMenuItem m_Insertion;
		private System.Windows.Forms.ToolStripMenuItem m_RemoveLink;
		private System.Windows.Forms.ToolStripMenuItem m_ReviewLink;
		private System.Windows.Forms.ToolStripMenuItem m_RemoveAllAutoLinks;
		private System.Windows.Forms.ToolStripMenuItem m_ConfirmAllAutoLinks;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem m_RunAligner;
		private System.Windows.Forms.ToolStripMenuItem m_Copy;
		private System.Windows.Forms.ToolStripMenuItem m_Cut;
		private System.Windows.Forms.ToolStripMenuItem m_Paste;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlignmentControlBase));
			this.grid = new RentaZo.ReferenceDocuments.GUI.AlignmentGridEx();
			this.contextMenuStripAlignmentGrid = new RentaZo.Controls.ContextMenuStripEx(this.components);
			this.m_SplitSegments = new System.Windows.Forms.ToolStripMenuItem();
			this.m_JoinSegments = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_Copy = new System.Windows.Forms.ToolStripMenuItem();
			this.m_Cut = new System.Windows.Forms.ToolStripMenuItem();
			this.m_Paste = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_SynchroLink = new System.Windows.Forms.ToolStripMenuItem();
			this.m_CrossLink = new System.Windows.Forms.ToolStripMenuItem();
			this.m_Insertion = new System.Windows.Forms.ToolStripMenuItem();
			this.m_RemoveLink = new System.Windows.Forms.ToolStripMenuItem();
			this.m_ReviewLink = new System.Windows.Forms.ToolStripMenuItem();
			this.m_RemoveAllAutoLinks = new System.Windows.Forms.ToolStripMenuItem();
			this.m_ConfirmAllAutoLinks = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.m_RunAligner = new System.Windows.Forms.ToolStripMenuItem();
			this.panel = new System.Windows.Forms.Panel();
			this.contextMenuStripAlignmentGrid.SuspendLayout();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// grid
			// 
			this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.grid.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
			this.grid.DisableAutoScroll = false;
			this.grid.ContextMenuStrip = this.contextMenuStripAlignmentGrid;
			this.grid.Location = new System.Drawing.Point(-3, 32);
			this.grid.Name = "grid";
			this.grid.ReadOnly = true;
			this.grid.Size = new System.Drawing.Size(150, 347);
			this.grid.TabIndex = 1;
			// 
			// contextMenuStripAlignmentGrid
			// 
			this.contextMenuStripAlignmentGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_SplitSegments,
            this.m_JoinSegments,
            this.toolStripMenuItem1,
            this.m_Copy,
            this.m_Cut,
            this.m_Paste,
            this.toolStripMenuItem2,
            this.m_SynchroLink,
            this.m_CrossLink,
            this.m_Insertion,
            this.m_RemoveLink,
            this.m_ReviewLink,
            this.m_RemoveAllAutoLinks,
            this.m_ConfirmAllAutoLinks,
            this.toolStripMenuItem3,
            this.m_RunAligner});
			this.contextMenuStripAlignmentGrid.Name = "contextMenuStripAlignmentGrid";
			this.contextMenuStripAlignmentGrid.Size = new System.Drawing.Size(206, 264);
			// 
			// m_SplitSegments
			// 
			this.m_SplitSegments.Image = ((System.Drawing.Image)(resources.GetObject("m_SplitSegments.Image")));
			this.m_SplitSegments.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_SplitSegments.Name = "m_SplitSegments";
			this.m_SplitSegments.ShortcutKeyDisplayString = "";
			this.m_SplitSegments.Size = new System.Drawing.Size(205, 22);
			this.m_SplitSegments.Text = "Split Segment";
			// 
			// m_JoinSegments
			// 
			this.m_JoinSegments.Image = ((System.Drawing.Image)(resources.GetObject("m_JoinSegments.Image")));
			this.m_JoinSegments.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_JoinSegments.Name = "m_JoinSegments";
			this.m_JoinSegments.ShortcutKeyDisplayString = "";
			this.m_JoinSegments.Size = new System.Drawing.Size(205, 22);
			this.m_JoinSegments.Text = "Join Segments";
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(202, 6);
			// 
			// m_Copy
			// 
			this.m_Copy.Image = ((System.Drawing.Image)(resources.GetObject("m_Copy.Image")));
			this.m_Copy.Name = "m_Copy";
			this.m_Copy.Size = new System.Drawing.Size(205, 22);
			this.m_Copy.Text = "Copy";
			// 
			// m_Cut
			// 
			this.m_Cut.Image = ((System.Drawing.Image)(resources.GetObject("m_Cut.Image")));
			this.m_Cut.Name = "m_Cut";
			this.m_Cut.Size = new System.Drawing.Size(205, 22);
			this.m_Cut.Text = "Cut";
			// 
			// m_Paste
			// 
			this.m_Paste.Image = ((System.Drawing.Image)(resources.GetObject("m_Paste.Image")));
			this.m_Paste.Name = "m_Paste";
			this.m_Paste.Size = new System.Drawing.Size(205, 22);
			this.m_Paste.Text = "Paste";
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(202, 6);
			// 
			// m_SynchroLink
			// 
			this.m_SynchroLink.Image = ((System.Drawing.Image)(resources.GetObject("m_SynchroLink.Image")));
			this.m_SynchroLink.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_SynchroLink.Name = "m_SynchroLink";
			this.m_SynchroLink.ShortcutKeyDisplayString = "";
			this.m_SynchroLink.Size = new System.Drawing.Size(205, 22);
			this.m_SynchroLink.Text = "Create Synchro Link";
			// 
			// m_CrossLink
			// 
			this.m_CrossLink.Image = ((System.Drawing.Image)(resources.GetObject("m_CrossLink.Image")));
			this.m_CrossLink.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_CrossLink.Name = "m_CrossLink";
			this.m_CrossLink.ShortcutKeyDisplayString = "";
			this.m_CrossLink.Size = new System.Drawing.Size(205, 22);
			this.m_CrossLink.Text = "Create Cross Link";
			// 
			// m_Insertion
			// 
			this.m_Insertion.Image = ((System.Drawing.Image)(resources.GetObject("m_Insertion.Image")));
			this.m_Insertion.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_Insertion.Name = "m_Insertion";
			this.m_Insertion.ShortcutKeyDisplayString = "";
			this.m_Insertion.Size = new System.Drawing.Size(205, 22);
			this.m_Insertion.Text = "Mark As Insertion";
			// 
			// m_RemoveLink
			// 
			this.m_RemoveLink.Image = ((System.Drawing.Image)(resources.GetObject("m_RemoveLink.Image")));
			this.m_RemoveLink.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_RemoveLink.Name = "m_RemoveLink";
			this.m_RemoveLink.ShortcutKeyDisplayString = "";
			this.m_RemoveLink.Size = new System.Drawing.Size(205, 22);
			this.m_RemoveLink.Text = "Remove Link or Insertion";
			// 
			// m_ReviewLink
			// 
			this.m_ReviewLink.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_ReviewLink.Name = "m_ReviewLink";
			this.m_ReviewLink.Size = new System.Drawing.Size(205, 22);
			this.m_ReviewLink.Text = "Create Review Link";
			// 
			// m_RemoveAllAutoLinks
			// 
			this.m_RemoveAllAutoLinks.Image = ((System.Drawing.Image)(resources.GetObject("m_RemoveAllAutoLinks.Image")));
			this.m_RemoveAllAutoLinks.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_RemoveAllAutoLinks.Name = "m_RemoveAllAutoLinks";
			this.m_RemoveAllAutoLinks.ShortcutKeyDisplayString = "";
			this.m_RemoveAllAutoLinks.Size = new System.Drawing.Size(205, 22);
			this.m_RemoveAllAutoLinks.Text = "Remove All Auto Links";
			// 
			// m_ConfirmAllAutoLinks
			// 
			this.m_ConfirmAllAutoLinks.Image = ((System.Drawing.Image)(resources.GetObject("m_ConfirmAllAutoLinks.Image")));
			this.m_ConfirmAllAutoLinks.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_ConfirmAllAutoLinks.Name = "m_ConfirmAllAutoLinks";
			this.m_ConfirmAllAutoLinks.ShortcutKeyDisplayString = "";
			this.m_ConfirmAllAutoLinks.Size = new System.Drawing.Size(205, 22);
			this.m_ConfirmAllAutoLinks.Text = "Confirm All Auto Links";
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(202, 6);
			// 
			// m_RunAligner
			// 
			this.m_RunAligner.Image = ((System.Drawing.Image)(resources.GetObject("m_RunAligner.Image")));
			this.m_RunAligner.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_RunAligner.Name = "m_RunAligner";
			this.m_RunAligner.ShortcutKeyDisplayString = "";
			this.m_RunAligner.Size = new System.Drawing.Size(205, 22);
			this.m_RunAligner.Text = "Run Aligner";
			// 
			// panel
			// 
			this.panel.BackColor = System.Drawing.Color.Transparent;
			this.panel.Controls.Add(this.grid);
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(150, 209);
			this.panel.TabIndex = 2;
			// 
			// AlignmentControlBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel);
			this.Name = "AlignmentControlBase";
			this.Size = new System.Drawing.Size(150, 209);
			this.contextMenuStripAlignmentGrid.ResumeLayout(false);
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		#endregion
        #endregion
		#region Methods
		#region Command Handlers

		/// <summary>
		/// This is the shared pattern of the link commands: flush, record the selection as segment
		/// indices, change the document, force-save, then rebuild. It returns false only when the
		/// subclass disables alignment commands.
		/// </summary>
		private bool onRemoveAllAutoLinks()
		{
			if (!AlignmentCommandsAreEnabled()) return false;
			FlushAllEditedData();

			// Must run before the document changes, while the binder's row data still matches the
			// current grid rows it reads.
			saveGridState();

			Document.RemoveAllAutoLinks();
			dataBinder.ForceSaveData();
			// No rebuild is attempted once the control has been disposed.
			if (IsDisposed) return true;

			try
			{
				restoreGridState();
			}
			catch (Exception exc)
			{
				// A failed rebuild is reported, and the document is closed rather than left on
				// screen in that state.
				ExceptionHandler.Instance.ProcessException(exc, true);
				MainWindowManager.Instance.OnCloseDocument(Document, false);
			}

			return true;
		}

		/// <summary>
		/// Unlike the other handlers, the whole sequence runs inside doConfirmAllAutoLinks, so an
		/// exception from the document change, and not only from the rebuild, closes the document.
		/// </summary>
		private bool onConfirmAllAutoLinks()
		{
			if (!AlignmentCommandsAreEnabled()) return false;

			try
			{
				doConfirmAllAutoLinks();
			}
			catch (Exception exc)
			{
				ExceptionHandler.Instance.ProcessException(exc, true);
				MainWindowManager.Instance.OnCloseDocument(Document, false);
				return true;
			}

			return true;
		}

		private bool onAddTerm()
		{
			DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.AddTerm, null);

			return true;
		}

		/// <summary>
		/// Looks up the trimmed selected text of the active edit box. The argument array holds that
		/// text, whether the target column is active, and the document's language pair. Without
		/// rows or an active row nothing happens.
		/// </summary>
		private bool onLookupTerm()
		{
			if (grid.RowCount == 0 || grid.ActiveRow == null) return true;

			String selectedText = ActiveEditBox.SelectedContent.TagSplitText.Trim();
			
			object[] arInter = { selectedText, grid.ActiveColumn == SourceOrTarget.Target , Document.DocInfo.LanguagePair };

			DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.LookupTerm, arInter);

			return true;
		}

		/// <summary>
		/// Reorders the tags of the active edit box to follow the order of the linked segment on
		/// the other side. getEditBoxPair puts the active box into the slot of its own side; when
		/// the source side is active the two are swapped, so EbTarget is the active box in both
		/// cases. Nothing changes if the pair is missing, the box is read-only, or either side has
		/// no tags.
		/// </summary>
		private bool onReorderTags()
		{
			IEditBox EbSource, EbTarget;
			bool bIsTarget;
			if (getEditBoxPair(out EbSource, out EbTarget, out bIsTarget))
			{
				if (!bIsTarget)
				{
					IEditBox tmp = EbSource;
					EbSource = EbTarget;
					EbTarget = tmp;
				}
			}
			else
			{
				return true;
			}

			if (EbTarget == null || EbSource == null)
				return true;

			if (EbTarget.ReadOnly)
				return true;

			EbTarget.ACKill();

			// Content.Tags entries are converted with as, so an inline object that is not an EbTag
			// becomes a null entry instead of being dropped.
			EbTag[] srcTags = Array.ConvertAll<object, EbTag>(EbSource.Content.Tags, tag => tag as EbTag);
			if (srcTags.Length == 0)
				return true;

			EbTag[] tgtTags = Array.ConvertAll<object, EbTag>(EbTarget.Content.Tags, tag => tag as EbTag);
			if (tgtTags.Length == 0)
				return true;

			// tgtTags is reordered in place through ref. The content is then replaced with the
			// same text, attributes and highlights plus the reordered tags.
			TagHelper.OrderTargetTagsToSource(srcTags, ref tgtTags);
			EditContent content = new EditContent(EbTarget.Content.Text, EbTarget.Content.Attrs, tgtTags, EbTarget.Content.HLs);
			EbTarget.ReplaceAll(content, false);

			return true;
		}

		/// <summary>
		/// Inserts into the active box tags from the linked segment that it lacks, chosen by
		/// TagHelper. With a selection a pair of tags is wrapped around it; without one, tags are
		/// inserted at the caret. The same swap as in onReorderTags makes EbTarget the active box.
		/// </summary>
		private bool onCopyNextTagSequence()
		{
			IEditBox EbSource, EbTarget;
			bool bIsTarget;
			if (getEditBoxPair(out EbSource, out EbTarget, out bIsTarget))
			{
				if (!bIsTarget)
				{
					IEditBox tmp = EbSource;
					EbSource = EbTarget;
					EbTarget = tmp;
				}
			}
			else
			{
				return true;
			}

			if (EbTarget == null || EbSource == null)
				return true;

			if (EbTarget.ReadOnly)
				return true;

			EbTarget.ACKill();

			EbTag[] srcTags = Array.ConvertAll<object, EbTag>(EbSource.Content.Tags, tag => tag as EbTag);
			if (srcTags.Length == 0)
				return true;

			int structuralNum = 0;
			List<EbTag> tgtTags = new List<EbTag>();
			foreach (Uniscribe.InlineObject tag in EbTarget.Content.Tags)
			{
				EbTag eTag = tag as EbTag;
				if (eTag != null)
				{
					if (eTag.Structural == true)
						++structuralNum;

					tgtTags.Add(eTag);
				}
			}

			bool bWillContinue = true;
			if (srcTags.Length > tgtTags.Count)
			{
				bWillContinue = false;
			}
			else
			{
				foreach (EbTag sTag in srcTags)
				{
					// Tags match when TagData compares equal at name-and-value level, so a tag's
					// position plays no part; one missing tag is enough to go on inserting.
					if (tgtTags.FindIndex(tTag => InlineTag.Equals(tTag.TagData, sTag.TagData, InlineTag.AttributeComparisonLevel.NameValueComparison)) < 0)
					{
						bWillContinue = false;
						break;
					}
				}
			}
			if (bWillContinue == true)
				return true;

			if (EbTarget.HasSelection)
			{
				// The first half of this list goes before the selection and the second half after
				// it, so the list is split into two halves of equal size.
				List<EbTag> insertList = TagHelper.GetTagPairToInsert(srcTags.ToList(), tgtTags, EbTarget.InsPos);
				if (insertList.Count == 0)
					return true;

				int startOrigSel = EbTarget.SelStart;
				int endOrigSel = EbTarget.SelEnd;

				int startPos = startOrigSel;
				int endPos = endOrigSel;

				// to find a exist same sequence between the original selection's text, start with this text
				int x = tgtTags.FindIndex(tag => tag.Pos == startOrigSel - 1);
				int yS = tgtTags.FindIndex(tag => tag.Pos == endOrigSel);
				int xS = startOrigSel;
				int yE = endOrigSel - 1;

				// Walks outwards while the tag just before the range is a non-structural start tag
				// and the tag just after is a non-structural close tag, each exactly one position
				// further out. Example: for selection 5 to 8 the first pair must sit at 4 and 8;
				// the next pair must sit at 3 and 9.
				if (yS != -1 && x != -1)
				{
					for (; x >= 0 && yS < tgtTags.Count; yS++, x--)
					{
						xS--;
						yE++;
						//to the begin or end of the target segment
						if (tgtTags[x].Structural == true || tgtTags[x].TagData.TagType != RentaZo.CoreStructures.InlineTagTypes.Start
							|| tgtTags[yS].Structural == true || tgtTags[yS].TagData.TagType != RentaZo.CoreStructures.InlineTagTypes.Close
							|| tgtTags[x].Pos != xS || tgtTags[yS].Pos != yE)
						{
							break;
						}
					}
					// Steps both indices back one pair from where the walk stopped. The range is
					// widened only when the close index still lies past the start index, and then
					// it spans from the start tag's position to one past the close tag's.
					yS--;
					x++;

					// have found the same sequence, begin it and end it
					if (yS > x)
					{
						startPos = tgtTags[x].Pos;
						endPos = tgtTags[yS].Pos + 1;
					}
				}

				// The first replacement removes startOrigSel minus startPos positions and inserts
				// half the list, so the end positions shift by the difference. Example: 4 tags to
				// insert with startPos 4 and startOrigSel 5 give 2 - 1 = 1, moving endOrigSel from
				// 8 to 9.
				int diffLength = insertList.Count / 2 - (startOrigSel - startPos);

				endOrigSel = endOrigSel + diffLength;
				endPos = endPos + diffLength;
				{
					string strFirstHalf = "";
					var aInlineTags = insertList.GetRange(0, insertList.Count / 2).ToArray();
					EditContent ec = new EditContent(strFirstHalf, null, aInlineTags, null);
					// Replaces the range from startPos to the original selection start with the
					// first half. That range is empty when no enclosing tags were found.
					EbTarget.SetSelection(startPos, startOrigSel);
					EbTarget.ReplaceSel(ec);
				}
				{
					string strLastHalf = "";
					var aInlineTags = insertList.GetRange(insertList.Count / 2, insertList.Count / 2).ToArray();
					EditContent ec = new EditContent(strLastHalf, null, aInlineTags, null);
					// Uses the shifted end positions, so the second half lands after the selected
					// text, over any enclosing close tags found by the walk.
					EbTarget.SetSelection(endOrigSel, endPos);
					EbTarget.ReplaceSel(ec);
				}
			}
			else
			{
				// Without a selection, the tags that GetTagsToInsert picks for the caret position
				// replace the empty selection.
				List<EbTag> insertList = TagHelper.GetTagsToInsert(srcTags.ToList(), tgtTags, EbTarget.InsPos);
				if (insertList.Count == 0)
					return true;

				string hlSD = "";
				var aInlineTags = insertList.ToArray();
				EditContent hl = new EditContent(hlSD, null, aInlineTags, null);
				EbTarget.ReplaceSel(hl);
			}

			return true;
		}

		/// <summary>
		/// Finds the edit box of the segment linked to the active one. The active segment index is
		/// the position of the active grid row in GridRowFromSource or GridRowFromTarget, and the
		/// first link in Document.Links with that index supplies the partner index, which maps back
		/// to a grid row. Returns false when the row has no segment on the active side, no link
		/// matches, the link is one-sided, or either box is null.
		/// </summary>
		private bool getEditBoxPair(out IEditBox sourceEB, out IEditBox targetEB, out bool isTargetActive)
		{
			sourceEB = null;
			targetEB = null;
			isTargetActive = false;

			AlignmentDocument rcvdDoc = Document;
			bool isTarget = grid.ActiveColumn == SourceOrTarget.Target;
			int gSIX = -1, gTIX = -1;
			if (isTarget)
			{
				targetEB = ActiveEditBox;
				// Example: if GridRowFromTarget is [0, 2, 3] and the active target row is 2, the
				// target segment index is 1.
				gTIX = rcvdDoc.GridRowFromTarget.FindIndex(row => row == grid.ActiveTIX);
				if (gTIX == -1)
					return false;
			}
			else
			{
				sourceEB = ActiveEditBox;
				gSIX = rcvdDoc.GridRowFromSource.FindIndex(row => row == grid.ActiveSIX);
				if (gSIX == -1)
					return false;
			}

			AlignmentLink link = null;
			foreach (AlignmentLink alignLink in rcvdDoc.Links)
			{
				if ((isTarget && alignLink.TargetIndex == gTIX) || (!isTarget && alignLink.SourceIndex == gSIX))
				{
					link = alignLink;
					break;
				}
			}
			if (link == null)
				return false;

			if (link.SourceIndex < 0)
				return false;

			if (link.TargetIndex < 0)
				return false;

			int srcRowIx = rcvdDoc.GridRowFromSource[link.SourceIndex];
			int tgtRowIx = rcvdDoc.GridRowFromTarget[link.TargetIndex];

			// Only the partner box is fetched here; the active box was already set above.
			if (sourceEB == null)
				sourceEB = grid.GetRow(srcRowIx).SourceCell;
			else
				targetEB = grid.GetRow(tgtRowIx).TargetCell;

			isTargetActive = isTarget;

			return sourceEB != null && targetEB != null;
		}

		/// <summary>
		/// Inserts into the active box the tags of the linked segment that it lacks. Structural
		/// tags are counted rather than matched: as many are dropped from the insert list as the
		/// active box already holds. Non-structural tags are matched one to one by name and value,
		/// each match removing one entry from both lists, so duplicates are handled by count.
		/// </summary>
		private bool onInsertAllTag()
		{
			IEditBox EbSource, EbTarget;
			bool bIsTarget;
			if (getEditBoxPair(out EbSource, out EbTarget, out bIsTarget))
			{
				if (!bIsTarget)
				{
					IEditBox tmp = EbSource;
					EbSource = EbTarget;
					EbTarget = tmp;
				}
			}
			else
			{
				return true;
			}

			if (EbTarget == null || EbSource == null)
				return true;

			if (EbTarget.ReadOnly)
				return true;

			EbTarget.ACKill();

			List<EbTag> InlineTagsInSource = Array.ConvertAll<object, EbTag>(EbSource.Content.Tags, tag => tag as EbTag).ToList();

			List<EbTag> InlineTagsInTarget = new List<EbTag>();
			int structuralNum = 0, nowStructuralNum = 0;
			foreach (Uniscribe.InlineObject tag in EbTarget.Content.Tags)
			{
				EbTag eTag = tag as EbTag;
				if (eTag != null)
				{
					if (eTag.Structural == true)
						++structuralNum;

					InlineTagsInTarget.Add(eTag);
				}
			}

			int targetTagIx;
			// Walks backwards so that RemoveAt(i) only shifts entries already visited. Example:
			// the other side has tags b, b and the active box has one b. The b at index 1 matches
			// and both copies are removed, while the b at index 0 finds no partner and is
			// inserted.
			for (int i = (InlineTagsInSource.Count - 1); i >= 0; --i)
			{
				EbTag sourceTag = InlineTagsInSource[i];

				// Structural tags are dropped starting from the end of the list. Example: 3
				// structural tags on the other side and 1 in the active box leaves the first 2 to
				// insert.
				if (sourceTag.Structural && nowStructuralNum < structuralNum)
				{
					InlineTagsInSource.RemoveAt(i);
					++nowStructuralNum;
				}
				else if (!sourceTag.Structural)
				{
					targetTagIx = InlineTagsInTarget.FindIndex(tTag => InlineTag.Equals(tTag.TagData, sourceTag.TagData, InlineTag.AttributeComparisonLevel.NameValueComparison));
					if (targetTagIx >= 0)
					{
						InlineTagsInSource.RemoveAt(i);
						InlineTagsInTarget.RemoveAt(targetTagIx);
					}
				}
			}

			foreach (EbTag eTag in InlineTagsInSource)
			{
				// TagHelper inserts each remaining tag separately, in the list's original order.
				TagHelper.DoInsertOneTag(EbTarget, eTag);
			}

			return true;
		}

		private bool onSelectAll()
		{
			//always flush the current row
			FlushAllEditedData();

			grid.SelectAll();
			return true;
		}

		/// <summary>
		/// Removes tags from the active side's segments across the selection. The grid rows of the
		/// selection start and end are converted into that side's segment indices through the
		/// binder.
		/// </summary>
		private bool onRemoveAllTags()
		{
			//always flush the current row
			FlushAllEditedData();

			saveGridState();

			// Each grid row's SIx or TIx is its segment index on that side, and the side passed is
			// the active column.
			Document.RemoveAllTags(grid.ActiveColumn,
				grid.ActiveColumn == SourceOrTarget.Source ? ((AlignmentGUIRowData)dataBinder[grid.SelectionStart]).SIx : ((AlignmentGUIRowData)dataBinder[grid.SelectionStart]).TIx,
				grid.ActiveColumn == SourceOrTarget.Source ? ((AlignmentGUIRowData)dataBinder[grid.SelectionEnd]).SIx : ((AlignmentGUIRowData)dataBinder[grid.SelectionEnd]).TIx);
			dataBinder.ForceSaveData();
			if (IsDisposed) return true;

			try
			{
				restoreGridState();
			}
			catch (Exception exc)
			{
				ExceptionHandler.Instance.ProcessException(exc, true);
				MainWindowManager.Instance.OnCloseDocument(Document, false);
			}

			return true;
		}

		private bool onAddNonTrans()
		{
			DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.AddNonTrans, null);
			return true;
		}

		private bool onQuickAddTerm()
		{
			DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.QuickAddTerm, null);
			return true;
		}

		/// <summary>
		/// Marks the active side's selected segments as an insertion, using the same row-to-segment
		/// conversion as onRemoveAllTags. Unlike the link commands, it runs without asking
		/// AlignmentCommandsAreEnabled.
		/// </summary>
		private bool onInsertion()
		{
			//always flush the current row
			FlushAllEditedData();

			saveGridState();

			Document.Insertion(grid.ActiveColumn,
				grid.ActiveColumn == SourceOrTarget.Source ? ((AlignmentGUIRowData)dataBinder[grid.SelectionStart]).SIx : ((AlignmentGUIRowData)dataBinder[grid.SelectionStart]).TIx,
				grid.ActiveColumn == SourceOrTarget.Source ? ((AlignmentGUIRowData)dataBinder[grid.SelectionEnd]).SIx : ((AlignmentGUIRowData)dataBinder[grid.SelectionEnd]).TIx
				);
			dataBinder.ForceSaveData();
			if (IsDisposed) return true;

			try
			{
				restoreGridState();
			}
			catch (Exception exc)
			{
				ExceptionHandler.Instance.ProcessException(exc, true);
				MainWindowManager.Instance.OnCloseDocument(Document, false);
			}

			return true;
		}

		private bool onRemoveLink()
		{
			if (!AlignmentCommandsAreEnabled()) return false;
			FlushAllEditedData();

			saveGridState();

			Document.RemoveLinks(grid.ActiveColumn,
				grid.ActiveColumn == SourceOrTarget.Source ? ((AlignmentGUIRowData)dataBinder[grid.SelectionStart]).SIx : ((AlignmentGUIRowData)dataBinder[grid.SelectionStart]).TIx,
				grid.ActiveColumn == SourceOrTarget.Source ? ((AlignmentGUIRowData)dataBinder[grid.SelectionEnd]).SIx : ((AlignmentGUIRowData)dataBinder[grid.SelectionEnd]).TIx
				);
			dataBinder.ForceSaveData();
			if (IsDisposed) return true;

			try
			{
				restoreGridState();
			}
			catch (Exception exc)
			{
				ExceptionHandler.Instance.ProcessException(exc, true);
				MainWindowManager.Instance.OnCloseDocument(Document, false);
			}

			return true;
		}

		/// <summary>
		/// Splits the segment at the caret of the active side in the first selected row.
		/// splitSegmentData supplies the segment index and caret position, and the grid is rebuilt
		/// only when the document reports success.
		/// </summary>
		private bool onSplitSegments()
		{
			if (!AlignmentCommandsAreEnabled()) return false;
			FlushAllEditedData();
			// SelectionStart is a grid row. AtSplittablePosition checks the caret in that row
			// before splitSegmentData reads it without further checks.
			int rowToBeSplit = grid.SelectionStart;
			if (!AtSplittablePosition(rowToBeSplit)) return true;

			int splitPos;
			int startRowIX = splitSegmentData(rowToBeSplit, out splitPos);

			// Now the only case allowed if the selection is inside one segment
			saveGridState();

			if (!Document.SplitSegment(grid.ActiveColumn, startRowIX, splitPos))
				return true;
			
			dataBinder.ForceSaveData();
			if (IsDisposed) return true;

			try
			{
				restoreGridState();
			}
			catch (Exception exc)
			{
				ExceptionHandler.Instance.ProcessException(exc, true);
				MainWindowManager.Instance.OnCloseDocument(Document, false);
				return true;
			}
			UpdateCommandUI();
			onPosFormatChanged();
			
			// focus is on the new row, since OnPosFormatChanged does not touch it, we do not need to call it again.
			return true;
		}

		/// <summary>
		/// Joins the segment range that the grid reports as joinable for the selection; a range of
		/// one segment returns early. The saved position is then overridden so the active row,
		/// selection and caret of the active side land on the first joined segment.
		/// </summary>
		private bool onJoinSegments()
		{
			if (!AlignmentCommandsAreEnabled()) return false;
			FlushAllEditedData();

			int startSegIx, endSegIx;
			grid.GetJoinableSegmentIdxRangeForCurrentSelection(out startSegIx, out endSegIx);

			if (startSegIx == endSegIx) return true;

			saveGridState();
			if (grid.ActiveColumn == SourceOrTarget.Source)
			{
				// Example: joining source segments 4 to 6 sets the saved active row to the grid
				// row of segment 4 and the source selection and caret to segment 4, leaving the
				// saved target values as saveGridState stored them.
				saveAR = Document.GridRowFromSource[startSegIx];
				saveSA = saveSB = saveSI = startSegIx;
			}
			else
			{
				saveAR = Document.GridRowFromTarget[startSegIx];
				saveTA = saveTB = saveTI = startSegIx;
			}

			List<Guid> mergeGuids;

			// Collects the identifiers of the segments to merge before the join. SetMergedGuid
			// attaches them to the first segment afterwards, and only when the join succeeded.
			mergeGuids = Document.SetToBeMergedGuids(startSegIx, endSegIx, grid.ActiveColumn);

			if (!Document.JoinSegments(grid.ActiveColumn, startSegIx, endSegIx))
				return true;

			dataBinder.ForceSaveData();
			if (IsDisposed) return true;

			Document.SetMergedGuid(startSegIx, mergeGuids, grid.ActiveColumn == SourceOrTarget.Source ? true : false);

			try
			{
				restoreGridState();
			}
			catch (Exception exc)
			{
				ExceptionHandler.Instance.ProcessException(exc, true);
				MainWindowManager.Instance.OnCloseDocument(Document, false);
			}

			return true;
		}

		/// <summary>
		/// Links the selection starting at the first selected segment of each side. The count is
		/// the shorter of the two selection spans plus one. Example: source segments 2 to 5 and
		/// target segments 7 to 8 give min(3, 1) + 1 = 2, so SynchroLink receives 2, 7 and 2.
		/// </summary>
		private bool onSynchroLink()
		{
			if (!AlignmentCommandsAreEnabled()) return false;

			FlushAllEditedData();
			saveGridState();

			// The S and T selection bounds are grid rows for each side, turned into segment
			// indices through the binder.
			int segSourceStart = dataBinder[grid.SelectionStartS].SIx;
			int segSourceEnd = dataBinder[grid.SelectionEndS].SIx;
			int segTargetStart = dataBinder[grid.SelectionStartT].TIx;
			int segTargetEnd = dataBinder[grid.SelectionEndT].TIx;
			int numLinks = Math.Min(segSourceEnd - segSourceStart, segTargetEnd - segTargetStart) + 1;

			Document.SynchroLink(segSourceStart, segTargetStart, numLinks);

			dataBinder.ForceSaveData();
			if (IsDisposed) return true;

			try
			{
				restoreGridState();
			}
			catch (Exception exc)
			{
				ExceptionHandler.Instance.ProcessException(exc, true);
				MainWindowManager.Instance.OnCloseDocument(Document, false);
			}

			return true;
		}

		/// <summary>
		/// Uses the same start indices and count as onSynchroLink, but calls CrossLink.
		/// </summary>
		private bool onCrossLink()
		{
			if (!AlignmentCommandsAreEnabled()) return false;

			FlushAllEditedData();
			saveGridState();

			int segSourceStart = dataBinder[grid.SelectionStartS].SIx;
			int segSourceEnd = dataBinder[grid.SelectionEndS].SIx;
			int segTargetStart = dataBinder[grid.SelectionStartT].TIx;
			int segTargetEnd = dataBinder[grid.SelectionEndT].TIx;
			int numLinks = Math.Min(segSourceEnd - segSourceStart, segTargetEnd - segTargetStart) + 1;

			Document.CrossLink(segSourceStart, segTargetStart, numLinks, true);

			dataBinder.ForceSaveData();
			if (IsDisposed) return true;

			try
			{
				restoreGridState();
			}
			catch (Exception exc)
			{
				ExceptionHandler.Instance.ProcessException(exc, true);
				MainWindowManager.Instance.OnCloseDocument(Document, false);
			}

			return true;
		}

		/// <summary>
		/// Links equally long selections, as a synchro link when the document says one is possible
		/// and as a cross link otherwise. It skips the AlignmentCommandsAreEnabled check, which
		/// fits UpdateMenu, where ReviewLink is enabled only for monolingual documents.
		/// </summary>
		private bool onReviewLink()
		{
			FlushAllEditedData();
			saveGridState();

			int segSourceStart = dataBinder[grid.SelectionStartS].SIx;
			int segSourceEnd = dataBinder[grid.SelectionEndS].SIx;
			int segTargetStart = dataBinder[grid.SelectionStartT].TIx;
			int segTargetEnd = dataBinder[grid.SelectionEndT].TIx;

			// Both selections must span the same number of segments. Otherwise false is returned
			// after the selection has been saved but before anything changes.
			if ((segSourceEnd - segSourceStart) != (segTargetEnd - segTargetStart))
				return false;

			int numLinks = (segSourceEnd - segSourceStart) + 1;

			bool bNeedCursorRecover = false;
			SourceOrTarget side = 0;

			// If the inactive side's start index is the larger of the two starts, focus moves to
			// that side's cell before linking. After the rebuild, the grid is set back to the
			// active side's row and cell. Example: source start 3, target start 5 with the source
			// column active focuses the target cell first.
			if (Document.IsSynchroPossible(segSourceStart, segTargetStart, numLinks))
			{
				var detectTagsIx = Math.Max(segSourceStart, segTargetStart);
				if (grid.ActiveColumn == SourceOrTarget.Source)
				{
					if (segTargetStart == detectTagsIx)
					{
						grid.ActiveTRow.TargetCell.SetFocus();
						bNeedCursorRecover = true;
						side = SourceOrTarget.Source;
					}
				}
				else
				{
					if (segSourceStart == detectTagsIx)
					{
						grid.ActiveSRow.SourceCell.SetFocus();
						side = SourceOrTarget.Target;
						bNeedCursorRecover = true;
					}
				}
				Document.SynchroLink(segSourceStart, segTargetStart, numLinks);
			}
			else
			{
				Document.CrossLink(segSourceStart, segTargetStart, numLinks, true);
			}

			dataBinder.ForceSaveData();
			if (IsDisposed) return true;

			try
			{
				restoreGridState();

				if (bNeedCursorRecover)
				{
					if (side == SourceOrTarget.Source)
					{
						grid.ActiveRowNum = grid.ActiveSIX;
						grid.ActiveSRow.SourceCell.SetFocus();
					}
					else
					{
						grid.ActiveRowNum = grid.ActiveTIX;
						grid.ActiveTRow.TargetCell.SetFocus();
					}
				}
			}
			catch (Exception exc)
			{
				ExceptionHandler.Instance.ProcessException(exc, true);
				MainWindowManager.Instance.OnCloseDocument(Document, false);
			}

			return true;
		}

		/// <summary>
		/// An exact AlignmentDocument, not a subclass, gets the options dialog and a full or
		/// partial aligner run. Any other document type reruns the aligner for monolingual review
		/// without a dialog.
		/// </summary>
		private bool onRunAligner()
		{
			if (!AlignmentCommandsAreEnabled()) return false;

			FlushAllEditedData();

			if (Document.GetType() == typeof(AlignmentDocument))
			{
				using (AlignmentAnchorsForm form = new AlignmentAnchorsForm())
				{
					bool isRunMonolingualReview = false;
					if (form.ShowDialog() == DialogResult.OK)
					{
						try
						{
							AlignmentOptions alignmentOptions = form.AlignmentOptions;
							alignmentOptions.Save();

							AlignmentLinkCollection reservedLinks = new AlignmentLinkCollection(new List<AlignmentLink>());
							List<AlignmentLink> insertedLinks = new List<AlignmentLink>();

							// Partial run, keeping everything above the active position. topSIx
							// and topTIx are the first source and target segments at or after the
							// active row; when no later row has a segment on the other side, that
							// side's segment count is used. Example: the active row holds source
							// segment 10 and the next row with a target segment holds target 8,
							// giving 10 and 8.
							if (!form.fromBeginning())
							{
								int topSIx;
								int topTIx;
								if (grid.ActiveColumn == SourceOrTarget.Source)
								{
									topSIx = ((AlignmentGUIRowData)dataBinder[grid.ActiveSIX]).SIx;
									int row = grid.ActiveSIX;
									while (row < grid.RowCount && ((AlignmentGUIRowData)dataBinder[row]).TIx == -1)
									{
										row++;
									}
									// Rows whose TIx is -1 have no target segment, so the scan
									// skips them until one does.
									topTIx = row < grid.RowCount ? ((AlignmentGUIRowData)dataBinder[row]).TIx : Document.Target.Count;
								}
								else
								{
									topTIx = ((AlignmentGUIRowData)dataBinder[grid.ActiveTIX]).TIx;
									int row = grid.ActiveTIX;
									while (row < grid.RowCount && ((AlignmentGUIRowData)dataBinder[row]).SIx == -1)
									{
										row++;
									}
									topSIx = row < grid.RowCount ? ((AlignmentGUIRowData)dataBinder[row]).SIx : Document.Source.Count;
								}

								List<int> linkSourceIndex = new List<int>();
								List<int> linkTargetIndex = new List<int>();
								foreach (AlignmentLink link in Document.Links)
								{
									linkSourceIndex.Add(link.SourceIndex);
									linkTargetIndex.Add(link.TargetIndex);
								}

								// Every segment above the top without any link gets a one-sided
								// cross link for the run. insertedLinks records it, so the finally
								// block can remove it again.
								for (int i = 0; i < topSIx; i++)
								{
									if (!linkSourceIndex.Contains(i))
									{
										Document.Links.Add(new AlignmentLink(i, -1, AlignmentLinkType.CrossLink));
										insertedLinks.Add(new AlignmentLink(i, -1, AlignmentLinkType.CrossLink));
									}
								}
								for (int i = 0; i < topTIx; i++)
								{
									if (!linkTargetIndex.Contains(i))
									{
										Document.Links.Add(new AlignmentLink(-1, i, AlignmentLinkType.CrossLink));
										insertedLinks.Add(new AlignmentLink(-1, i, AlignmentLinkType.CrossLink));
									}
								}
								// Two-sided links with a source index below topSIx or a target
								// index below topTIx are copied with their type into
								// reservedLinks, and unless they are cross links they are
								// confirmed for the run. One-sided links above the top are copied
								// as cross links. After the run, the finally block writes these
								// types back onto links with the same index pair.
								for (int i = 0; i < Document.Links.Count; i++)
								{
									if (Document.Links[i].SourceIndex < topSIx || Document.Links[i].TargetIndex < topTIx)
									{
										if (!(Document.Links[i].SourceIndex == -1 || Document.Links[i].TargetIndex == -1))
										{
											reservedLinks.Add(new AlignmentLink(Document.Links[i].SourceIndex, Document.Links[i].TargetIndex, Document.Links[i].Type, Document.Links[i].Confidence));
											if (Document.Links[i].Type != AlignmentLinkType.CrossLink)
												Document.Links[i].Type = AlignmentLinkType.Confirmed;
										}
									}
									if ((Document.Links[i].SourceIndex < topSIx && Document.Links[i].TargetIndex == -1) ||
										(Document.Links[i].TargetIndex < topTIx && Document.Links[i].SourceIndex == -1))
									{
											AlignmentLink lk = new AlignmentLink(Document.Links[i].SourceIndex, Document.Links[i].TargetIndex, AlignmentLinkType.CrossLink, Document.Links[i].Confidence);
											reservedLinks.Add(lk);
									}
									// Becomes true as soon as the link list has an entry, which
									// enables type restoration in the finally block.
									isRunMonolingualReview = true;
								}
							}

							// The terminology lookup runs before the grid state is saved, and only
							// when both options ask for it.
							if (alignmentOptions.PerformTBBasedAlignment && alignmentOptions.PerformTBLookupNow)
							{
								Document.performTBLookUp(alignmentOptions.MinimalTermLength, alignmentOptions.PrimaryOnly);
							}

							saveGridState();

							try
							{
								Document.RunAligner(alignmentOptions);
							}
							catch (Exception exc)
							{
								ExceptionHandler.Instance.ProcessException(exc, true);
								MainWindowManager.Instance.OnCloseDocument(Document, false);
								return true;
							}
							finally
							{
								// Runs after both success and failure of RunAligner. The document
								// and link list are checked first, because the catch may already
								// have closed the document. Temporary links are removed by
								// matching source and target index pairs.
								if (Document != null && Document.Links != null)
								{
									if (isRunMonolingualReview == true)
									{
										for (int i = 0; i < reservedLinks.Count; i++)
										{
											for (int j = 0; j < Document.Links.Count; j++)
											{
												if (reservedLinks[i].SourceIndex == Document.Links[j].SourceIndex && reservedLinks[i].TargetIndex == Document.Links[j].TargetIndex)
												{
													Document.Links[j].Type = reservedLinks[i].Type;
													break;
												}
											}
										}
									}
									for (int i = 0; i < insertedLinks.Count; i++)
									{
										for (int j = 0; j < Document.Links.Count; j++)
										{
											if (Document.Links[j].SourceIndex == insertedLinks[i].SourceIndex && Document.Links[j].TargetIndex == insertedLinks[i].TargetIndex)
											{
												Document.Links.RemoveAt(j);
											}
										}
									}
								}
							}

							try
							{
								restoreGridState();
							}
							catch (Exception exc)
							{
								ExceptionHandler.Instance.ProcessException(exc, true);
								MainWindowManager.Instance.OnCloseDocument(Document, false);
								return true;
							}


							// The aligner changes the confidences, so the decile scale is rebuilt
							// before the save.
							grid.Decile.Init(Document.ConfidenceList(), 0.0f, 1.0f);
							dataBinder.ForceSaveData();
							if (IsDisposed) return true;
						}
						catch (Exception exc)
						{
							// Errors outside the guarded aligner call and rebuild, such as from
							// saving the options or preparing links, are reported under the
							// aligner's resource id and leave the document open.
							ExceptionHandler.Instance.ProcessExceptionWithResId(exc, "Alignment.AlignmentControl.OnRunAligner", true);
						}
					}
					return true;
				}
			}
			else
			{
				// Other document types rerun the aligner through the document, then the grid is
				// rebuilt and the decile scale refreshed, as in the dialog path.
				Document.ReRunAlignerForMonolingualreview();

				try
				{
					restoreGridState();
				}
				catch (Exception exc)
				{
					ExceptionHandler.Instance.ProcessException(exc, true);
					MainWindowManager.Instance.OnCloseDocument(Document, false);
					return true;
				}
				grid.Decile.Init(Document.ConfidenceList(), 0.0F, 1.0F);
				dataBinder.ForceSaveData();
			}

			return true;
		}

		/// <summary>
		/// Replaces each listed item's designer text and image with the localized command name and
		/// the provider's image. The command's shortcut is shown when a shortcut item with the same
		/// id exists.
		/// </summary>
		private void InitContextMenuItems()
		{
			var commandItems = CommandManager.Instance.CommandShortcutManager.CommandShortcutList.CommandItems;
			foreach (var commandId in contextMenuItems)
			{
				var menuItem = this.GetContextMenuItem(commandId);
				menuItem.Text = RentaZoResourceManager.Instance.GetTrickyString("Commands." + commandId, null);
				menuItem.Image = ImageProvider.GetImage(commandId, true, "");
				var shortcutItem = commandItems.FirstOrDefault(c => c.CommandId == commandId);
				if (shortcutItem != null)
					menuItem.ShortcutKeyDisplayString = shortcutItem.ShortcutKey.ToString();
			}
		}

		/// <summary>
		/// Case labels are raw command id strings, so each must equal the AppCommands value used in
		/// contextMenuItems; an unknown id throws.
		/// </summary>
		private ToolStripMenuItem GetContextMenuItem(string commandId)
		{
			switch (commandId)
			{
				case "SplitSegments": return this.m_SplitSegments;
				case "JoinSegments": return this.m_JoinSegments;
				case "Copy": return this.m_Copy;
				case "Cut": return this.m_Cut;
				case "Paste": return this.m_Paste;
				case "SynchroLink": return this.m_SynchroLink;
				case "CrossLink": return this.m_CrossLink;
				case "Insertion": return this.m_Insertion;
				case "RemoveLink": return this.m_RemoveLink;
				case "RunAligner": return this.m_RunAligner;
				case "ReviewLink": return this.m_ReviewLink;
				case "RemoveAllAutoLinks": return this.m_RemoveAllAutoLinks;
				case "ConfirmAllAutoLinks": return this.m_ConfirmAllAutoLinks;
				default: throw new ArgumentOutOfRangeException("commandId", commandId);
			}
		}

		/// <summary>
		/// All four entries are cleared first, so a state outside the four known values leaves none
		/// checked.
		/// </summary>
		private void updateTagSizeMenu()
		{
			InlineTagShowState sizeState = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.InlineTagShowState;
			this.CommandBindingTable["ShortInlineTags"].IsChecked = false;
			this.CommandBindingTable["MediumInlineTags"].IsChecked = false;
			this.CommandBindingTable["FilteredInlineTags"].IsChecked = false;
			this.CommandBindingTable["LongInlineTags"].IsChecked = false;

			switch (sizeState)
			{
				case InlineTagShowState.Short:
					this.CommandBindingTable["ShortInlineTags"].IsChecked = true;
					break;
				case InlineTagShowState.Medium:
					this.CommandBindingTable["MediumInlineTags"].IsChecked = true;
					break;
				case InlineTagShowState.Filtered:
					this.CommandBindingTable["FilteredInlineTags"].IsChecked = true;
					break;
				case InlineTagShowState.Long:
					this.CommandBindingTable["LongInlineTags"].IsChecked = true;
					break;
				default:
					break;
			}
		}
		#endregion
		/// <summary>
		/// Keyboard counterpart of UpdateMenu, limited to split and join for the active row. For
		/// monolingual documents, join is decided from the active side's row (ActiveSIX or
		/// ActiveTIX) instead of ActiveRowNum.
		/// </summary>
		private void updateMenuForKeyNavigation()
		{
			int rowIX = grid.ActiveRowNum;
			bool error = rowIX == -1;
			this.commandBindingTable[AppCommands.SplitSegments].IsEnabled = AlignmentCommandsAreEnabled() && !error && SplitAllowed(rowIX);
			if (!IsMonolingualDocument())
				this.commandBindingTable[AppCommands.JoinSegments].IsEnabled = AlignmentCommandsAreEnabled() && !error && JoinAllowed(rowIX);

			if(IsMonolingualDocument())
			{
				if (this.grid.ActiveColumn == SourceOrTarget.Source)
				{
					this.commandBindingTable[AppCommands.JoinSegments].IsEnabled = AlignmentCommandsAreEnabled() && !error && JoinAllowed(grid.ActiveSIX);
				}
				else
				{
					this.commandBindingTable[AppCommands.JoinSegments].IsEnabled = AlignmentCommandsAreEnabled() && !error && JoinAllowed(grid.ActiveTIX);
				}
			}
		}

		/// <summary>
		/// Shows the Ovr text in bold or the Ins text in regular weight. A new font is created only
		/// when the current weight does not match the mode.
		/// </summary>
		private void updateStatusBarEditorFields()
		{
			string strIns = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Ins", null);
			string strOvr = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Ovr", null);

			statusStripItemInsOvr.Text = overwriteMode ? strOvr : strIns;
			if (statusStripItemInsOvr.Font.Bold && !overwriteMode)
				statusStripItemInsOvr.Font = new System.Drawing.Font(statusStripItemInsOvr.Font, FontStyle.Regular);
			else if (!statusStripItemInsOvr.Font.Bold && overwriteMode)
				statusStripItemInsOvr.Font = new System.Drawing.Font(statusStripItemInsOvr.Font, FontStyle.Bold);
		}

		/// <summary>
		/// Converts the grid's three source and three target selection values (selection ends and
		/// caret) into segment indices through the binder, and stores the active grid row. Grid
		/// rows change in a rebuild, but segment indices can be mapped back afterwards.
		/// </summary>
		private void saveGridState()
		{
			SelState selState = grid.SelState;

			saveSA = dataBinder[selState.sa].SIx;
			saveSB = dataBinder[selState.sb].SIx;
			saveSI = dataBinder[selState.si].SIx;

			saveTA = dataBinder[selState.ta].TIx;
			saveTB = dataBinder[selState.tb].TIx;
			saveTI = dataBinder[selState.ti].TIx;

			saveAR = grid.ActiveRowNum;
		}

		/// <summary>
		/// Regenerates grid data from the document, rebuilds the grid at the saved row, and maps
		/// the saved segment indices back to grid rows. Indices beyond the end, for example after a
		/// join shrank a side, are clamped to the last segment: saveSA 7 with 5 source segments
		/// becomes 4. The selection is restored only when both sides have segments.
		/// </summary>
		private void restoreGridState()
		{
			Document.convertToGridData();
			// Math.Min keeps a saved row past the end within range; with an empty binder the value
			// passed is -1.
			grid.Rebuild(Math.Min(saveAR, dataBinder.RowCount - 1));
			if (Document.GridRowFromSource.Count != 0 && Document.GridRowFromTarget.Count != 0)
			{
				if (saveSA >= Document.GridRowFromSource.Count) saveSA = Document.GridRowFromSource.Count - 1;
				if (saveSB >= Document.GridRowFromSource.Count) saveSB = Document.GridRowFromSource.Count - 1;
				if (saveSI >= Document.GridRowFromSource.Count) saveSI = Document.GridRowFromSource.Count - 1;
				if (saveTA >= Document.GridRowFromTarget.Count) saveTA = Document.GridRowFromTarget.Count - 1;
				if (saveTB >= Document.GridRowFromTarget.Count) saveTB = Document.GridRowFromTarget.Count - 1;
				if (saveTI >= Document.GridRowFromTarget.Count) saveTI = Document.GridRowFromTarget.Count - 1;

				grid.SelState = new SelState(Document.GridRowFromSource[saveSA], Document.GridRowFromSource[saveSB], Document.GridRowFromSource[saveSI],
					Document.GridRowFromTarget[saveTA], Document.GridRowFromTarget[saveTB], Document.GridRowFromTarget[saveTI]);
			}
		}

		/// <summary>
		/// Repeats the enabled check that onConfirmAllAutoLinks already made. Exceptions propagate
		/// to that caller, which closes the document.
		/// </summary>
		private void doConfirmAllAutoLinks()
		{
			if (!AlignmentCommandsAreEnabled()) return;

			FlushAllEditedData();

			saveGridState();

			Document.ConfirmAllAutoLinks();
			dataBinder.ForceSaveData();
			if (IsDisposed) return;

			restoreGridState();
		}

		/// <summary>
		/// Returns the active side's segment index for the row and, through splitPos, the caret
		/// position in that side's cell. There are no null checks, so AtSplittablePosition must
		/// have accepted the row first.
		/// </summary>
		private int splitSegmentData(int rowToBeSplit, out int splitPos)
		{
			AlignmentRow row = grid.GetRow(rowToBeSplit);
			IEditBox EB;
			if (grid.ActiveColumn == SourceOrTarget.Source)
				EB = row.SourceCell;
			else
				EB = row.TargetCell;
			splitPos = EB.InsPos;

			if (grid.ActiveColumn == SourceOrTarget.Source)
				return row.Data.SIx;
			else
				return row.Data.TIx;
		}

		/// <summary>
		/// When the active column changes, the current row is flushed, and a change is saved under
		/// the row-edit undo message before menus are refreshed for the new side.
		/// </summary>
		private void onColumnChanged()
		{
			if (grid.FlushRow(grid.ActiveRowNum))
			{
				this.Document.lastAction = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Alignment.RowEdit", null);
				dataBinder.ForceSaveData();
			}
			UpdateCommandUI();
			onPosFormatChanged();
		}

		bool onGridNavigationKey(KeyEventArgs e, bool test)
		{
			return false;
		}

		/// <summary>
		/// Runs after caret, row or column moves: it refreshes split and join enabling and the
		/// format menu, then sets FindDataOrPositionChanged on the document.
		/// </summary>
		private void onPosFormatChanged()
		{
			updateMenuForKeyNavigation();
			UpdateFormatMenuStates();

			if (Document != null)
				Document.FindDataOrPositionChanged = true;
		}
		private void onSelectionChanged()
		{
			UpdateCommandUI();
		}

		/// <summary>
		/// Gives the subclass a layout pass once the control sits on a tab page, then repaints.
		/// </summary>
		private void onCreatedOnTabPage(object sender, EventArgs e)
		{
			OnPanelSizeChanged(this, EventArgs.Empty);
			((System.Windows.Forms.UserControl)this).Refresh();
		}
		private bool onSelectAllText()
		{
			if (ActiveEditBox != null)
				ActiveEditBox.SelectAllText();
			return true;
		}

		/// <summary>
		/// Toggles the check mark, stores the new state in the user settings, and then resets and
		/// signals the grid graphics providers.
		/// </summary>
		private bool onShowNonPrinting()
		{
			commandBindingTable["ShowNonPrinting"].SwitchChecked();
			RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.ShowNonPrintingCharacters = commandBindingTable["ShowNonPrinting"].IsChecked;
			TheGridGraphicsProvider.ResetAllProviders();
			TheGridGraphicsProvider.SignalChange();
			return true;
		}
		#endregion
		#region FindReplace stuff

		/// <summary>
		/// Activates the result's row and switches column by the result's origin, placing that
		/// side's selection and caret on the row. It then selects the found character range in the
		/// active edit box. A Target scope activates the Source column, matching
		/// GetSearchableItems, which tags source segments with FindWhereScope.Target.
		/// </summary>
		public void ShowMatch(FindResult result)
		{
			if (result == null || result.IsNotFound) return;
			grid.ActiveRowNum = result.Range.RowIx;
			SelState ss = grid.SelState;
			if (result.Origin.Type == FindWhereScope.Target)
			{
				grid.ActiveColumn = SourceOrTarget.Source;
				ss.sa = ss.sb = ss.si = result.Range.RowIx;
			}
			else
			{
				grid.ActiveColumn = SourceOrTarget.Target;
				ss.ta = ss.tb = ss.ti = result.Range.RowIx;
			}
			grid.SelState = ss;
			IEditBox eb = grid.ActiveRow.ActiveEB;
			CharRange cr = result.Range.CharRange;
			// The range is built from start and length and then passed to SetSelection as start
			// and end.
			IntRange r = IntRange.CreateFromStartLength(cr.Start.Value, cr.Length);
			eb.SetSelection(r.Start, r.End);
		}

		public System.Drawing.Point GetGridTopRightInScreenPosition()
		{
			return grid.PointToScreen(new System.Drawing.Point(grid.Right, 0));
		}

		/// <summary>
		/// Null when there is no active edit box or its selection is empty; otherwise the plain
		/// text of the selection.
		/// </summary>
		public string SelectedText
		{
			get
			{
				IEditBox EB = ActiveEditBox;
				if (EB == null) return null;
				if (EB.SelectedContent.Empty) return null;
				return EB.SelectedContent.Text;
			}
		}

		/// <summary>
		/// Left empty. In the shown code, edits are saved on row changes, column changes and when
		/// the control loses focus.
		/// </summary>
		public void SaveActiveRow()
		{
		}

		/// <summary>
		/// Returns one item per side that has a segment in the row. The local variable named grid
		/// holds row data and hides the grid field.
		/// </summary>
		internal List<SearchableItem> GetSearchableItems(int rowIx)
		{
			if (rowIx > dataBinder.RowCount) return null;
			AlignmentGUIRowData grid = (AlignmentGUIRowData)dataBinder[rowIx];
			List<SearchableItem> items = new List<SearchableItem>();
			if (grid.SourceSegment != null)
				items.Add(new SearchableItem(grid.SourceSegment, rowIx, FindWhereScope.Target, SourceOrTargetSide.Source, CharRange.Invalid));
			if (grid.TargetSegment != null)
				items.Add(new SearchableItem(grid.TargetSegment, rowIx, FindWhereScope.Source, SourceOrTargetSide.Target, CharRange.Invalid));
			return items;
		}

		#endregion
		#region IEditableControlEx Members

		/// <summary>
		/// Toggles only when the active edit box has keyboard focus, and returns false otherwise.
		/// </summary>
		private bool onToggleInsert()
		{
			if (this.FocusedActiveEditBox == null) return false;
			this.OverwriteMode = !this.OverwriteMode;
			return true;
		}

		/// <summary>
		/// Stores the mode for the whole control, so OnRowEnter can pass it to each newly entered
		/// row's edit box.
		/// </summary>
		private void doSetOverwriteMode(bool mode)
		{
			overwriteMode = mode;
			this.updateStatusBarEditorFields();

			if (ActiveEditBox != null)
				ActiveEditBox.Overwrite = mode;
		}

		public bool OverwriteMode
		{
			get { return overwriteMode; }
			set { doSetOverwriteMode(value); }
		}
		
		private void onStatusStripItemInsOvrClick(object sender, EventArgs e)
		{
			this.OverwriteMode = !this.OverwriteMode;
		}

		public IEditBox ActiveEditBox
		{
			get
			{
				if (grid == null || grid.ActiveRow == null) return null;
				return grid.ActiveRow.ActiveEB; 
			}
		}

		/// <summary>
		/// Like ActiveEditBox, but null unless the box has focus.
		/// </summary>
		public IEditBox FocusedActiveEditBox
		{
			get
			{
				if (grid == null || grid.ActiveRow == null) return null;
				IEditBox rv = grid.ActiveRow.ActiveEB;
				if (!(rv as Control).Focused) return null;
				return rv;
			}
		}
        public ReadOnlyCollection<TagDefinitionElement> SupportedInlineTags
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The grid tracks the active source and target rows separately; this returns the source
		/// cell of the active source row, and EbTarget below the target cell of the active target
		/// row.
		/// </summary>
		public IEditBox EbSource
		{
			get
			{
				if (DesignHelper.IsDesigning()) return null;
				return grid.ActiveSRow.SourceCell;
			}
		}
		public IEditBox EbTarget
		{
			get
			{
				if (DesignHelper.IsDesigning()) return null;
				return grid.ActiveTRow.TargetCell;
			}
		}

		/// <summary>
		/// The getter reports Source once the grid is gone. The setter is ignored without an active
		/// row; otherwise it switches the column, focuses the row's item and refreshes the format
		/// menu.
		/// </summary>
		public SourceOrTarget ActiveColumn
		{
			get { return grid == null ? SourceOrTarget.Source : grid.ActiveColumn; }
			set
			{
				if (grid != null && grid.ActiveRow != null)
				{
					grid.ActiveColumn = value;
					grid.ActiveRow.FocusItem();
					UpdateFormatMenuStates();
				}
			}
		}

		/// <summary>
		/// Covers the inclusive range of source selection rows, adding each row's SourceSegment as
		/// it is, which can be null for rows with no source segment.
		/// </summary>
		public List<Segment> GetSelectedSourceSegments()
		{
			List<Segment> list = new List<Segment>();
			for (int i = grid.SelectionStartS; i <= grid.SelectionEndS; ++i)
				list.Add(dataBinder[i].SourceSegment);
			return list;
		}

		public List<Segment> GetSelectedTargetSegments()
		{
			List<Segment> list = new List<Segment>();
			for (int i = grid.SelectionStartT; i <= grid.SelectionEndT; ++i)
				list.Add(dataBinder[i].TargetSegment);
			return list;
		}

		/// <summary>
		/// With a null grid, the lifted comparison of null with 0 is false.
		/// </summary>
		public bool HasSelectedRows
		{
			get { return grid?.SelectionLength > 0; }
		}

        public override bool SupportsBasicFormatting
        {
            get { return Document.SupportsBasicFormatting; }
        }

        public override bool SupportsXmlCommands
        {
            get { return true; }
        }

		public override bool SupportsSuperSubScript
		{
			get
			{
				return Document.SupportsSuperSubScript;
			}
		}

		#endregion
		#endregion
		#region IUndoRedoControl Members

		public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;

		public int UndoListLength
		{
			get { return undoList.Count; }
		}

		public IUndoRedoItem GetUndoListItem(int ix)
		{
			return undoList[ix];
		}

		/// <summary>
		/// Undoes the top item. A row item replays through the active edit box and the row is
		/// flushed; if the redo list is empty, pending edits are first flushed and the document
		/// saves the top of its undo chain. A document item makes the document undo and the grid
		/// rebuild. The item then moves to the redo list.
		/// </summary>
		public void UndoLast()
		{
			IUndoRedoItem urItem = GetUndoListItem(UndoListLength - 1);
			if (urItem as IRowUndoRedoItem != null)
			{
				if (RedoListLength == 0)
				{
					FlushAllEditedData();
					Document.SaveTopOfURChain();
				}
				if (ActiveEditBox != null)
				{
					ActiveEditBox.Undo((urItem as RowEditUndoRedoItem).EbUndoRedoList);
					grid.ActiveRow.FlushRowToStorage();
				}
			}
			else if (urItem as DocumentUndoRedoItem != null)
			{
				saveGridState();

				FlushAllEditedData();
				bool anythingRemoved = false;
				// Trailing row items on the redo list are dropped and, if any were, replaced by
				// one document-level item from ConvertRowLevelURToDocLevel. Veri.Fy is given the
				// condition that the redo list is empty at that point.
				while (RedoListLength > 0 && GetRedoListItem(RedoListLength - 1) as IRowUndoRedoItem != null)
				{
					redoList.RemoveAt(RedoListLength - 1);
					anythingRemoved = true;
				}
				if (anythingRemoved)
				{
					Veri.Fy(RedoListLength == 0, "");
					redoList.Add(Document.ConvertRowLevelURToDocLevel());
				}

				try
				{
					Document.Undo(urItem);
					restoreGridState();
				}
				catch (Exception exc)
				{
					ExceptionHandler.Instance.ProcessException(exc, true);
					MainWindowManager.Instance.OnCloseDocument(Document, false);
					return;
				}
			}

			// Reached for both kinds of item, including a row item when no edit box is active. An
			// exception in the document branch returns before the item is moved.
			redoList.Add(urItem);
			undoList.RemoveAt(UndoListLength - 1);
			if (UndoRedoListChanged != null)
			{
				UndoRedoListChanged();
			}
		}

		public int RedoListLength
		{
			get { return redoList.Count; }
		}

		public IUndoRedoItem GetRedoListItem(int ix)
		{
			return redoList[ix];
		}

		/// <summary>
		/// Mirror of UndoLast. Row items replay through the active edit box, document items through
		/// the document followed by a grid rebuild, and the item moves back to the undo list.
		/// </summary>
		public void RedoLast()
		{
			IUndoRedoItem urItem = GetRedoListItem(RedoListLength - 1);
			if (urItem as IRowUndoRedoItem != null)
			{
				if (ActiveEditBox != null)
				{
					ActiveEditBox.Redo((urItem as RowEditUndoRedoItem).EbUndoRedoList);
					grid.ActiveRow.FlushRowToStorage();
				}
			}
			else if (urItem as DocumentUndoRedoItem != null)
			{
				saveGridState();

				FlushAllEditedData();

				try
				{
					Document.Redo(urItem);
					restoreGridState();
				}
				catch (Exception exc)
				{
					ExceptionHandler.Instance.ProcessException(exc, true);
					MainWindowManager.Instance.OnCloseDocument(Document, false);
					return;
				}
			}

			redoList.RemoveAt(RedoListLength - 1);
			undoList.Add(urItem);
			if (UndoRedoListChanged != null)
			{
				UndoRedoListChanged();
			}
		}

		public void SetUndoUIFreeze(bool freezUpdate)
		{
            
		}

        /// <summary>
        /// Receives new undo items from the grid and the document, ignoring null. Every new item
        /// clears the redo list. A row item is merged into the previous row item when
        /// CanMergeWithPrevious allows it and is pushed otherwise. Listeners are notified through
        /// InvokeHelper.SyncInvoke.
        /// </summary>
        private void onUndoRedoChanged(Control sender, IUndoRedoItem urItem)
		{
			if (urItem == null)
				return;

			redoList.Clear();

			if (urItem as IRowUndoRedoItem != null)
			{
				IRowUndoRedoItem lastUrItem = null;
				if (UndoListLength > 0)
				{
					lastUrItem = GetUndoListItem(UndoListLength - 1) as IRowUndoRedoItem;
					if (lastUrItem != null && (urItem as IRowUndoRedoItem).CanMergeWithPrevious(lastUrItem))
					{
						lastUrItem.MergeIntoMe(urItem as IRowUndoRedoItem);
					}
					else
						undoList.Add(urItem);
				}
				else
					undoList.Add(urItem);
			}
			else if (urItem as DocumentUndoRedoItem != null)
			{
				// when we have a document-level undo, we anihilate all the lower-level undo stuff as all that stuff cannot be undone anymore
				while (UndoListLength > 0 && GetUndoListItem(UndoListLength - 1) as IRowUndoRedoItem != null)
					undoList.RemoveAt(UndoListLength - 1);
				undoList.Add(urItem);
			}

			InvokeHelper.SyncInvoke(this, UndoRedoListChanged);
		}

		/// <summary>
		/// Empties both stacks and notifies listeners the same way onUndoRedoChanged does.
		/// </summary>
		public void ClearUndoRedo()
		{
			undoList.Clear();
			redoList.Clear();

			InvokeHelper.SyncInvoke(this, UndoRedoListChanged);
		}
		#endregion
	}
}
