/*
 * Hosts a two-column grid of source and target segment rows, with a keyword and description bar
 * above it and a dockable preview pane beside it. The constructor wires grid, panel and meta-bar
 * events and registers commands. Assigning Document builds a fresh data binder and pushes
 * languages, read-only state and preview state into the grid. Row changes, column changes, leaving
 * the control and edit-mode switches flush edited rows and force the binder to save. Undo and redo
 * are stored on the document: the control feeds grid edit-box and comment changes into it, and
 * replays them by activating the affected row and applying the item to the right cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.ApplicationFramework;
using Crownwood.DotNetMagic.Docking;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.EditBox;
using MouseSB;
using RentaZo.ApplicationFramework.Docking;
using System.Collections.ObjectModel;
using System.Linq;
using RentaZo.Controls.PreviewFramework;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using ControlLocalizer = RentaZo.Controls.ControlLocalizer;
using DockLayout = RentaZo.ApplicationFramework.Docking.DockLayout;
using Segment = RentaZo.CoreStructures.Segment;
using PreviewHostControl = RentaZo.Translation.PreviewHostControl;
using RowEditUndoRedoItem = RentaZo.Translation.RowEditUndoRedoItem;
using InlineTagShowState = RentaZo.Controls.InlineTagShowState;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Summary description for BiLingDocumentControl.
	/// </summary>
	[System.ComponentModel.DesignerCategory("UserControl")]
	public partial class BiLingDocumentControl : AddTermEnabledControl, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IPreviewGuiContext, ISB
	{
		/// <summary>
		/// Container for designer-created components such as the context menu strip; it is disposed
		/// in Dispose only when the scroll helper exists.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Gets the grid control.
		/// </summary>
		/// <value>The grid control.</value>
		private BiLingGrid grid;
		/// <summary>
		/// Holds metaControl at the top and the grid below it; panel1_SizeChanged lays these out,
		/// and the docking layout makes this panel the control of the grid content.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Preview host that is handed to the docking manager as the preview content;
		/// findPreviewContent locates it by its Name "viewpane".
		/// </summary>
		private PreviewHostControl viewpane;
		/// <summary>
		/// Created anew on every document attach, so it is null before the first attach and is set
		/// to null again on dispose.
		/// </summary>
		private BiLingGridDataBinder dataBinder;
		/// <summary>
		/// Created only outside design mode; Dispose checks it for null to know whether the event
		/// handlers were ever added.
		/// </summary>
		private SBH _SBH;
		/// <summary>
		/// Set from OnMouseMsg when a wheel message arrives; wheel events are forwarded only when
		/// it is the grid.
		/// </summary>
		private Control controlToScroll = null;
		/// <summary>
		/// Bar showing keywords, description and an edit button; its DocumentInEditMode flag is the
		/// source that grid.ReadOnly is derived from everywhere in this class.
		/// </summary>
		private MBMetaControl metaControl;
		/// <summary>
		/// Insert/overwrite state shown in the status label and applied to the active edit box by
		/// doSetOverwriteMode.
		/// </summary>
		private bool overwriteMode;

		// status strip:
		private System.Windows.Forms.ToolStripStatusLabel statusStripItemInsOvr;
		private RentaZo.Controls.ContextMenuStripEx contextMenuStripBiLingGrid;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private Crownwood.DotNetMagic.Common.VisualStyle visualStyle = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
		/// <summary>
		/// The ToolStrip items populate contextMenuStripBiLingGrid; the MenuItem pair below belongs
		/// to contextMenu1, and UpdateMenu sets Enabled only on the MenuItem pair and the command
		/// bindings.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem m_SplitSegments;
		private System.Windows.Forms.ToolStripMenuItem m_JoinSegments;
		private System.Windows.Forms.MenuItem m_SplitSegments_;
		private System.Windows.Forms.MenuItem m_JoinSegments_;
		private ISegmentSearcher segmentSearcher;
		/// <summary>
		/// Created in SetupWindowLayout through the virtual factory; its LayoutChanged event drives
		/// preview sizing and cache reset.
		/// </summary>
		private DockLayoutManager dockLayoutManager;
		protected DockingManager dockingManager;
		/// <summary>
		/// Cache for findPreviewContent; dockLayoutManager_LayoutChanged clears it because a layout
		/// change can replace the contents.
		/// </summary>
		private Content cachePreviewContent;

		/// <summary>
		/// Gets the <see cref="RentaZo.ReferenceDocuments.GUI.BiLingGridDataBinder" /> of this instance.
		/// </summary>
		public BiLingGridDataBinder DataBinder
		{
			get { return dataBinder; }
		}

		/// <summary>
		/// Mouse scroll helper that the grid is registered with; null in design mode.
		/// </summary>
		public MouseSB.SBH SBH
		{
			get
			{
				return _SBH;
			}
		}

		/// <summary>
		/// Side is Source when the grid's active column is index 0, otherwise Target; the character
		/// position is the active edit box's selection start.
		/// </summary>
		public DocumentEditPosition EditPosition
		{
			get
			{
				DocumentEditPosition ep = new DocumentEditPosition();
				ep.Row = grid.ActiveRowNum;
				ep.Side = grid.ActiveColumn == 0 ? (byte)DocumentEditPosition.SegmentSides.Source : (byte)DocumentEditPosition.SegmentSides.Target;
				RentaZo.Controls.EditBox.IEditBox eb = this.ActiveEditBox;
				// Reads through ActiveEditBox, which is null when there is no active row, so this
				// getter requires an active row.
				ep.CharPos = (CharIndex)this.ActiveEditBox.SelStart;
				return ep;
			}
		}

		/// <summary>
		/// Gives the position just past a multi-row selection: row = first selected index +
		/// selection length, at character 0 on the source side, so a selection starting at row 4
		/// with length 3 yields row 7.
		/// </summary>
		public DocumentEditPosition RowSelectionEndPosition
		{
			get
			{
				// No end position for an empty grid or for a selection of fewer than two rows.
				if (grid.RowCount == 0) return null;
				if (grid.Sel1.SelectionLength < 2) return null;
				// Cloned so that changing the row, side and character here leaves the EditPosition
				// result untouched.
				DocumentEditPosition endPos = (DocumentEditPosition)EditPosition.Clone();
				endPos.Row = grid.Sel1.SelectedRowIndexes()[0] + grid.Sel1.SelectionLength;
				endPos.CharPos = CharIndex.Zero;
				endPos.Side = (byte)DocumentEditPosition.SegmentSides.Source;
				return endPos;
			}
		}

		/// <summary>
		/// Gets the index of the active row.
		/// </summary>
		/// <value>The index of the active row.</value>
		public int ActiveRowIndex { get { return grid?.ActiveRowNum ?? -1; } }

		/// <summary>
		/// Gets an array of row indexes that are in the current selection.
		/// </summary>
		/// <returns>An Int32 array of the selected row indexes.</returns>
		public int[] GetSelectedRowIndexes() { return grid?.Sel1.SelectedRowIndexes(); }
		#region The document and its attaching
		/// <summary>
		/// Setting the document triggers the full attach sequence in OnDocumentAttached, so
		/// assigning it again rebuilds the data binder and resets the grid state.
		/// </summary>
		public BiLingDocument Document
		{
			set
			{
				document = value;
				this.OnDocumentAttached();
			}
			get { return (BiLingDocument)document; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null && _SBH != null)
				{
					// Handlers are removed only when the scroll helper exists, as the
					// constructor returns early in design mode without adding them.
					statusStripItemInsOvr.Click -= new System.EventHandler(this.onStatusStripItemInsOvrClick);
					CreatedOnTabPage -= new EventHandler(this.createdOnTabPage);
					this.SBH.RemoveControlFromSB(this.grid);
					grid.RowEnter -= new BiLingGrid.RowEnterEventHandler(this.onRowEnter);
					grid.GridNavigationKey -= new BiLingGrid.GridNavigationKeyHandler(this.onGridNavigationKey);
					grid.PosFormatChanged -= new BiLingGrid.PosFormatChangedHandler(this.onPosFormatChanged);
					grid.SelectionChanged -= new BiLingGrid.SelectionChangedHandler(this.onSelectionChanged);
					grid.ColumnChanged -= new BiLingGrid.ColumnChangedHandler(this.onColumnChanged);
					grid.UndoRedoEBChanged -= new BiLingGrid.UndoRedoEBChangedHandler(this.onGridEBUndoRedoChanged);
					grid.UndoRedoStatusCtrlChanged -= new BiLingGrid.UndoRedoStatusCtrlChangedHandler(this.onGridStatusCtrlUndoRedoChanged);
					// Unsubscribes the handler that OnEnter adds.
					Document.UndoRedoListChanged -= new Bridarix.Utils.Delegates.SimpleDelegate(this.onDocUndoRedoChanged);
					panel1.SizeChanged -= new System.EventHandler(this.panel1_SizeChanged);
					metaControl.EditClicked -= new System.EventHandler(this.onEditClicked);
					metaControl.ApplyClicked -= new System.EventHandler(this.onKeywordsApplyClicked);
					if (components != null)
						components.Dispose();
					if (grid != null)
						grid.Dispose();
					// Nulling these makes later calls that check grid for null (ActiveRowIndex,
					// FlushAllEditedData, TabPageChanged) return early after disposal.
					document = null;
					dataBinder = null;
					grid = null;
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		/// <summary>
		/// Recomputes edit permissions. When both the corpus and the document are writable, a local
		/// document is put straight into edit mode and the edit button is hidden; a non-local one
		/// gets SetEditMode(false) and shows the edit button instead. The grid then follows the
		/// meta bar's edit flag.
		/// </summary>
		public override void UpdateView()
		{
			Document.SetEditMode(!Document.DocInfo.MyCorpusInfo.ReadOnly && !Document.DocInfo.ReadOnly && Document.DocumentStorageService.IsLocalDocument);
			metaControl.EditButtonVisible = !Document.DocInfo.MyCorpusInfo.ReadOnly && !Document.DocInfo.ReadOnly && !Document.DocumentStorageService.IsLocalDocument;
			metaControl.DocumentInEditMode = Document.EditMode;
			dataBinder.UpdateView();
			grid.ReadOnly = !metaControl.DocumentInEditMode;
		}
		public void UpdateDataBinderView()
		{ dataBinder.UpdateView(); }

		public BiLingDocumentControl()
		{
			InitializeComponent();
			// In the designer only the child controls are built; no scroll helper, handlers or
			// commands are set up.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;
			// The scroll helper must exist before the grid is registered with it below.
			this._SBH = new MouseSB.SBH(this);
			this.SetupWindowLayout();
			this.grid.BorderStyle = BorderStyle.Fixed3D;
			CreatedOnTabPage += new EventHandler(this.createdOnTabPage);
			this.panel1.SizeChanged += new System.EventHandler(this.panel1_SizeChanged);
			SBH.AddControlToSB(this.grid);
			grid.RowEnter += new BiLingGrid.RowEnterEventHandler(this.onRowEnter);
			grid.GridNavigationKey += new BiLingGrid.GridNavigationKeyHandler(this.onGridNavigationKey);
			grid.PosFormatChanged += new BiLingGrid.PosFormatChangedHandler(this.onPosFormatChanged);
			grid.SelectionChanged += new BiLingGrid.SelectionChangedHandler(this.onSelectionChanged);
			grid.ColumnChanged += new BiLingGrid.ColumnChangedHandler(this.onColumnChanged);
			grid.UndoRedoEBChanged += new BiLingGrid.UndoRedoEBChangedHandler(this.onGridEBUndoRedoChanged);
			grid.UndoRedoStatusCtrlChanged += new BiLingGrid.UndoRedoStatusCtrlChangedHandler(this.onGridStatusCtrlUndoRedoChanged);
			metaControl.EditClicked += new System.EventHandler(this.onEditClicked);
			metaControl.ApplyClicked += new System.EventHandler(this.onKeywordsApplyClicked);
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// The control is registered as a command target before InitCommandTable fills its
			// binding table.
			CommandManager.Instance.CurrentWindowCommandManager.AddCommands(this);
			InitCommandTable();

			CommandManager.Instance.CommandShortcutManager.UpdateContextMenuShortcutStrings(contextMenuStripBiLingGrid);
			// The status label is created after InitCommandTable; nothing called from there
			// touches it.
			statusStripItemInsOvr = new Controls.ToolStripStatusLabelEx();
			statusStripItemInsOvr.BorderSides = ToolStripStatusLabelBorderSides.Right;
			statusStripItemInsOvr.Click += new System.EventHandler(this.onStatusStripItemInsOvrClick);
			String toggleInsertShortcut = null;
			RentaZo.Common.LightResources.KeyboardShortcuts.KeyboardShortcutDataEx shortcutList = CommandManager.Instance.CommandShortcutManager.CommandShortcutList;
			// Uses the first shortcut entry bound to ToggleInsert for the tooltip text.
			foreach (RentaZo.Common.LightResources.KeyboardShortcuts.CommandShortcutItem item in shortcutList.CommandItems)
			{
				if (item.CommandId == AppCommands.ToggleInsert)
				{
					toggleInsertShortcut = item.ShortcutKey.ToString();
					break;
				}
			}
			// Without a bound shortcut, the plain tooltip is used; otherwise the shortcut text is
			// formatted into the tooltip resource string.
			if (string.IsNullOrEmpty(toggleInsertShortcut))
			{
				statusStripItemInsOvr.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.InsOvrToolTip.NoShortcut", null);
			}
			else
			{
				string tt_InsOvr = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.InsOvrToolTip.WithShortcut", null);
				tt_InsOvr = string.Format(tt_InsOvr, toggleInsertShortcut);
				statusStripItemInsOvr.ToolTipText = tt_InsOvr;
			}
		}
		/// <summary>
		/// Split is enabled only on the source side of an editable grid when the cursor is strictly
		/// inside the cell text. Join is enabled when the grid is editable and either several rows
		/// are selected or the row is not the last; with 10 rows and rowIX 9 and no multi-row
		/// selection, join is disabled.
		/// </summary>
		public void UpdateMenu(SourceOrTargetSide side, int rowIX)
		{
			CommandBindingTable[AppCommands.SplitSegments].IsEnabled = this.m_SplitSegments_.Enabled = side == SourceOrTargetSide.Source && !grid.ReadOnly && atSplittablePosition(rowIX);
			CommandBindingTable[AppCommands.JoinSegments].IsEnabled = this.m_JoinSegments_.Enabled = !grid.ReadOnly && (grid.Sel1.SelectionLength > 1 || rowIX != grid.RowCount - 1);
		}
		/// <summary>
		/// The steps run in order: the status item and preview labels are set first, then the meta
		/// bar and read-only state, then languages, then the new binder. Only once the grid has
		/// data is the postponed row applied and the active row focused.
		/// </summary>
		protected override void OnDocumentAttached()
		{
			Document.DoSetStatusStripItems(new System.Windows.Forms.ToolStripStatusLabel[] { statusStripItemInsOvr });
			Document.DocumentPreviewDataProviders.RecalculateStructuralLabelPositionsIfNeeded(false);
			PreviewDispatcher.Instance.OnDocumentAttached(viewpane.PreviewManager, this, Document);
			metaControl.EditButtonVisible = !Document.DocInfo.MyCorpusInfo.ReadOnly && !Document.DocInfo.ReadOnly && !Document.DocumentStorageService.IsLocalDocument;
			metaControl.DocumentInEditMode = Document.EditMode;
			metaControl.Keywords = Document.DocInfo.KeyWords;
			metaControl.Description = Document.DocInfo.Description;
			grid.ReadOnly = !metaControl.DocumentInEditMode;
			grid.SrcLang = new RentaZo.Languages.Language(Document.DocInfo.SourceLangCode);
			grid.TrgLang = new RentaZo.Languages.Language(Document.DocInfo.TargetLangCode);
			dataBinder = new BiLingGridDataBinder(Document);
			grid.DataBinder = dataBinder;
			// A postponed row of -1 means there is no pending jump.
			if (Document.PostponedGotoRow != -1) GotoRow(Document.PostponedGotoRow);
			grid.FocusActiveRow();
			updateShowPreviewMenuState();
		}
		/// <summary>
		/// Always reports that closing may proceed; when a document is attached its preview is
		/// closed first.
		/// </summary>
		protected override bool OnClose(bool closeApp)
		{
			// if document is detached before close, we do nothing
			if (Document == null)
				return true;

			// close preview is called because document is hidden
			PreviewDispatcher.Instance.OnDocumentClosed(Document.DocumentGuid);
			return true;
		}
		#region IMainWindowCommandControl members
		/// <summary>
		/// Builds a new list on each call naming the ribbon pages to keep hidden while this control
		/// is active.
		/// </summary>
		public override List<string> ForceHiddenRibbonPageName
		{
			get
			{
				return new List<string>()
				{ "rpReview",
				  "rpTB",
				  "rpTM",
				  "rpMuses",
				  "rpLiveDocs",
				  "rpTMEditor",
				  "rpTBEditor"
				};
			}
		}
		/// <summary>
		/// Runs when the active row changes; oldRowNum is -1 when no row was active before, and in
		/// that case nothing is flushed.
		/// </summary>
		private void onRowEnter(int oldRowNum)
		{
			if (oldRowNum == grid.ActiveRowNum)
				return;
			if (oldRowNum != -1 && oldRowNum != grid.ActiveRowNum)
			{
				// FlushRow reports whether the old row had edits to write back; only then is a
				// save forced.
				if (grid.FlushRow(oldRowNum))
					dataBinder.ForceSaveData();

				// The disposal checks stop further work if the control was disposed during the
				// save or the view update.
				if (IsDisposed)
					return;

				dataBinder.UpdateView();
				// While editing, each row change extends the storage edit session.
				if (Document.EditMode && Document.DocumentStorageService != null)
					Document.DocumentStorageService.ExtendEditSession();

				if (IsDisposed)
					return;
			}
			// Refreshes format menu states and marks find data as changed, then the status label,
			// the preview highlight and the command UI for the new row.
			onPosFormatChanged();

			updateStatusBarEditorFields();
			PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, grid.ActiveRowNum);
			UpdateCommandUI();
		}
		#endregion
		/// <summary>
		/// Designer-style construction: grid and metaControl go inside panel1, while viewpane is
		/// added directly to this control and later handed to the docking manager. The grid starts
		/// read-only, and panel1_SizeChanged later overrides the positions set here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.grid = new RentaZo.ReferenceDocuments.GUI.BiLingGrid();
			this.contextMenuStripBiLingGrid = new RentaZo.Controls.ContextMenuStripEx(this.components);
			this.m_SplitSegments = new System.Windows.Forms.ToolStripMenuItem();
			this.m_JoinSegments = new System.Windows.Forms.ToolStripMenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.metaControl = new MBMetaControl();
			this.viewpane = new PreviewHostControl();
			this.m_SplitSegments_ = new System.Windows.Forms.MenuItem();
			this.m_JoinSegments_ = new System.Windows.Forms.MenuItem();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.contextMenuStripBiLingGrid.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// grid
			// 
			this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.grid.BackColor = System.Drawing.SystemColors.Window;
			this.grid.ContextMenuStrip = this.contextMenuStripBiLingGrid;
			this.grid.DisableAutoScroll = false;
			this.grid.Location = new System.Drawing.Point(-3, 32);
			this.grid.Name = "grid";
			this.grid.ReadOnly = true;
			this.grid.Size = new System.Drawing.Size(532, 408);
			this.grid.TabIndex = 1;
			// 
			// contextMenuStripBiLingGrid
			// 
			this.contextMenuStripBiLingGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																										this.m_SplitSegments,
																										this.m_JoinSegments});
			this.contextMenuStripBiLingGrid.Name = "contextMenuStripBiLingGrid";
			this.contextMenuStripBiLingGrid.Size = new System.Drawing.Size(151, 48);
			// 
			// m_SplitSegments
			// 
			this.m_SplitSegments.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_SplitSegments.Name = "m_SplitSegments";
			this.m_SplitSegments.ShortcutKeyDisplayString = "";
			this.m_SplitSegments.Size = new System.Drawing.Size(150, 22);
			this.m_SplitSegments.Text = "Split Segment";
			// 
			// m_JoinSegments
			// 
			this.m_JoinSegments.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_JoinSegments.Name = "m_JoinSegments";
			this.m_JoinSegments.ShortcutKeyDisplayString = "";
			this.m_JoinSegments.Size = new System.Drawing.Size(150, 22);
			this.m_JoinSegments.Text = "Join Segments";
			// 
			// panel1
			// 
			this.panel1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Controls.Add(this.metaControl);
			this.panel1.Controls.Add(this.grid);
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(526, 440);
			this.panel1.TabIndex = 2;
			// 
			// metaControl
			// 
			this.metaControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.metaControl.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(240)));
			this.metaControl.EditButtonVisible = true;
			this.metaControl.Location = new System.Drawing.Point(0, 0);
			this.metaControl.Name = "metaControl";
			this.metaControl.Size = new System.Drawing.Size(524, 32);
			this.metaControl.TabIndex = 2;
			// 
			// viewpane
			// 
			this.viewpane.Location = new System.Drawing.Point(8, 192);
			this.viewpane.Name = "viewpane";
			this.viewpane.Size = new System.Drawing.Size(452, 100);
			this.viewpane.TabIndex = 1;
			// 
			// m_SplitSegments_
			// 
			this.m_SplitSegments_.Index = 0;
			this.m_SplitSegments_.Text = "Split Segment";
			// 
			// m_JoinSegments_
			// 
			this.m_JoinSegments_.Index = 1;
			this.m_JoinSegments_.Text = "Join Segments";
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.m_SplitSegments_,
																						 this.m_JoinSegments_});
			// 
			// BiLingDocumentControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.viewpane);
			this.Name = "BiLingDocumentControl";
			this.Size = new System.Drawing.Size(532, 446);
			this.contextMenuStripBiLingGrid.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// This should only be called once!
		/// </summary>
		protected override void InitCommandTable()
		{
			// Split and join bindings start disabled; UpdateMenu enables them from the cursor
			// position and selection.
			commandBindingTable[AppCommands.JoinSegments] = new CommandBinding(AppCommands.JoinSegments,
			  new CommandBinding.CommandHandler(this.OnJoinSegments), false);
			commandBindingTable[AppCommands.SplitSegments] = new CommandBinding(AppCommands.SplitSegments,
			  new CommandBinding.CommandHandler(this.OnSplitSegments), false);

			// Resetting the layout also reassigns panel1 to the grid content; see
			// handleResetCurrentLayout.
			addCommandBindingWithHandler(AppCommands.ResetCurrentLayout,
				new CommandBinding.CommandHandler(handleResetCurrentLayout), false);

			// This command binding is for re-setting the layout checked state programmatically
			addCommandBindingWithHandler(AppCommands.CurrentLayout,
				new CommandBinding.CommandHandler(delegate { return true; }), false);

			// Show Preview menu
			commandBindingTable[AppCommands.ShowPreviewOnViewPane] = new CommandBinding(AppCommands.ShowPreviewOnViewPane, new CommandBinding.CommandHandler(this.onShowPreview), false);
			// Three separate commands are bound to onShowPreview, and all of them toggle the
			// checked state of the ShowPreviewOnViewPane binding.
			commandBindingTable[AppCommands.ShowViewPane] = new CommandBinding(AppCommands.ShowViewPane, new CommandBinding.CommandHandler(this.onShowPreview), false);
			commandBindingTable["SwitchPaneContent"] = new CommandBinding("SwitchPaneContent", this.onShowPreview, false);
			MyPreviewMenuVisibility = PreviewMenuVisibility.HideAll;

			this.addCommandBindingWithDefaultHandler(AppCommands.Concordance, false);
			this.addCommandBindingWithDefaultHandler(AppCommands.ConcordanceSource, false);
			this.addCommandBindingWithDefaultHandler(AppCommands.ConcordanceTarget, false);
			this.addCommandBindingWithHandler(AppCommands.AddTerm,
			  new CommandBinding.CommandHandler(this.onAddTerm), false);
			this.addCommandBindingWithHandler(AppCommands.AddNonTrans,
			  new CommandBinding.CommandHandler(this.onAddNonTrans), false);
			this.addCommandBindingWithHandler(AppCommands.QuickAddTerm,
			  new CommandBinding.CommandHandler(this.onQuickAddTerm), false);
			this.addAddTermToRankedTBCommandBindings();
			commandBindingTable[AppCommands.LookupTerm] = new CommandBinding(AppCommands.LookupTerm,
			  new CommandBinding.CommandHandler(this.onLookupTerm), false);
			commandBindingTable[AppCommands.ToggleInsert] = new CommandBinding(AppCommands.ToggleInsert,
			  new CommandBinding.CommandHandler(this.onToggleInsert), false);
			this.addCommandBindingWithDefaultHandler(AppCommands.ShortInlineTags, false);
			this.addCommandBindingWithDefaultHandler(AppCommands.MediumInlineTags, false);
			this.addCommandBindingWithDefaultHandler(AppCommands.FilteredInlineTags, false);
			this.addCommandBindingWithDefaultHandler(AppCommands.LongInlineTags, false);
			// Called only after the four tag-size bindings exist, since it indexes each of them.
			this.updateTagSizeMenu();
			this.addFormatDefaultCommandBindings();
			this.addCutCopyPasteDefaultCommandBindings();
			this.addCommandBindingWithDefaultHandler(AppCommands.InsertSymbol, false);
			this.addCommandBindingWithDefaultHandler(AppCommands.InsertSpecialChar, false);
			this.addCommandBindingWithDefaultHandler(AppCommands.ToggleCase, false);
			this.addCommandBindingWithDefaultHandler(AppCommands.DeleteToEndOfSegment, false);
			commandBindingTable["ShowNonPrinting"] = new CommandBinding("ShowNonPrinting",
			  new CommandBinding.CommandHandler(this.onShowNonPrinting), false);
			// The initial check mark comes from the persisted edit box option.
			commandBindingTable["ShowNonPrinting"].IsChecked = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.ShowNonPrintingCharacters;
			this.addFindDefaultCommands();

			this.setUndoRedoHandlers();

			this.addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsLeft, false);
			this.addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsRight, false);

			MyEditMenuVisibility = EditMenuVisibility.HideAll;
			MyViewMenuVisibility = ViewMenuVisibility.KeepAll;
			base.AddForceHideMenu("Translation");
			// The grid starts read-only from InitializeComponent, so this initial call leaves both
			// split and join disabled.
			UpdateMenu(SourceOrTargetSide.Source, 0);
		}
		/// <summary>
		/// Clears all four tag-size check marks, then checks the one matching the user setting; any
		/// other state value leaves none checked.
		/// </summary>
		private void updateTagSizeMenu()
		{
			InlineTagShowState state = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.InlineTagShowState;
			CommandBindingTable[AppCommands.ShortInlineTags].IsChecked = false;
			CommandBindingTable[AppCommands.MediumInlineTags].IsChecked = false;
			CommandBindingTable[AppCommands.FilteredInlineTags].IsChecked = false;
			CommandBindingTable[AppCommands.LongInlineTags].IsChecked = false;
			switch (state)
			{
				case InlineTagShowState.Short:
					CommandBindingTable[AppCommands.ShortInlineTags].IsChecked = true;
					break;
				case InlineTagShowState.Medium:
					CommandBindingTable[AppCommands.MediumInlineTags].IsChecked = true;
					break;
				case InlineTagShowState.Filtered:
					CommandBindingTable[AppCommands.FilteredInlineTags].IsChecked = true;
					break;
				case InlineTagShowState.Long:
					CommandBindingTable[AppCommands.LongInlineTags].IsChecked = true;
					break;
			}
		}
		/// <summary>
		/// The menu check mark is on only when the preview content exists and is visible, and the
		/// preview manager is told the same state.
		/// </summary>
		private void updateShowPreviewMenuState()
		{
			// Returns early when the table has no ShowPreviewOnViewPane binding.
			if (commandBindingTable[AppCommands.ShowPreviewOnViewPane] == null) return;
			Content prevContent = this.findPreviewContent();
			commandBindingTable[AppCommands.ShowPreviewOnViewPane].IsChecked = prevContent != null && prevContent.Visible;
			viewpane.PreviewManager.PreviewIsShown = commandBindingTable[AppCommands.ShowPreviewOnViewPane].IsChecked;
		}

		/// <summary>
		/// Undo and redo follow the document's list lengths; every add-term command, ranked or not,
		/// needs an open project document.
		/// </summary>
		protected override void handleUpdateCommandUI()
		{
			updateShowPreviewMenuState();
			UpdateEditMenuStates();
			safeSetEnabledCommandBinding(AppCommands.Undo, (UndoListLength > 0));
			safeSetEnabledCommandBinding(AppCommands.Redo, (RedoListLength > 0));
			safeSetEnabledCommandBinding(AppCommands.AddTerm, MainWindowManager.Instance.ProjectDocument != null);
			safeSetEnabledCommandBinding(AppCommands.QuickAddTerm, MainWindowManager.Instance.ProjectDocument != null);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank1, MainWindowManager.Instance.ProjectDocument != null);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank2, MainWindowManager.Instance.ProjectDocument != null);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank3, MainWindowManager.Instance.ProjectDocument != null);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank4, MainWindowManager.Instance.ProjectDocument != null);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank5, MainWindowManager.Instance.ProjectDocument != null);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank6, MainWindowManager.Instance.ProjectDocument != null);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank7, MainWindowManager.Instance.ProjectDocument != null);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank8, MainWindowManager.Instance.ProjectDocument != null);
			safeSetEnabledCommandBinding(AppCommands.AddTermToRank9, MainWindowManager.Instance.ProjectDocument != null);
		}

		/// <summary>
		/// Pins metaControl to the top at full width and gives the grid the rest; with panel1 at
		/// 526x440 and a meta bar 32 high, the grid goes to (0,32) with size 526x408.
		/// </summary>
		private void panel1_SizeChanged(object sender, System.EventArgs e)
		{
			metaControl.Location = new Point(0, 0);
			metaControl.Width = panel1.Width;
			grid.Location = new Point(0, metaControl.Height);
			grid.Size = new Size(panel1.Width, panel1.Height - metaControl.Height);
		}
		#region ISB membres
		/// <summary>
		/// Handle the forwared mouse messages from the specified control
		/// and determines if the control to scroll has changed.
		/// </summary>
		protected override bool OnFilteredMouseWheelEvent(MouseEventArgs e)
		{
			// HUP-872 fixed exception by checking null
			if (controlToScroll == null)
				return false;

			// Only the grid receives forwarded wheel events; in every case the method returns
			// false.
			if (controlToScroll == grid){
				grid.OnMouseWheelEvent(e);}
			return false;
		}
		/// <summary>
		/// Handles no navigation keys; always returns false.
		/// </summary>
		private bool onGridNavigationKey(System.Windows.Forms.KeyEventArgs e, bool test)
		{
			return false;
		}
		/// <summary>
		/// Only sink messages are acted on. A wheel message records the sender as the scroll
		/// target; a move message maps the mouse point through screen coordinates into the grid,
		/// finds the side and row under it and updates the split/join menu for that spot. Always
		/// returns false.
		/// </summary>
		public bool OnMouseMsg(object sender, ref System.Windows.Forms.MouseEventArgs e, MouseSB.Msg m, bool sink)
		{
			if (sink)
			{
				if (m == Msg.WHEEL)
					controlToScroll = sender as Control;
				else if (m == Msg.Move)
				{
					SourceOrTargetSide sotSide = grid.SideBelow(grid.PointToClient(PointToScreen(e.Location)));
					int rowIX = grid.ItemBelowIX(grid.PointToClient(PointToScreen(e.Location)));
					UpdateMenu(sotSide, rowIX);
				}
			}
			return false;
		}
		public bool OnMouseLeft(object sender)
		{
			return false;
		}
		#endregion
		/// <summary>
		/// Does nothing once the grid is gone, so it can be called during or after disposal.
		/// </summary>
		public void FlushAllEditedData()
		{
			if (grid == null || grid.IsDisposed)
				return;
			grid.FlushAllEditedData();
		}
		private void onMouseOverControl(Control control)
		{ controlToScroll = control; }
		private void onPosFormatChanged()
		{
			UpdateFormatMenuStates();
			// Avoid overwriting the FoundInPreviousFind result collector.
			if (Document != null)
				Document.FindDataOrPositionChanged = true;
		}
		private void onSelectionChanged()
		{
			UpdateCommandUI();
		}
		/// <summary>
		/// Switching between source and target flushes the active row and saves if it had edits,
		/// before the command and format states are refreshed.
		/// </summary>
		private void onColumnChanged()
		{
			if (grid.FlushRow(grid.ActiveRowNum))
				dataBinder.ForceSaveData();
			UpdateCommandUI();
			onPosFormatChanged();
		}
		/// <summary>
		/// Toggles edit mode. When leaving edit mode, pending edits are flushed and saved first.
		/// The undo history is cleared in both directions.
		/// </summary>
		private void onEditClicked(object sender, System.EventArgs e)
		{
			if (metaControl.DocumentInEditMode)
			{
				grid.FlushAllEditedData();
				if (dataBinder != null)
					dataBinder.ForceSaveData();
			}

			doClearUndoRedo();
			// SetEditMode returns the mode actually in force; if it equals the current mode the
			// switch failed. For example, requesting edit mode from view mode and getting false
			// back shows the warning and leaves the grid read-only.
			bool modeEnabled = Document.SetEditMode(!metaControl.DocumentInEditMode);
			if (modeEnabled == metaControl.DocumentInEditMode)
			{
				string message_Notify = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.CannotEnterEditMode.Message");
				string captionNotify = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.CannotEnterEditMode.Caption");
				MouseCursor.Show();
				MessageBox.Show(grid.ParentForm, message_Notify, captionNotify, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			metaControl.DocumentInEditMode = modeEnabled;
			grid.ReadOnly = !metaControl.DocumentInEditMode;
		}
		/// <summary>
		/// Forces view mode in the meta bar and grid after flushing edits and clearing undo
		/// history; Document.SetEditMode is not called here.
		/// </summary>
		public void ClearEditMode()
		{
			FlushAllEditedData();
			doClearUndoRedo();
			metaControl.DocumentInEditMode = false;
			grid.ReadOnly = !metaControl.DocumentInEditMode;
		}
		/// <summary>
		/// Writes the bar's keywords and description through the storage service and raises a
		/// corpus-content change for the document's corpus; does nothing without a storage service.
		/// </summary>
		private void onKeywordsApplyClicked(object sender, System.EventArgs e)
		{
			if (Document.DocumentStorageService != null)
			{
				Document.DocumentStorageService.UpdateDocumentInfo(metaControl.Keywords, metaControl.Description);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.CorpusContent, Document.DocInfo.MyCorpusInfo.Guid, null);
			}
		}
		/// <summary>
		/// Runs the panel layout once the control is placed on a tab page, then repaints.
		/// </summary>
		private void createdOnTabPage(object sender, System.EventArgs e)
		{
			panel1_SizeChanged(null, null);
			this.Refresh();
		}
		#region Windows layout handling
		/// <summary>
		/// May run only once per control; a second call throws. Creates the docking manager,
		/// subscribes to its events, builds the layout manager through the virtual factory and, for
		/// the basic manager, puts panel1 into the grid content.
		/// </summary>
		protected override void SetupWindowLayout()
		{
			if (dockingManager != null)
				throw new InvalidOperationException("DockingManager already exits.");

			dockingManager = new DockingManager(this, visualStyle);
			dockingManager.AutoResize = false;

			dockingManager.ContentHidden += new DockingManager.ContentHandler(this.dockingManager_ContentHidden);
			dockingManager.ContextMenu += new DockingManager.ContextMenuHandler(this.dockingManager_ContextMenu);

			dockLayoutManager = createDockLayoutManager();
			dockLayoutManager.LayoutChanged += new EventHandler(this.dockLayoutManager_LayoutChanged);
			if (dockLayoutManager is BasicDockLayoutManager)
			{
				((BasicDockLayoutManager)dockLayoutManager).SetContentControls();
			}
		}
		/// <summary>
		/// Scans the docking contents for the one whose control is named "viewpane", skipping
		/// contents with no control, and caches the match; for contents [grid content with no
		/// control, preview] the scan stops at index 1.
		/// </summary>
		private Content findPreviewContent()
		{
			if (dockingManager == null) return null;
			if (cachePreviewContent != null) return cachePreviewContent;
			int i = 0;
			while (i < dockingManager.Contents.Count &&
					((dockingManager.Contents[i].Control == null) ||
					 (dockingManager.Contents[i].Control.Name != "viewpane")))
				i++;
			// If no content matches, i equals Count here and nothing is cached.
			if (i == dockingManager.Contents.Count) return null;
			cachePreviewContent = dockingManager.Contents[i];
			return cachePreviewContent;
		}
		/// <summary>
		/// Stores the preview height as a percentage of the control height minus 48; a 150-pixel
		/// preview in a 446-pixel control gives 15000 / 398 = 37. The setting is written only when
		/// the value differs.
		/// </summary>
		private void updatePreviewSize()
		{
			if (!viewpane.Visible)
				return;
			Content previewContent = this.findPreviewContent();
			if (previewContent == null)
				return;
			Control control = previewContent.Control;
			if (control == null)
				return;
			Size size = control.Size;
			int percent = ((size.Height * 100) / (this.Size.Height - 48));
			if (RentaZo.Controls.Application.UserSettings.MQLayoutSettings.Instance.HtmlPreviewSize != percent)
				RentaZo.Controls.Application.UserSettings.MQLayoutSettings.Instance.HtmlPreviewSize = percent;
		}
		/// <summary>
		/// Cancels the docking manager's context menu.
		/// </summary>
		private void dockingManager_ContextMenu(Crownwood.DotNetMagic.Docking.ContentCollection cc, System.Windows.Forms.ContextMenuStrip cms, System.ComponentModel.CancelEventArgs cea)
		{ cea.Cancel = true; }
		/// <summary>
		/// Only hiding the preview refreshes commands, so the preview check mark follows the pane
		/// being closed.
		/// </summary>
		private void dockingManager_ContentHidden(Content c, System.EventArgs cea)
		{
			if (c == findPreviewContent())
				UpdateCommandUI();
		}
		/// <summary>
		/// Fires on any layout change. When the preview is disabled in the user settings, the pane
		/// is hidden and commands refreshed; otherwise the stored preview size is updated.
		/// </summary>
		private void dockLayoutManager_LayoutChanged(object sender, System.EventArgs e)
		{
			cachePreviewContent = null;
			// oddly, this event handler is also invoked, when the
			// preview pane on the translation editor window is resized
			if (!RentaZo.Controls.Application.UserSettings.MQLayoutSettings.Instance.HtmlPreviewEnabled)
			{
				ShowPreview(false);
				UpdateCommandUI();
				return;
			}
			Content previewContent = this.findPreviewContent();
			if (previewContent == null)
				return;
			updatePreviewSize();
			UpdateCommandUI();
		}
		/// <summary>
		/// Virtual so a derived control can supply its own layout manager; SetupWindowLayout
		/// assigns panel1 only when the result is a BasicDockLayoutManager.
		/// </summary>
		protected virtual DockLayoutManager createDockLayoutManager()
		{ return new BasicDockLayoutManager(dockingManager, this, this); }
		/// <summary>
		/// After a reset the grid content must get panel1 again, so the content controls are
		/// reapplied.
		/// </summary>
		private bool handleResetCurrentLayout()
		{
			dockLayoutManager.ResetCurrentLayout();
			((BasicDockLayoutManager)dockLayoutManager).SetContentControls();
			return true;
		}
		/// <summary>
		/// Showing syncs the preview highlight to the active row and then shows all docking
		/// contents; hiding affects only the preview content.
		/// </summary>
		public void ShowPreview(bool visible)
		{
			if (visible)
			{
				PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, grid.ActiveRowNum);
				dockingManager.ShowAllContents();
			}
			else
			{
				Content previewContent = findPreviewContent();
				if (previewContent != null)
				{
					dockingManager.HideContent(previewContent);
				}
			}
		}
		/// <summary>
		/// Flips the ShowPreviewOnViewPane check mark, passes the new state to the preview manager,
		/// and shows or hides the pane to match. The same handler serves all three preview
		/// commands.
		/// </summary>
		private bool onShowPreview()
		{
			viewpane.PreviewManager.PreviewIsShown = commandBindingTable[AppCommands.ShowPreviewOnViewPane].SwitchChecked();
			ShowPreview(commandBindingTable[AppCommands.ShowPreviewOnViewPane].IsChecked);
			UpdateCommandUI();
			return true;
		}
		private bool dummyHandler()
		{
			return true;
		}
		#endregion
		/// <summary>
		/// Leaving the control while editing flushes every edited row and forces a save, so edits
		/// are stored before focus moves away.
		/// </summary>
		protected override void OnLeave(System.EventArgs e)
		{
			base.OnLeave(e);
			if (!Disposing && Document.EditMode)
			{
				grid.FlushAllEditedData();
				if (dataBinder != null)
					dataBinder.ForceSaveData();
			}
		}
		/// <summary>
		/// Removing before adding keeps exactly one subscription however many times the control is
		/// entered.
		/// </summary>
		protected override void OnEnter(System.EventArgs e)
		{
			base.OnEnter(e);
			((BiLingDocument)document).UndoRedoListChanged -= new Bridarix.Utils.Delegates.SimpleDelegate(this.onDocUndoRedoChanged);
			((BiLingDocument)document).UndoRedoListChanged += new Bridarix.Utils.Delegates.SimpleDelegate(this.onDocUndoRedoChanged);
		}
		/// <summary>
		/// On tab activation, refreshes permissions and view, makes this document active in the
		/// preview dispatcher, highlights the active row and notifies undo listeners.
		/// </summary>
		public override void TabPageChanged()
		{
			if (this.IsDisposed || grid == null || grid.IsDisposed)
				return;

			UpdateView();
			PreviewDispatcher.Instance.SetActiveDocument(Document.DocumentGuid);
			PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, grid.ActiveRowNum);
			if (UndoRedoListChanged != null)
				UndoRedoListChanged();
		}
		/// <summary>
		/// Sets the Ins/Ovr text and makes the label bold in overwrite mode; a new Font is built
		/// only when the bold state must change.
		/// </summary>
		private void updateStatusBarEditorFields()
		{
			string str_Ins = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Ins", null);
			string str_Ovr = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Ovr", null);
			statusStripItemInsOvr.Text = overwriteMode ? str_Ovr : str_Ins;
			if (statusStripItemInsOvr.Font.Bold && !overwriteMode)
			{
				statusStripItemInsOvr.Font = new Font(statusStripItemInsOvr.Font, FontStyle.Regular);
			}
			else if (!statusStripItemInsOvr.Font.Bold && overwriteMode)
			{
				statusStripItemInsOvr.Font = new Font(statusStripItemInsOvr.Font, FontStyle.Bold);
			}
		}
		/// <summary>
		/// Returning false leaves the command unhandled when no edit box has focus.
		/// </summary>
		private bool onToggleInsert()
		{
			// The insert key will do this only when there's a focused editbox that we can
			// toggle.
			if (this.FocusedActiveEditBox == null)
			{
				return false;
			}
			OverwriteMode = !overwriteMode;
			return true;
		}
		/// <summary>
		/// The mode is stored here and applied only to the currently active edit box, if any.
		/// </summary>
		private void doSetOverwriteMode(bool mode)
		{
			overwriteMode = mode;
			updateStatusBarEditorFields();
			if (this.ActiveEditBox != null)
			{
				this.ActiveEditBox.Overwrite = mode;
			}
		}
		public bool OverwriteMode
		{
			get
			{
				return overwriteMode;
			}
			set
			{
				doSetOverwriteMode(value);
			}
		}
		private void onStatusStripItemInsOvrClick(object sender, EventArgs e)
		{
			this.OverwriteMode = !overwriteMode;
		}
		#region IEditableControl is "IUndoable" members
		/// <summary>
		/// Null when there is no grid or no active row.
		/// </summary>
		public RentaZo.Controls.EditBox.IEditBox ActiveEditBox
		{
			get
			{
				if (grid == null || grid.ActiveRow == null)
					return null;

				return grid.ActiveRow.ActiveEB;
			}
		}
		/// <summary>
		/// Same as ActiveEditBox but null unless that edit box currently has keyboard focus.
		/// </summary>
		public RentaZo.Controls.EditBox.IEditBox FocusedActiveEditBox
		{
			get
			{
				if (grid == null || grid.ActiveRow == null)
					return null;

				RentaZo.Controls.EditBox.IEditBox eb = grid.ActiveRow.ActiveEB;
				if (!((Control)eb).Focused) return null;
				return eb;
			}
		}
		/// <summary>
		/// Always null.
		/// </summary>
		public ReadOnlyCollection<TagDefinitionElement> SupportedInlineTags
		{
			get { return null; }
		}

		// different from interface def for compatibility:
		public RentaZo.Controls.EditBox.IEditBox EbSource { get { return grid.ActiveRow.SourceCell; } }
		/// <summary>
		/// Both cell getters require an active row.
		/// </summary>
		public RentaZo.Controls.EditBox.IEditBox EbTarget { get { return grid.ActiveRow.TargetCell; } }
		#endregion

		#region ISelectedSegmentsSourceControl members
		/// <summary>
		/// Maps each selected row index through the data binder to that row's source segment, in
		/// selection order.
		/// </summary>
		public List<Segment> GetSelectedSourceSegments()
		{
			return GetSelectedRowIndexes().Select((int i) => dataBinder[i].SourceSegment).ToList();
		}
		public List<Segment> GetSelectedTargetSegments()
		{
			return GetSelectedRowIndexes().Select((int i) => dataBinder[i].TargetSegment).ToList();
		}

		/// <summary>
		/// With no grid, the lifted comparison against null yields false.
		/// </summary>
		public bool HasSelectedRows
		{
			get
			{
				return grid?.Sel1.SelectionLength > 0;
			}
		}

		/// <summary>
		/// Reads Source when there is no grid. The setter acts only with an active row: it switches
		/// the column, focuses the cell and refreshes format states.
		/// </summary>
		public SourceOrTarget ActiveColumn
		{
			get
			{
				return grid?.ActiveColumn ?? SourceOrTarget.Source;
			}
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

		#endregion

		#region IFormattableControl (ISegmentPairSourceControlEx) members
		/// <summary>
		/// Formatting support is taken from the attached document.
		/// </summary>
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
			get { return Document.SupportsSuperSubScript; }
		}
		#endregion

		#region IUndoable members

		public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;
		public int UndoListLength
		{
			get
			{
				return Document.UndoListLength;
			}
		}

		public RentaZo.ApplicationFramework.IUndoRedoItem GetUndoListItem(int ix)
		{
			return Document.GetUndoListItem(ix);
		}

		/// <summary>
		/// Dispatches on the type of the top undo item. An edit-box item tells the document which
		/// row and which cell (1 = source) it belongs to; that row is activated and the item
		/// replayed into the cell. Comment items are applied to the row's status control. Any other
		/// type is undone by the document, and only the row is activated.
		/// </summary>
		public void UndoLast()
		{
			if (UndoListLength == 0)
				return;
			int rowIx;
			if (Document.TopUndoType == BiLingUndoRedoType.EditBox)
			{
				IRowUndoRedoItem euri;
				int eb;
				rowIx = Document.UndoLastEB(out euri, out eb);
				if (rowIx >= 0)
				{
					grid.ActiveRowNum = rowIx;
					RentaZo.Controls.EditBox.IEditBox editBox;
					if (eb == 1)
						editBox = grid.ActiveRow.SourceCell;
					else
						editBox = grid.ActiveRow.TargetCell;
					editBox.Undo(((RowEditUndoRedoItem)euri).EbUndoRedoList);
					// The cell is marked clean once no edit-box item is left on top of the undo
					// list.
					if (UndoListLength == 0 || Document.TopUndoType != BiLingUndoRedoType.EditBox)
						editBox.Dirty = false;
					PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, grid.ActiveRowNum);
				}
			}
			else if (Document.TopUndoType == BiLingUndoRedoType.Comment)
			{
				BiLingUndoComment comment;
				rowIx = Document.UndoLastComment(out comment);
				if (rowIx >= 0)
				{
					grid.ActiveRowNum = rowIx;
					grid.ActiveRow.StatusControlUndo(comment);
				}
			}
			else
			{
				rowIx = Document.UndoLast();
				if (rowIx >= 0)
					grid.ActiveRowNum = rowIx;
				PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, grid.ActiveRowNum);
			}
			// Listeners are notified whichever branch ran, even when no row was affected.
			if (UndoRedoListChanged != null)
				UndoRedoListChanged();
		}

		public int RedoListLength
		{
			get
			{
				return Document.RedoListLength;
			}
		}

		public RentaZo.ApplicationFramework.IUndoRedoItem GetRedoListItem(int ix)
		{
			return Document.GetRedoListItem(ix);
		}

		/// <summary>
		/// Mirrors UndoLast for the redo list; a redone edit-box change always leaves the cell
		/// marked dirty.
		/// </summary>
		public void RedoLast()
		{
			if (RedoListLength == 0)
				return;
			int rowIx;
			if (Document.TopRedoType == BiLingUndoRedoType.EditBox)
			{
				IRowUndoRedoItem euri;
				int eb;
				rowIx = Document.RedoLastEB(out euri, out eb);
				if (rowIx >= 0)
				{
					grid.ActiveRowNum = rowIx;
					RentaZo.Controls.EditBox.IEditBox editBox;
					if (eb == 1)
						editBox = grid.ActiveRow.SourceCell;
					else
						editBox = grid.ActiveRow.TargetCell;
					editBox.Redo(((RowEditUndoRedoItem)euri).EbUndoRedoList);
					editBox.Dirty = true;
					PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, grid.ActiveRowNum);
				}
			}
			else if (Document.TopRedoType == BiLingUndoRedoType.Comment)
			{
				BiLingUndoComment comment;
				rowIx = Document.RedoLastComment(out comment);
				if (rowIx >= 0)
				{
					grid.ActiveRowNum = rowIx;
					grid.ActiveRow.StatusControlRedo(comment);
				}
			}
			else
			{
				rowIx = Document.RedoLast();
				if (rowIx >= 0)
					grid.ActiveRowNum = rowIx;
				PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, grid.ActiveRowNum);
			}
			if (UndoRedoListChanged != null)
				UndoRedoListChanged();
		}
		/// <summary>
		/// Saves, then rebuilds the grid at the active row clamped to the last row; active row 12
		/// with 10 rows rebuilds at row 9.
		/// </summary>
		public void GridRebuildAfterUndoRedo()
		{
			dataBinder.ForceSaveData();
			if (this.IsDisposed)
				return;
			grid.Rebuild(grid.ActiveRowNum >= dataBinder.RowCount ? dataBinder.RowCount - 1 : grid.ActiveRowNum);
			PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, grid.ActiveRowNum);
			UpdateCommandUI();
			onPosFormatChanged();
		}
		/// <summary>
		/// Does nothing.
		/// </summary>
		public void SetUndoUIFreeze(bool freezUpdate)
		{
		}

		/// <summary>
		/// Called when undo/redo changes in the grid.
		/// </summary>
		/// <param name="sender">The control whose undo/redo list changed.</param>
		/// <param name="urItem">The undo/redo item that is created by changes.</param>
		private void onGridEBUndoRedoChanged(Control sender, BiLingUndoRedoItem urItem)
		{
			if (urItem == null)
				return;
			Document.UndoRedoChanged(urItem);
			if (UndoRedoListChanged != null)
				UndoRedoListChanged();
		}
		/// <summary>
		/// Comment edits from a row's status control go onto the same document undo list.
		/// </summary>
		private void onGridStatusCtrlUndoRedoChanged(BiLingUndoComment commentURI)
		{
			Document.UndoRedoChanged(commentURI);
			if (UndoRedoListChanged != null)
				UndoRedoListChanged();
		}
		private void onDocUndoRedoChanged()
		{
			if (UndoRedoListChanged != null)
				UndoRedoListChanged();
		}
		/// <summary>
		/// Clears the document's undo and redo lists and notifies listeners so command states
		/// update.
		/// </summary>
		private void doClearUndoRedo()
		{
			Document.ClearUndoRedo();
			if (UndoRedoListChanged != null)
				UndoRedoListChanged();
		}
		private void doMergeUndoOperations()
		{
			Document.MergeEditEBOperations();
		}
		#endregion
		/// <summary>
		/// Flips the check mark, stores it in the user setting, and resets and signals the grid
		/// graphics providers so the display picks up the change.
		/// </summary>
		private bool onShowNonPrinting()
		{
			commandBindingTable["ShowNonPrinting"].SwitchChecked();
			RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.ShowNonPrintingCharacters = commandBindingTable["ShowNonPrinting"].IsChecked;
			TheGridGraphicsProvider.ResetAllProviders();
			TheGridGraphicsProvider.SignalChange();
			return true;
		}
		#region IEditor members
		/// <summary>
		/// Does nothing when the grid is missing or empty or already on that row; the index is not
		/// range-checked here.
		/// </summary>
		public void GotoRow(int rowIndex)
		{
			if (grid != null && grid.RowCount > 0 && grid.ActiveRowNum != rowIndex)
			{
				grid.ActiveRowNum = rowIndex;
			}
		}
		#endregion

		/// <summary>
		/// Determines whether the specified segment can be split at the current cursor (row and column)
		/// position.
		/// </summary>
		/// <param name="rowToBeSplit">The row index.</param>
		/// <returns>
		/// 	<c>true</c> if the specified segment can be split; otherwise, <c>false</c>.
		/// </returns>
		private bool atSplittablePosition(int rowToBeSplit)
		{
			try
			{
				if (grid.RowCount == 0)
					return false;
				BiLingRow row = grid.GetRow(rowToBeSplit);
				if (row == null)
					return false;
				RentaZo.Controls.EditBox.IEditBox eb = (grid.ActiveColumn == SourceOrTarget.Source ? row.SourceCell :
				  row.TargetCell);
				if (eb == null)
					return false;
				return (eb.InsPos > 0) && (eb.InsPos < eb.ContentSize);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the split position.
		/// </summary>
		/// <param name="rowToBeSplit">The row index.</param>
		private int getSplitPosition(int rowToBeSplit)
		{
			BiLingRow row = grid.GetRow(rowToBeSplit);
			RentaZo.Controls.EditBox.IEditBox eb = (grid.ActiveColumn == SourceOrTarget.Source ? row.SourceCell :
			  row.TargetCell);
			return eb.InsPos;
		}
		/// <summary>
		/// Test: split segment at the current cursor position as if the sort column is not changed
		/// </summary>
		protected bool OnSplitSegments()
		{
			if (grid.ReadOnly)
				return false;
			FlushAllEditedData();
			int rowIx = grid.ActiveRowNum;
			if (!atSplittablePosition(rowIx))
				return true;
			int splPos = getSplitPosition(rowIx);

			if (Document.SplitSegment(grid.ActiveColumn, rowIx, splPos))
			{
				dataBinder.ForceSaveData();
				if (IsDisposed)
					return true;
				grid.Sel1.ClearSelection();
				grid.Rebuild(grid.ActiveRowNum);
				UpdatePreviewSegmentRange(0, Document.RowCount - 1, true);
				UpdateCommandUI();
				onPosFormatChanged();
			}
			return true;
		}
		/// <summary>
		/// Test: joining segments, etc - as if the sort column were not changed.
		/// </summary>
		protected bool OnJoinSegments()
		{
			if (grid.ReadOnly)
				return false;
			FlushAllEditedData();
			int row1, row2;
			if (grid.Sel1.EmptySelection)
			{
				row1 = grid.ActiveRowNum;
				row2 = (row1 < grid.RowCount - 1 ? row1 + 1 : row1);
			}
			else
			{
				row1 = grid.Sel1.SelectionStart;
				row2 = grid.Sel1.SelectionEnd;
				if ((row2 == row1) && (row2 < grid.RowCount - 1)) row2++;
			}
			if (row1 == row2)
				return true;
			if (Document.JoinSegments(row1, row2))
			{
				dataBinder.ForceSaveData();
				if (IsDisposed)
					return true;
				// After a join the selection collapses to the first joined row, and the rebuild
				// position is clamped because the row count shrank.
				grid.Sel1.SetSelectedRange(row1, row1);
				grid.Rebuild(grid.ActiveRowNum >= dataBinder.RowCount ? dataBinder.RowCount - 1 : grid.ActiveRowNum);
				UpdatePreviewSegmentRange(0, Document.RowCount - 1, true);
				UpdateCommandUI();
				onPosFormatChanged();
			}
			return true;
		}
		private bool onAddTerm()
		{
			DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.AddTerm, null);
			return true;
		}
		private bool onQuickAddTerm()
		{
			DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.QuickAddTerm, null);
			return true;
		}
		/// <summary>
		/// Passes the trimmed selected text, whether the target column is active, and the
		/// document's language pair to the lookup command.
		/// </summary>
		private bool onLookupTerm()
		{
			if (grid.RowCount == 0 || grid.ActiveRow == null)
				return true;
			string selectedText = this.ActiveEditBox.SelectedContent.TagSplitText.Trim();
			object[] termLookupArgs = new object[] { selectedText, grid.ActiveColumn == SourceOrTarget.Target, Document.DocInfo.LanguagePair };
			DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.LookupTerm, termLookupArgs);
			return true;
		}
		private bool onAddNonTrans()
		{
			DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.AddNonTrans, null);
			return true;
		}
		#region IFindableControlEx members
		/// <summary>
		/// Moves to a find result. The column comes from the range's searchable index (0 = source)
		/// and the cell from the result's origin scope. The character range is turned into start
		/// and end for SetSelection. The keep-selection flag is reset in finally, even if a step
		/// throws.
		/// </summary>
		public void ShowMatch(FindResult result)
		{
			if (result == null || result.IsNotFound)
				return;
			try
			{
				grid.KeepSelectionIfNewRowIsInRange = true;
				grid.ActiveRowNum = result.Range.RowIx;
				grid.ActiveColumn = result.Range.SearchableIndex == 0 ? SourceOrTarget.Source : SourceOrTarget.Target;
				RentaZo.Controls.EditBox.IEditBox eb = result.Origin.Type == FindWhereScope.Source ? grid.ActiveRow.SourceCell : grid.ActiveRow.TargetCell;
				CharRange r = result.Range.CharRange;
				IntRange iRange = IntRange.CreateFromStartLength(r.Start.Value, r.Length);
				eb.SetSelection(iRange.Start, iRange.End);
				// selection is lost on this one, repeat it
				grid.ActiveRowNum = result.Range.RowIx;
			}
			finally
			{
				grid.KeepSelectionIfNewRowIsInRange = false;
			}
		}

		/// <summary>
		/// Top-right corner of the grid in screen coordinates.
		/// </summary>
		public System.Drawing.Point GetGridTopRightInScreenPosition()
		{
			return grid.PointToScreen(new Point(grid.Right, 0));
		}
		#endregion

		/// <summary>
		/// Null when there is no active edit box or its selection is empty.
		/// </summary>
		public string SelectedText
		{
			get
			{
				RentaZo.Controls.EditBox.IEditBox eb = this.ActiveEditBox;
				if (eb == null)
					return null;

				if (eb.SelectedContent.Empty)
					return null;

				return eb.SelectedContent.Text;
			}
		}

		/// <summary>
		/// Writes the active row back only if it is dirty; unlike other flushes, no save is forced.
		/// Requires an active row.
		/// </summary>
		public void SaveActiveRow()
		{
			if (grid.ActiveRow.Dirty)
				grid.FlushRow(grid.ActiveRow.RowNumber);
		}

		/// <summary>
		/// Returns two searchable items per row, source then target, each with an invalid character
		/// range; indexes at or past the row count give null.
		/// </summary>
		internal List<SearchableItem> GetSearchableItems(int rowIx)
		{
			if (rowIx >= dataBinder.RowCount)
				return null;
			BiLingRowData row = dataBinder[rowIx];
			return new List<SearchableItem>
			{
				new SearchableItem(
					row.SourceSegment, rowIx, FindWhereScope.Source, SourceOrTargetSide.Source, CharRange.Invalid),
				new SearchableItem(
					row.TargetSegment, rowIx, FindWhereScope.Target, SourceOrTargetSide.Target, CharRange.Invalid)
			};
		}

		#region IPreviewableControl members
		/// <summary>
		/// Returns false when the row is already active; otherwise moves the grid to the preview's
		/// segment.
		/// </summary>
		public bool SetPreviewRowActive(int activeRowIndex)
		{
			if (grid.ActiveRowNum == activeRowIndex)
				return false;

			grid.SetToPreviewSegment(activeRowIndex);
			return true;
		}

		/// <summary>
		/// Recalculates preview label positions when asked, then sends the range and the active row
		/// to the preview dispatcher.
		/// </summary>
		public void UpdatePreviewSegmentRange(int startIndex, int length, bool recalculatePreviewIdPositions)
		{
			Document.DocumentPreviewDataProviders.RecalculateStructuralLabelPositionsIfNeeded(recalculatePreviewIdPositions);

			PreviewDispatcher.Instance.UpdateSegmentRange(Document.DocumentGuid, startIndex, length, grid.ActiveRowNum, true);
		}

		#endregion

		#region IPreviewGuiContext Members

		/// <summary>
		/// Explicit implementation so the preview context gets the form hosting this control.
		/// </summary>
		Form IPreviewGuiContext.ParentForm
		{
			get { return this.ParentForm; }
		}

		#endregion

		#region Internal classes, the layout manager, etc...

		/// <summary>
		/// Base layout owning two docking contents: one for the grid panel and one for the preview
		/// pane.
		/// </summary>
		public abstract class DockLayoutBase : DockLayout
		{
			protected Content biGridContent;
			protected Content biPrevContent;
			/// <summary>
			/// Default sizes for the preview when auto-hidden and when docked.
			/// </summary>
			protected Size defaultTranslationPreviewAutohideSize = new Size(500, 500);
			protected Size defaultTranslationPreviewDockSize = new Size(200, 150);

			public DockLayoutBase(string name, string text, DockingManager dockingManager,
								  UserControl container) : base(name, text, dockingManager, container)
			{ }
			public abstract void SetContentControls();
			/// <summary>
			/// Detaches panel1 from the grid content and hides it; called before a layout change.
			/// </summary>
			public void ClearContentControls()
			{
				BiLingDocumentControl editor = Container;
				if ((biGridContent != null) && (biGridContent.Control != null))
				{
					biGridContent.Control = null;
				}
				editor.panel1.Visible = false;
			}
			/// <summary>
			/// The grid content is created with no control and receives panel1 later from
			/// SetContentControls. The preview content wraps viewpane with a caption, a close
			/// button and a fixed unique name.
			/// </summary>
			protected override void createContents()
			{
				BiLingDocumentControl editor = this.Container;
				biGridContent = base.DockingManager.Contents.Add(null, "BiLingDocumentControl.Grid");
				biGridContent.CaptionBar = false;
				base.AddContent(biGridContent);
				// preview pane must not be recreated every time
				string previewTitle = RentaZoResourceManager.Instance.GetTrickyString("TranslationControl.PreviewTitle", null);
				biPrevContent = base.DockingManager.Contents.Add(editor.viewpane, previewTitle);
				biPrevContent.CloseButton = true;
				biPrevContent.CaptionBar = true;
				biPrevContent.UniqueName = "Translation Preview";
				biPrevContent.AutoHideSize = defaultTranslationPreviewAutohideSize;
				biPrevContent.DisplaySize = defaultTranslationPreviewDockSize;
				base.AddContent(biPrevContent);
			}
			#region Restore and save method virtual overrides.
			protected override void OnBeforeApply()
			{
			}
			protected override void OnAfterApply()
			{
			}
			#endregion
			protected BiLingDocumentControl Container
			{
				get { return (BiLingDocumentControl)base.Container; }
			}
		}
		public class RefDocLayout : DockLayoutBase
		{
			public RefDocLayout(string name, string text, DockingManager dockingManager,
									   UserControl container) : base(name, text, dockingManager, container)
			{ }
			public override void SetContentControls()
			{
				BiLingDocumentControl editor = this.Container;
				biGridContent.Control = editor.panel1;
			}
			/// <summary>
			/// Places the grid content as a document and adds the preview to the same zone at
			/// position 1.
			/// </summary>
			protected override void setupContents()
			{
				WindowContent gridWindow = base.DockingManager.AddContentWithState(biGridContent, State.Document);
				Window previewWindow = base.DockingManager.AddContentToZone(biPrevContent,
					gridWindow.ParentZone, 1);
			}
		}
		/// <summary>
		/// Manages a single layout named "Default". Before a layout change panel1 is detached, and
		/// afterwards it is reattached; the current layout name is not saved.
		/// </summary>
		public class BasicDockLayoutManager : DockLayoutManager
		{
			private DockLayoutBase layout;
			public DockLayoutBase Layout { get { return this.layout; } }

			public BasicDockLayoutManager(DockingManager dockingManager,
				  DocumentControl container, MainWindowCommandControl commandControl)
				: base(dockingManager, container, commandControl)
			{ }
			public void ClearContentControls()
			{
				Layout.ClearContentControls();
			}
			public override void SetContentControls()
			{
				Layout.SetContentControls();
			}
			protected override void createLayouts()
			{
				layout = new RefDocLayout("Default", "Layout.Default",
						DockingManager, Container);
				base.addDockLayout(layout);
			}
			protected override void initCurrentLayout()
			{
				this.currentDockLayout = (DockLayout)dockLayouts["Default"];
			}
			protected override void saveCurrentLayoutName()
			{ }
			protected override void beforeLayoutChange()
			{
				this.ClearContentControls();
			}
			protected override void afterLayoutChange()
			{
				this.SetContentControls();
			}
		}
		#endregion
	}
}
