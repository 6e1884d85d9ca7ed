using System.Windows.Forms;
using MouseSB;

namespace RentaZo.Translation
{
	/// <summary>
	/// Members of the translation view that its other files call and none of them holds, written
	/// from those callers.
	/// </summary>
	public partial class TranslationControl : ISpellingHostControl
	{
		public new TranslationDocument Document => (TranslationDocument)document;

		RentaZo.Controls.EditBox.IEditBox ISpellingHostControl.ActiveTargetCell => ActiveTargetCell;

		void ISpellingHostControl.SelectCorrectableWord(int segmentPos, Bridarix.Utils.IntRange wordRange, out System.Drawing.Point scstart, out System.Drawing.Point scend)
			=> SelectCorrectableWord(segmentPos, wordRange, out scstart, out scend);

		/// <summary>The grid position of the active row, -1 if there is none.</summary>
		public int ActiveRowNum => tgrid.ActiveRowNum;

		/// <summary>Whether the grid row shows edits not yet flushed to the document (SpellingForm).</summary>
		public bool IsRowDirtyInView(int rowNumber) => tgrid.IsRowDirtyInView(rowNumber);

		/// <summary>The document row of the active grid row, null if there is none.</summary>
		public RentaZo.CoreStructures.TranslationRow ActiveRow => tgrid.ActiveRowNum >= 0 ? Document.Accessor[tgrid.ActiveRowNum] : null;

		public SBH SBH => _SBH;

		/// <summary>The grid and its rows handle the mouse; the view itself passes every message on.</summary>
		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink) => false;

		public bool OnMouseLeft(object sender) => false;

		/// <summary>The grid row positions of the selected rows.</summary>
		public int[] GetSelectedRowIndexes() => tgrid.Sel1.SelectedRowIndexes();

		/// <summary>The view's current lookup session (a new one on each row change): the MT lookups the command handler
		/// starts for the view carry it, so that hits of an older session are dropped.</summary>
		public int LookupSessionId => lookupSessionId;
	}
}

namespace RentaZo.Translation
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using Crownwood.DotNetMagic.Docking;
	using RentaZo.ApplicationFramework;
	using RentaZo.Common;
	using RentaZo.Controls;
	using RentaZo.Controls.Application.UserSettings;
	using RentaZo.Controls.PreviewFramework;
	using RentaZo.CoreStructures.Versioning;
	using RentaZo.CoreStructures;
	using RentaZo.Muse.Common;
	using RentaZo.Termbase.Common;
	using RentaZo.Termbase.TBAddin;
	using RentaZo.TranslationEnvironment;
	using RentaZo.TranslationEnvironment.Common;
	using RentaZo.TranslationEnvironment.Common.AddinAdapters;
	using RentaZo.TranslationEnvironment.TMPlugin;
	using RentaZo.TranslationMemory.Common;
	using RentaZo.ReferenceDocuments.Common;
	using RentaZo.Translation.Lookup;
	using Segment = RentaZo.CoreStructures.Segment;
	using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
	using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

	/// <summary>
	/// The designer half of the translation view and the handlers its other files subscribe, written from
	/// those callers.
	/// </summary>
	public partial class TranslationControl
	{
		/// <summary>The tabs of the view pane, in the order the constructor adds them.</summary>
		private enum TabIndices
		{
			PREVIEW = 0,
			REVIEWINFO = 1,
			ACTIVECOMMENTS = 2,
		}

		/// <summary>True while the grid's cells are being worked on and the layout menu must not be rebuilt.</summary>
		private bool workCells;

		private bool lookupEventsRegistered;

		#region Designer

		private void InitializeComponent()
		{
			this.components = new Container();
			this.pnlFilterGrid = new System.Windows.Forms.Panel();
			this.tlpFilterGrid = new System.Windows.Forms.TableLayoutPanel();
			this.tlpRelativePath = new System.Windows.Forms.TableLayoutPanel();
			this.lblSourceFile = new System.Windows.Forms.Label();
			this.lblRelativePath = new PathTrimmingLabel();
			this.transFilterControl = new DocumentFilterSortingControl();
			this.tgrid = new TranslationGridEx();
			this.rowInfoStripControl = new RowInfoStripControl();
			this.pnlResults = new System.Windows.Forms.Panel();
			this.transResultControl = new TranslationResultsControl();
			this.viewpane = new FloatingTabControl();
			this.contextMenuStripTranslationGrid = new ContextMenuStripEx();
			this.pnlFilterGrid.SuspendLayout();
			this.tlpFilterGrid.SuspendLayout();
			this.tlpRelativePath.SuspendLayout();
			this.pnlResults.SuspendLayout();
			this.contextMenuStripTranslationGrid.SuspendLayout();
			this.SuspendLayout();

			// Context menu of the grid: the items are bound to the commands of the same name by the
			// command manager, which also localizes them.
			System.Windows.Forms.ToolStripMenuItem item(string name, string text)
			{
				var mi = new System.Windows.Forms.ToolStripMenuItem { Name = name, Text = text };
				return mi;
			}
			System.Windows.Forms.ToolStripSeparator sep(string name) => new System.Windows.Forms.ToolStripSeparator { Name = name };

			this.m_ToggleAutoPropagateEnable = item("m_ToggleAutoPropagateEnable", "Auto-Propagate");
			this.m_AutoPropagateDisable = item("m_AutoPropagateDisable", "Disable Auto-Propagation");
			this.menuItem7 = sep("menuItem7");
			this.m_JoinSegments = item("m_JoinSegments", "Join Segments");
			this.m_SplitSegments = item("m_SplitSegments", "Split Segment");
			this.menuItem1 = sep("menuItem1");
			this.m_Copy = item("m_Copy", "Copy");
			this.m_Cut = item("m_Cut", "Cut");
			this.m_Paste = item("m_Paste", "Paste");
			this.menuItem2 = sep("menuItem2");
			this.m_CopySourceToTarget = item("m_CopySourceToTarget", "Copy Source To Target");
			this.m_CopySelectionToTarget = item("m_CopySelectionToTarget", "Copy Selection To Target");
			this.m_EditSource = item("m_EditSource", "Edit Source");
			this.m_EditSource.ShortcutKeyDisplayString = "F2";
			this.m_RevertSource = item("m_RevertSource", "Revert Source To Original");
			this.menuItem3 = sep("menuItem3");
			this.m_Confirm = item("m_Confirm", "Confirm");
			this.m_Confirm.ShortcutKeyDisplayString = "Ctrl+Enter";
			this.m_ConfirmAndOverwrite = item("m_ConfirmAndOverwrite", "Confirm and Overwrite");
			this.m_ConfirmWithoutUpdate = item("m_ConfirmWithoutUpdate", "Confirm Without Update");
			this.m_Reject = item("m_Reject", "Reject");
			this.m_AddComment = item("m_AddComment", "Add Comment...");
			this.m_DeleteComment = item("m_DeleteComment", "Delete Comment");
			this.m_MarkSelectedText = item("m_MarkSelectedText", "Mark Selected Text");
			this.m_CommentCategoryInformation = item("m_CommentCategoryInformation", "Information");
			this.m_CommentCategoryWarning = item("m_CommentCategoryWarning", "Warning");
			this.m_CommentCategoryError = item("m_CommentCategoryError", "Error");
			this.m_CommentCategoryOther = item("m_CommentCategoryOther", "Other");
			this.m_MarkSelectedText.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.m_CommentCategoryInformation, this.m_CommentCategoryWarning, this.m_CommentCategoryError, this.m_CommentCategoryOther });
			// The checked category's icon shows on the mark item.
			foreach (System.Windows.Forms.ToolStripMenuItem category in this.m_MarkSelectedText.DropDownItems)
				category.CheckedChanged += this.commentCategory_CheckedChanged;
			this.m_ClearFindReplaceMarks = item("m_ClearFindReplaceMarks", "Clear Find/Replace Marks...");
			this.menuItem4 = sep("menuItem4");
			this.m_QuickAddTerm = item("m_QuickAddTerm", "Quick Add Term");
			this.m_AddTerm = item("m_AddTerm", "Add Term...");
			this.m_AddAbbreviation = item("m_AddAbbreviation", "Add Abbreviation");
			this.m_FindAbbreviations = item("m_FindAbbreviations", "Find Abbreviations");
			this.m_ClearTranslations = item("m_ClearTranslations", "Clear Translations...");
			this.m_PreTranslateAll = item("m_PreTranslateAll", "Pre-Translate...");
			this.m_TranslateGenerativeAI = item("m_TranslateGenerativeAI", "Translate with Generative AI");
			this.m_XTranslate = item("m_XTranslate", "X-Translate...");
			this.m_MTConcordance = item("m_MTConcordance", "MT Concordance");
			this.m_Concordance = item("m_Concordance", "Concordance...");
			this.m_WebSearch = item("m_WebSearch", "Web Search");
			this.m_InsertAssembledHit = item("m_InsertAssembledHit", "Insert Assembled Hit");
			this.menuItem5 = sep("menuItem5");
			this.m_CustomizeAppearance = item("m_CustomizeAppearance", "Customize Appearance...");
			this.menuItem6 = sep("menuItem6");
			this.m_RowHistory = item("m_RowHistory", "Row History...");
			this.m_RevertOldVersion = item("m_RevertOldVersion", "Revert to Old Version...");
			this.contextMenuStripTranslationGrid.Name = "contextMenuStripTranslationGrid";
			this.contextMenuStripTranslationGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.m_ToggleAutoPropagateEnable, this.m_AutoPropagateDisable, this.menuItem7,
				this.m_JoinSegments, this.m_SplitSegments, this.menuItem1,
				this.m_Copy, this.m_Cut, this.m_Paste, this.menuItem2,
				this.m_CopySourceToTarget, this.m_CopySelectionToTarget, this.m_EditSource, this.m_RevertSource, this.menuItem3,
				this.m_Confirm, this.m_ConfirmAndOverwrite, this.m_ConfirmWithoutUpdate, this.m_Reject,
				this.m_AddComment, this.m_DeleteComment, this.m_MarkSelectedText, this.m_ClearFindReplaceMarks, this.menuItem4,
				this.m_QuickAddTerm, this.m_AddTerm, this.m_AddAbbreviation, this.m_FindAbbreviations,
				this.m_ClearTranslations, this.m_PreTranslateAll, this.m_TranslateGenerativeAI, this.m_XTranslate,
				this.m_MTConcordance, this.m_Concordance, this.m_WebSearch, this.m_InsertAssembledHit, this.menuItem5,
				this.m_CustomizeAppearance, this.menuItem6, this.m_RowHistory, this.m_RevertOldVersion });

			// The relative path of the document above the grid.
			this.lblSourceFile.AutoSize = true;
			this.lblSourceFile.Name = "lblSourceFile";
			this.lblSourceFile.Text = "Source file:";
			this.lblRelativePath.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblRelativePath.Name = "lblRelativePath";
			this.tlpRelativePath.AutoSize = true;
			this.tlpRelativePath.ColumnCount = 2;
			this.tlpRelativePath.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tlpRelativePath.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpRelativePath.Controls.Add(this.lblSourceFile, 0, 0);
			this.tlpRelativePath.Controls.Add(this.lblRelativePath, 1, 0);
			this.tlpRelativePath.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpRelativePath.Name = "tlpRelativePath";
			this.tlpRelativePath.RowCount = 1;

			this.transFilterControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transFilterControl.Name = "transFilterControl";
			this.tgrid.BackColor = SystemColors.Window;
			this.tgrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tgrid.Name = "tgrid";
			this.rowInfoStripControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rowInfoStripControl.Name = "rowInfoStripControl";

			// Path, filter bar, grid and row info strip, top to bottom.
			this.tlpFilterGrid.ColumnCount = 1;
			this.tlpFilterGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpFilterGrid.Controls.Add(this.tlpRelativePath, 0, 0);
			this.tlpFilterGrid.Controls.Add(this.transFilterControl, 0, 1);
			this.tlpFilterGrid.Controls.Add(this.tgrid, 0, 2);
			this.tlpFilterGrid.Controls.Add(this.rowInfoStripControl, 0, 3);
			this.tlpFilterGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpFilterGrid.Margin = new System.Windows.Forms.Padding(0);
			this.tlpFilterGrid.Name = "tlpFilterGrid";
			this.tlpFilterGrid.RowCount = 4;
			this.tlpFilterGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tlpFilterGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tlpFilterGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpFilterGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));

			this.pnlFilterGrid.BackColor = Color.FromArgb(223, 228, 240);
			this.pnlFilterGrid.Controls.Add(this.tlpFilterGrid);
			this.pnlFilterGrid.Location = new Point(8, 8);
			this.pnlFilterGrid.Name = "pnlFilterGrid";
			this.pnlFilterGrid.Size = new Size(452, 176);

			this.transResultControl.BackColor = Color.FromArgb(223, 228, 240);
			this.transResultControl.Location = new Point(0, 0);
			this.transResultControl.Name = "transResultControl";
			this.pnlResults.Controls.Add(this.transResultControl);
			this.pnlResults.Name = "pnlResults";
			this.pnlResults.Size = new Size(390, 400);
			this.pnlResults.SizeChanged += this.pnlResults_SizeChanged;

			this.viewpane.Name = "viewpane";

			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pnlResults);
			this.Controls.Add(this.viewpane);
			this.Controls.Add(this.pnlFilterGrid);
			this.Name = "TranslationControl";
			this.VisibleChanged += this.TranslationControl_VisibleChanged;
			this.tlpRelativePath.ResumeLayout(false);
			this.tlpRelativePath.PerformLayout();
			this.tlpFilterGrid.ResumeLayout(false);
			this.tlpFilterGrid.PerformLayout();
			this.pnlFilterGrid.ResumeLayout(false);
			this.pnlResults.ResumeLayout(false);
			this.contextMenuStripTranslationGrid.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void pnlResults_SizeChanged(object sender, EventArgs e)
		{
			// The results control fills its panel in both layouts.
			transResultControl.Bounds = pnlResults.ClientRectangle;
		}

		private void pnlFilterGrid_SizeChanged(object sender, EventArgs e)
		{
			// The grid's size is remembered for the next document opened (see the constructor).
			if (tgrid == null || tgrid.Size.IsEmpty)
				return;
			tgridInitialSize = tgrid.Size;
			UserApplicationData.Instance.ControlSizes[GridSizePreferenceKey] = tgrid.Size;
		}

		#endregion

		#region Window layout

		protected override void SetupWindowLayout()
		{
			// The docking manager is made once per control.
			if (dockingManager != null)
				throw new InvalidOperationException("DockingManager already exists.");

			dockingManager = new DockingManager(this, visualStyle);
			dockingManager.AutoResize = false;
			dockingManager.ContentHidden += this.dockingManager_ContentHidden;
			dockingManager.ContentHiding += this.dockingManager_ContentHiding;
			dockingManager.ContextMenu += this.dockingManager_ContextMenu;

			dockLayoutManager = new BasicDockLayoutManager(dockingManager, this, this);
			dockLayoutManager.LayoutChanged += this.dockLayoutManager_LayoutChanged;
			((BasicDockLayoutManager)dockLayoutManager).SetContentControls();
		}

		private Content findViewPaneContent()
		{
			if (dockingManager == null) return null;
			if (cachePreviewContent != null) return cachePreviewContent;
			// The view pane is found by its control name; the result is kept until the layout changes.
			foreach (Content c in dockingManager.Contents)
			{
				if (c.Control != null && c.Control.Name == "viewpane")
					return cachePreviewContent = c;
			}
			return null;
		}

		public void SetViewPaneVisibility(bool visible)
		{
			if (dockingManager == null) return;
			Content c = findViewPaneContent();
			if (c == null) return;
			if (visible)
				dockingManager.ShowAllContents();
			else
				dockingManager.HideContent(c);
			tprev.PreviewManager.PreviewIsShown = visible && viewpane.SelectedIndex == (int)TabIndices.PREVIEW;
		}

		private void dockingManager_ContextMenu(ContentCollection cc, System.Windows.Forms.ContextMenuStrip cms, CancelEventArgs cea)
		{
			// The docking manager's own menu (hide, float ...) is not offered.
			cea.Cancel = true;
		}

		private void dockingManager_ContentHiding(Content c, CancelEventArgs cea)
		{
			// Only the view pane may be closed; the grid and the results stay.
			if (c != findViewPaneContent())
				cea.Cancel = true;
		}

		private void dockingManager_ContentHidden(Content c, EventArgs cea)
		{
			if (c == findViewPaneContent())
			{
				updateShowViewPaneMenuState();
				UpdateCommandUI();
			}
		}

		private void dockLayoutManager_LayoutChanged(object sender, EventArgs e)
		{
			// A layout change can replace the contents, so the cached pane content is looked up again.
			cachePreviewContent = null;
			updateShowViewPaneMenuState();
			UpdateCommandUI();
		}

		private bool handleResetCurrentLayout()
		{
			if (dockLayoutManager == null) return true;
			dockLayoutManager.ResetCurrentLayout();
			((BasicDockLayoutManager)dockLayoutManager).SetContentControls();
			return true;
		}

		private bool onSwitchToNextLayout()
		{
			if (dockLayoutManager == null) return true;
			dockLayoutManager.SwitchToNextLayout();
			return true;
		}

		private void createdOnTabPage(object sender, EventArgs e)
		{
			// The lookups report to this view from now on; they are released with the grid.
			if (!lookupEventsRegistered && Document != null)
			{
				registerTMEvents();
				registerMatchPatchEvents();
				registerCorpusEvents();
				registerTBEvents();
				registerMuseEvents();
				registerTranslationEnvEvents();
				registerMTLookupEvents();
				registerTMPluginEvents();
				registerTBAddinEvents();
				registerEmbeddedMatchEvents();
				lookupEventsRegistered = true;
				tgrid.Disposed += (s, a) => unregisterLookupEvents();
			}
			pnlFilterGrid_SizeChanged(null, null);
			this.Refresh();
		}

		private void registerTMEvents()
		{
			if (Document == null || Document.TranslationEnv == null)
				return;
			Document.TMLookupProvider.RegisterLookupEvents();
			Document.TMLookupProvider.HitReady += onTMHitReadyInBackground;
			Document.TMLookupProvider.LookupStarted += onTMLookupStartedInBackground;
			Document.TMLookupProvider.LookupEnded += onTMLookupEndedInBackground;
			Document.TMLookupProvider.LookupError += onLookupErrorInBackground;
		}

		private void registerMatchPatchEvents()
		{
			if (Document == null || Document.TranslationEnv == null)
				return;
			Document.MatchPatchLookupProvider.RegisterLookupEvents();
			Document.MatchPatchLookupProvider.HitReady += onMatchPatchHitReadyInBackground;
			Document.MatchPatchLookupProvider.LookupStarted += onMatchPatchLookupStartedInBackground;
			Document.MatchPatchLookupProvider.LookupEnded += onMatchPatchLookupEndedInBackground;
			Document.MatchPatchLookupProvider.LookupError += onLookupErrorInBackground;
		}

		private void registerCorpusEvents()
		{
			if (Document == null)
				return;
			Document.CorpusLookupProvider.RegisterCorpusEvents();
			Document.CorpusLookupProvider.HitReady += onCorpusHitReadyInBackground;
			Document.CorpusLookupProvider.LookupStarted += onCorpusLookupStartedInBackground;
			Document.CorpusLookupProvider.LookupEnded += onCorpusLookupEndedInBackground;
			Document.CorpusLookupProvider.LookupError += onLookupErrorInBackground;
		}

		private void unregisterLookupEvents()
		{
			if (!lookupEventsRegistered)
				return;
			lookupEventsRegistered = false;
			unregisterTMEvents();
			unregisterMatchPatchEvents();
			unregisterCorpusEvents();
			unregisterTBEvents();
			unregisterMuseEvents();
			unregisterTranslationEnvEvents();
			unregisterMTLookupEvents();
			unregisterTMPluginEvents();
			unregisterTBAddinEvents();
			if (Document != null)
				unregisterEmbeddedMatchEvents();
		}

		#endregion

		#region Lookup events (raised on pool threads)

		/// <summary>Runs the work on the view's thread; nothing runs once the view closes.</summary>
		private void runOnViewThread(Action action)
		{
			if (closing || IsDisposed)
				return;
			if (!InvokeRequired)
			{
				action();
				return;
			}
			try
			{
				BeginInvoke((System.Windows.Forms.MethodInvoker)(() =>
				{
					if (!closing && !IsDisposed)
						action();
				}));
			}
			catch (InvalidOperationException)
			{
				// The handle is gone: the view is closing.
			}
		}

		private void lookupStarted(Action setFlag)
		{
			runOnViewThread(() =>
			{
				setFlag();
				setTranslationHitsWorkingState();
			});
		}

		private void lookupEnded(Action clearFlag, int lookupSessionId, LookupResultType resultType)
		{
			runOnViewThread(() =>
			{
				clearFlag();
				lookupFinished(lookupSessionId, resultType);
				setTranslationHitsWorkingState();
			});
		}

		private void onLookupErrorInBackground(Exception e)
		{
			runOnViewThread(() => AddRowErrorToStatusBar(e));
		}

		private void onTMLookupStartedInBackground(object sender, EventArgs e) => lookupStarted(() => tmAsyncLookupInProgress = true);

		private void onTMHitReadyInBackground(Segment text, TMHitClient[] tmhits, LookupSourceInfo[] sourceInfos, int lookupSessionId)
			=> runOnViewThread(() => doCacheOrShowHits(text, tmhits, sourceInfos, lookupSessionId));

		private void onTMLookupEndedInBackground(int lookupSessionId)
			=> lookupEnded(() => tmAsyncLookupInProgress = false, lookupSessionId, LookupResultType.TranslationMemory);

		private void onMatchPatchLookupStartedInBackground(object sender, EventArgs e) => lookupStarted(() => matchPatchLookupInProgress = true);

		private void onMatchPatchHitReadyInBackground(Segment text, IFuzzyHit[] patchedHits, int lookupSessionId)
			=> runOnViewThread(() => doCacheOrShowHits(text, patchedHits, lookupSessionId));

		private void onMatchPatchLookupEndedInBackground(int lookupSessionId)
			=> lookupEnded(() => matchPatchLookupInProgress = false, lookupSessionId, LookupResultType.MatchPatch);

		private void onCorpusLookupStartedInBackground(object sender, EventArgs e) => lookupStarted(() => corpusAsyncLookupInProgress = true);

		private void onCorpusHitReadyInBackground(Segment text, CorpusHit[] corphits, LSCHit[] lschits, int lookupSessionId)
			=> runOnViewThread(() => doCacheOrShowHits(text, corphits, lschits, lookupSessionId));

		private void onCorpusLookupEndedInBackground(int lookupSessionId)
			=> lookupEnded(() => corpusAsyncLookupInProgress = false, lookupSessionId, LookupResultType.Corpus);

		private void onTBLookupStartedInBackground(object sender, EventArgs e) => lookupStarted(() => tbAsyncLookupInProgress = true);

		private void onTBHitReadyInBackground(TBHitWithTopics[] tbhits, int lookupSessionId)
			=> runOnViewThread(() => doCacheOrShowHits(tbhits, lookupSessionId));

		private void onTBLookupEndedInBackground(int lookupSessionId)
			=> lookupEnded(() => tbAsyncLookupInProgress = false, lookupSessionId, LookupResultType.TermBase);

		private void onMuseLookupStartedInBackground(object sender, EventArgs e) => lookupStarted(() => museAsyncLookupInProgress = true);

		private void onMuseHitReadyInBackground(MuseHit[] hits, int lookupSessionId)
		{
			// Muse hits feed the predictive typing of the active row's target.
			runOnViewThread(() =>
			{
				if (IsActiveRowOK() && acSource != null)
					acSource.AddMuseHits(hits, lookupSessionId);
			});
		}

		private void onMuseLookupEndedInBackground(int lookupSessionId)
		{
			// Muse has no readiness flag of its own: only the working state follows it.
			runOnViewThread(() =>
			{
				museAsyncLookupInProgress = false;
				setTranslationHitsWorkingState();
			});
		}

		private void onMTLookupStartedInBackground() => lookupStarted(() => mtAsyncLookupInProgress = true);

		private void onMTHitReadyInBackground(Segment text, MachineTranslatableHit mtHit, int lookupSessionId)
			=> runOnViewThread(() => doCacheOrShowHits(mtHit, lookupSessionId));

		private void onMTConcordanceHitReadyInBackground(Segment text, ManualMachineTranslatableHit mtHit, int lookupSessionId)
			=> runOnViewThread(() => doCacheOrShowHits(mtHit, lookupSessionId));

		private void onMTLookupEndedInBackground(int lookupSessionId)
			=> lookupEnded(() => mtAsyncLookupInProgress = false, lookupSessionId, LookupResultType.MachineTranslation);

		private void onTMPluginLookupStartedInBackground(object sender, EventArgs e) => lookupStarted(() => tmpluginAsyncLookupInProgress = true);

		private void onTMPluginHitReadyInBackground(TMPluginHit[] hits, int lookupSessionId)
			=> runOnViewThread(() => doCacheOrShowHits(lookupRow?.Source, hits, lookupSessionId));

		private void onTMPluginLookupEndedInBackground(int lookupSessionId)
			=> lookupEnded(() => tmpluginAsyncLookupInProgress = false, lookupSessionId, LookupResultType.TMPlugin);

		private void onTBAddinLookupStartedInBackground(object sender, EventArgs e) => lookupStarted(() => tbaddinAsyncLookupInProgress = true);

		private void onTBAddinHitReadyInBackground(TerminologyHit[] termHits, int lookupSessionId)
			=> runOnViewThread(() => doCacheOrShowHits(termHits, lookupSessionId));

		private void onTBAddinLookupEndedInBackground(int lookupSessionId)
			=> lookupEnded(() => tbaddinAsyncLookupInProgress = false, lookupSessionId, LookupResultType.TBPlugin);

		private void onEmbeddedMatchLookupStarted(object sender, EventArgs e) => lookupStarted(() => embeddedMatchLookupInProgress = true);

		private void onEmbeddedMatchHitsReady(Segment text, EmbeddedMatchLookupHandler.Hits hits, int lookupSessionId)
			=> runOnViewThread(() => doCacheOrShowHits(text, hits, lookupSessionId));

		private void onEmbeddedMatchLookupEnded(int lookupSessionId)
			=> lookupEnded(() => embeddedMatchLookupInProgress = false, lookupSessionId, LookupResultType.EmbeddedMatch);

		/// <summary>MT hits count only for the current lookup of a view whose environment is still there.</summary>
		private bool isSessionOrEnvironmentInvalid(int lookupSessionId)
		{
			return lookupSessionId != this.lookupSessionId || Document == null || Document.TranslationEnv == null || !IsActiveRowOK();
		}

		/// <summary>
		/// The shared timer shows the hits gathered so far: once all lookups are in and the results delay has
		/// passed, or at the latest after twice the delay.
		/// </summary>
		private void onDiligentTimerTick(object sender, EventArgs e)
		{
			if (closing || IsDisposed || Document == null || lookupRow == null)
				return;

			setTranslationHitsWorkingState();
			if (resultsShown)
				return;

			long msSinceLookupStart = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - millisecCountAtLookupStart;
			if ((allLookupFinished && msSinceLookupStart >= msecUntilAnyShow) || msSinceLookupStart >= msecUntilImmediateShow)
			{
				resultsShown = true;
				immediateShowResults = true;
				transResultControl.UpdateResultsControl();
				resultsUpdated(lookupSessionId);
				UpdateTranslationHitsCommandStates();
			}
		}

		#endregion

		#region Grid events

		private void onRowEnter(int oldRowNum)
		{
			if (closing || Document == null)
				return;

			if (tgrid.ActiveRowNum >= 0)
			{
				int originalIndex = Document.Accessor.GetOriginalIndex(tgrid.ActiveRowNum);
				PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, originalIndex);
				rowInfoStripControl.UpdateControl(originalIndex);
			}

			if (ActiveEditBox != null)
				ActiveEditBox.Overwrite = overwriteMode;
			doSetFormatStatesOnEnter();
			doScanIfAuto();
			doUpdateRowReviewControl();
			doUpdateActiveCommentsControl();
			UpdateEditMenuStates();
			updateStatusBars();
		}

		private void onNotifyToggleLocked()
		{
			UpdateEditMenuStates();
			updateStatusBars();
		}

		private void OnEditSourceModeExited()
		{
			if (dataBinder != null)
				dataBinder.EditSourceMode = false;
			UpdateEditMenuStates();
		}

		private void doExitEditSourceMode()
		{
			// The edited source is written back, then every shown row reloads its source.
			if (tgrid.ActiveRowNum >= 0)
				tgrid.FlushRow(tgrid.ActiveRowNum);
			dataBinder.EditSourceMode = false;
			tgrid.ExitEditSourceMode();
			UpdateEditMenuStates();
		}

		private bool onEditSource()
		{
			if (tgrid.RowCount == 0 || tgrid.ActiveRow == null || dataBinder == null)
				return true;
			if (dataBinder.EditSourceMode)
			{
				doExitEditSourceMode();
				return true;
			}
			if (Document.Accessor.IsReadonly(tgrid.ActiveRowNum))
				return true;
			dataBinder.EditSourceMode = true;
			tgrid.EnterEditSourceMode();
			UpdateEditMenuStates();
			return true;
		}

		private bool onRevertSource()
		{
			if (tgrid.RowCount == 0 || tgrid.ActiveRowNum < 0)
				return true;
			if (dataBinder.EditSourceMode)
				doExitEditSourceMode();
			tgrid.FlushRow(tgrid.ActiveRowNum);
			Document.Accessor.RevertSource(tgrid.ActiveRowNum);
			ForceUpdateFullView();
			return true;
		}

		private bool onGridNavigationKey(System.Windows.Forms.KeyEventArgs e, bool test)
		{
			// The grid moves between rows and cells itself; the view adds no keys of its own.
			return false;
		}

		private void onPosFormatChanged()
		{
			doSetFormatStatesOnEnter();
			updateStatusBarCharPosField(ActiveEditBox != null ? ActiveEditBox.InsPos : -1);
		}

		private void onSelectionChanged()
		{
			UpdateEditMenuStates();
			UpdateFormatMenuStates();
		}

		private void onTargetUndoRedoChanged(int rowNumber)
		{
			onUndoRedoListChanged();
		}

		private void onRowStateChangedToEdited()
		{
			updateStatusBars();
		}

		private void onColumnChanged()
		{
			UpdateEditMenuStates();
			doSetFormatStatesOnEnter();
		}

		private void onTGridEscPressed()
		{
			// Esc leaves the tag insertion mode first, then the source editing.
			if (TagInsMode)
				TagInsMode = false;
			else if (dataBinder != null && dataBinder.EditSourceMode)
				doExitEditSourceMode();
		}

		private void onForceFlushFromData()
		{
			FlushAllEditedData();
		}

		private void onHighlightDoubleClick(int row, int hl, int combinedTextPos)
		{
			// A double-clicked highlight runs the lookup again, so its hit is shown.
			if (row == tgrid.ActiveRowNum)
				doScanSegment();
		}

		private void onCommentsChanged()
		{
			doUpdateActiveCommentsControl();
			doUpdateCommentInStatusBar();
			updateStatusBars();
		}

		private void onRowSelectionChanged(object sender, EventArgs e)
		{
			UpdateEditMenuStates();
			UpdateTranslationMenuStates();
			updateStatusBars();
		}

		private void onMouseOverControl(System.Windows.Forms.Control control)
		{
			// The mouse wheel scrolls the control the mouse is over.
			controlToScroll = control;
		}

		private void wrapupTagInsMode()
		{
			// A tag insertion started in the active row is written to the document before the view changes.
			if (tagInsMode && tgrid.ActiveRowNum >= 0)
				tgrid.FlushRow(tgrid.ActiveRowNum);
		}

		private void doSetFormatStatesOnEnter()
		{
			UpdateFormatMenuStates();
			UpdateChangeTrackingStates();
		}

		private void doSetOverwriteMode(bool value)
		{
			overwriteMode = value;
			if (ActiveEditBox != null)
				ActiveEditBox.Overwrite = value;
			updateStatusBarEditorFields();
		}

		private bool onToggleInsert()
		{
			OverwriteMode = !OverwriteMode;
			return true;
		}

		private void onStatusStripItemInsOvrClick(object sender, EventArgs e)
		{
			onToggleInsert();
		}

		private void onStatusStripItemLookupErrorClick(object sender, EventArgs e)
		{
			// One error is shown with its details; several go to the log.
			foreach (Exception ex in asyncExceptions.ToArray())
				ExceptionHandler.Instance.ProcessException(ex, asyncExceptions.Count == 1);
		}

		private void onUndoRedoListChanged()
		{
			if (undoListNotificationsSuppressed || undoUIUpdateFrozen || Document == null)
				return;
			UpdateEditMenuStates();
		}

		private void onInsertionShortcut(int shortcutNum)
		{
			// The hits are numbered from 1 in the order the results list shows them.
			if (shortcutNum < 1 || shortcutNum > translationHits.Count)
				return;
			onHitRowInsert(translationHits[shortcutNum - 1], 2000);
		}

		#endregion

		#region Flushing

		/// <summary>Writes the edits of every shown row to the document.</summary>
		public void FlushAllEditedData()
		{
			if (tgrid == null || dataBinder == null)
				return;
			tgrid.FlushAllEditedData();
		}

		/// <summary>Writes the edits to the document and saves it.</summary>
		public void FlushAndSave()
		{
			FlushAllEditedData();
			Document.SaveDocument();
		}

		#endregion

		#region View pane

		private void doUpdateRowReviewControl()
		{
			if (viewpane.SelectedIndex != (int)TabIndices.REVIEWINFO || tgrid.ActiveRowNum < 0)
				return;
			rrev.SetDisplayedData(Document, tgrid.ActiveRowNum);
		}

		private void doUpdateActiveCommentsControl()
		{
			if (viewpane.SelectedIndex != (int)TabIndices.ACTIVECOMMENTS)
				return;
			if (tgrid.ActiveRow == null)
				acomm.ClearDisplayedData();
			else
				acomm.SetDisplayedData(tgrid.ActiveRow);
		}

		private void handleActiveCommentsControlAction(Guid commentGuid, ActiveCommentsControl.CommentAction action)
		{
			if (tgrid.ActiveRow == null)
				return;
			if (action == ActiveCommentsControl.CommentAction.Delete)
				tgrid.ActiveRow.DeleteComments(commentGuid);
			else
				tgrid.ActiveRow.EditComment();
			doUpdateActiveCommentsControl();
		}

		#endregion

		#region Commands

		/// <summary>The minor-version tracking commands and their handlers, in menu order.</summary>
		private Dictionary<string, CommandBinding.CommandHandler> minVersionTrackingCommands => new Dictionary<string, CommandBinding.CommandHandler>
		{
			[AppCommands.MinVersionTrackingOff] = onRemoveMinVersionTracking,
			[AppCommands.MinVersionTrackingLastReceived] = onSetVersionTrackingLastReceived,
			[AppCommands.MinVersionTrackingLastDelivered] = onSetMinVersionTrackingLastDelivery,
			[AppCommands.MinVersionTrackingLastInsertedMatch] = onSetMinVersionTrackingLastInsertedMatch,
			[AppCommands.MinVersionTrackingCustomMinor] = onSetVersionTrackingCustom,
			[AppCommands.MinVersionTrackingToggle] = onToggleMinVersionTracking,
			[AppCommands.MinVersionTrackingExportChangesToWord] = onExportChangesToWord,
		};

		private void addMinVersionTrackingCommands()
		{
			foreach (var command in minVersionTrackingCommands)
				addCommandBindingWithHandler(command.Key, command.Value, false);
		}

		private void disableAllMinVersionTrackingCommands()
		{
			foreach (string id in minVersionTrackingCommands.Keys)
				safeSetEnabledCommandBinding(id, false);
		}

		private bool onToggleMinVersionTracking()
		{
			return currentMinVersionTrackBase == MinorVersionTrackBases.None
				? onSetMinVersionTrackingLastInsertedMatch()
				: onRemoveMinVersionTracking();
		}

		private bool onLockUnlockSegments()
		{
			if (tgrid.RowCount == 0 || tgrid.ActiveRowNum < 0)
				return true;
			FlushAllEditedData();
			// The selected rows, or the active row, take the opposite of the active row's lock.
			int[] rows = tgrid.Sel1.EmptySelection ? new[] { tgrid.ActiveRowNum } : GetSelectedRowIndexes();
			bool lockThem = !Document.Accessor[tgrid.ActiveRowNum].Decoration.Locked;
			foreach (int row in rows)
				Document.Accessor.SetLocked(row, lockThem);
			ForceUpdateFullView();
			return true;
		}

		private bool onRowHistorySelected()
		{
			if (tgrid.RowCount == 0 || tgrid.ActiveRowNum < 0)
				return true;
			tgrid.FlushRow(tgrid.ActiveRowNum);
			int rowIdx = tgrid.ActiveRowNum;
			List<TranslationRow> history = Document.Accessor.GetRowVersionHistory(rowIdx);
			MajorVersionInfo version = Document.Accessor.DocVersion;
			using (var form = new RowHistoryForm(history, version?.MajorVersion ?? 0, version?.CurrentMinorVersion ?? 0,
				version?.GetCurrentMajorVersionCreationTime(), version?.GetCreatorUser()))
			{
				form.restoreVersionEvent += tr =>
				{
					// The chosen version's target comes back into the row.
					Document.Accessor.SetTargetEvenIfLocked(rowIdx, tr.Target);
					ForceUpdateFullView();
				};
				form.ShowDialog(this);
			}
			return true;
		}

		private bool onRevertOldVersion()
		{
			// The user picks the minor version the document goes back to.
			using (var dlg = new MinorVersionsForm())
			{
				dlg.Document = Document;
				if (dlg.ShowDialog(this) != System.Windows.Forms.DialogResult.OK || dlg.SelectedMinorVersion < 0)
					return true;
				FlushAllEditedData();
				Document.RevertToMinorVersion(dlg.SelectedMinorVersion);
			}
			ForceUpdateFullView();
			return true;
		}

		/// <summary>The source the hits in the results list were looked up for: the row of the last lookup, else the active row.</summary>
		public Segment ActiveSourceSegment => lookupRow != null ? lookupRow.Source : ActiveRow?.Source;

		/// <summary>Looks the active row up again (the results list asks for it when its resources change).</summary>
		public void DoScanSegment() => doScanSegment();

		/// <summary>Termbase hits looked up again after an entry was edited (120's TermbaseServices): the results list shows them in place of the same hits.</summary>
		public void UpdateTBHits(TBHit[] tbHits) => transResultControl.UpdateTBHits(tbHits);

		/// <summary>The view's document stops without saving (its data could not be kept).</summary>
		public bool EmergencyClose { get; set; }

		private void hs(EventArgs e) => base.OnSizeChanged(e);

		/// <summary>The last version received by the user's role: a server delivery to it, else a local delivery handed off to it.</summary>
		private int getLastReceivedOrSimilarVersion()
		{
			int v = getLastMinorWithLabel(m => m.Details is MinorVersionDetailsServerDelivery && isReceivedByUserRole(m), null);
			if (v == -1)
				v = getLastMinorWithLabel(m => m.Details is MinorVersionDetailsDelivery && isHandedOffToUserRole(m), MinorCreationReason.AfterReceivingDelivery);
			return v;
		}

		/// <summary>The last version the user's role delivered: a server delivery from it, else a local delivery it made.</summary>
		private int getLastDeliveryOrSimilarVersion()
		{
			int v = getLastMinorWithLabel(m => m.Details is MinorVersionDetailsServerDelivery && isDeliveredByUserRole(m), null);
			if (v == -1)
				v = getLastMinorWithLabel(m => m.Details is MinorVersionDetailsDelivery, MinorCreationReason.CreateDelivery);
			return v;
		}

		private void onEditTMEntyChangeCommited(TMEntry oldEntry, TMEntry newEntry)
		{
			// The edited entry's hit is looked up again.
			doScanSegment();
		}

		#endregion
	}
}
