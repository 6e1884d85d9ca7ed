using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;
using RentaZo.ApplicationFramework.Docking;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.Termbase.TBAddin;
using TranslationMemoryManager = RentaZo.TranslationMemory.ProjectTMManager;

namespace RentaZo.Translation.Legacy
{
	/// <summary>
	/// Event and command handlers of 177's older TranslationControl that stand in none of its files, written from the
	/// subscriptions and bindings in its files (TranslationControl.cs, .2.cs) on the helpers its files hold
	/// (doScanIfAuto, updateStatusBars, updateStatusBarEditorFields, UpdateCommandUI, onUndoRedoListChanged ...).
	/// </summary>
	public partial class TranslationControl
	{
		#region Grid events
		// A new row became active: the status bar shows it and the results pane is filled for it when lookups run on
		// their own.
		private void onRowEnter(int oldRowNum)
		{
			updateStatusBars();
			doScanIfAuto();
			UpdateCommandUI();
		}

		private void onForceSaveActiveRow()
		{
			tgrid.FlushAllEditedData();
		}

		private void onForceFlushFromData()
		{
			tgrid.FlushAllEditedData();
		}

		// The grid leaves keys it does not handle itself to the control; none of them is a command here.
		private bool onGridNavigationKey(KeyEventArgs e)
		{
			return false;
		}

		private void onPosFormatChanged()
		{
			updateStatusBarEditorFields();
			UpdateCommandUI();
		}

		private void onSelectionChanged()
		{
			UpdateCommandUI();
		}

		private void onColumnChanged()
		{
			UpdateCommandUI();
		}

		private void onTargetUndoRedoChanged(int row)
		{
			onUndoRedoListChanged();
		}

		private void onRowStateChangedToEdited()
		{
			updateStatusBars();
		}

		// Escape in a cell hands the focus back to the active row's target.
		private void onTGridEscPressed()
		{
			tgrid.FocusActiveRow();
		}
		#endregion

		#region Panes
		// The pane under the mouse is the one the mouse wheel scrolls.
		private void onMouseOverControl(Control control)
		{
			controlToScroll = control;
		}

		// The status bar's insert/overwrite field switches the mode when clicked.
		private void onStatusStripItemInsOvrClick(object sender, EventArgs e)
		{
			OverwriteMode = !OverwriteMode;
		}

		private bool onToggleInsert()
		{
			OverwriteMode = !OverwriteMode;
			return true;
		}

		private void doSetOverwriteMode(bool value)
		{
			overwriteMode = value;
			updateStatusBarEditorFields();
		}
		#endregion
		#region Panels and docking
		// The results pane fills its panel.
		private void pnlResults_SizeChanged(object sender, EventArgs e)
		{
			tres.Bounds = pnlResults.ClientRectangle;
		}

		// The filter bar keeps its height across the top of its panel, the grid takes the rest below it (the
		// designer's 8-pixel margins).
		private void pnlFilterGrid_SizeChanged(object sender, EventArgs e)
		{
			Size area = pnlFilterGrid.ClientSize;
			tfilter.Bounds = new Rectangle(8, 8, Math.Max(0, area.Width - 16), tfilter.Height);
			int gridTop = tfilter.Bottom + 4;
			tgrid.Bounds = new Rectangle(8, gridTop, Math.Max(0, area.Width - 16), Math.Max(0, area.Height - gridTop - 8));
		}

		// The docking content that holds the preview pane (kept until the layout changes).
		private Content findPreviewContent()
		{
			if (cachePreviewContent != null || dockingManager == null)
				return cachePreviewContent;
			foreach (Content content in dockingManager.Contents)
			{
				if (content.Control == tprev)
				{
					cachePreviewContent = content;
					break;
				}
			}
			return cachePreviewContent;
		}

		private void ShowPreview(bool show)
		{
			Content preview = findPreviewContent();
			if (preview == null)
				return;
			if (show)
				dockingManager.ShowAllContents();
			else
				dockingManager.HideContent(preview);
		}

		// Of the docked panes only the preview may be closed.
		private void dockingManager_ContentHiding(Content c, CancelEventArgs cea)
		{
			if (c != findPreviewContent())
				cea.Cancel = true;
		}

		// A pane was closed or the layout changed: the preview menu item follows, and the cached preview content
		// is looked up again after a layout change.
		private void dockingManager_ContentHidden(Content c, EventArgs cea) => refreshAfterLayoutChange(false);

		private void dockLayoutManager_LayoutChanged(object sender, EventArgs e) => refreshAfterLayoutChange(true);

		private void refreshAfterLayoutChange(bool contentsReplaced)
		{
			if (contentsReplaced)
				cachePreviewContent = null;
			updateShowPreviewMenuState();
			UpdateCommandUI();
		}

		private bool handleResetCurrentLayout() => runOnLayouts(m => m.ResetCurrentLayout());

		private bool onSwitchToNextLayout() => runOnLayouts(m => m.SwitchToNextLayout());

		private bool runOnLayouts(Action<DockLayoutManager> action)
		{
			if (dockLayoutManager != null)
				action(dockLayoutManager);
			return true;
		}
		#endregion
		#region Rows
		/// <summary>The rows selected in the grid.</summary>
		internal int[] GetSelectedRowIndexes()
		{
			return tgrid.Sel1.SelectedRowIndexes();
		}

		/// <summary>Hands the grid's edited rows on to the document.</summary>
		internal void FlushAllEditedData()
		{
			tgrid.FlushAllEditedData();
		}

		// A hit shortcut (1 for the first hit in the results pane ...) inserts that hit into the active row's target.
		private void onInsertionShortcut(int shortcutNum)
		{
			if (tgrid.ActiveRowNum == -1 || !Document.DataAccessor.IsTargetEditable(tgrid.ActiveRowNum))
				return;
			int hitIndex = shortcutNum - 1;
			if (tres.TranslationHits == null || hitIndex < 0 || hitIndex >= tres.TranslationHits.Count)
				return;
			onHitRowInsert(tres.TranslationHits[hitIndex], TranslationState.Edited, false, false);
		}

		// Once a lookup has run for more than a second, the hits that arrive from then on are shown as they come.
		private void onDiligentTimerTick(object sender, EventArgs e)
		{
			if (closing || showNewIncomingHits || millisecCountAtLookupStart == 0)
				return;
			long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			if (now - millisecCountAtLookupStart > 1000)
			{
				showNewIncomingHits = true;
				tres.UpdateResultsControl();
			}
		}
		#endregion

		#region Source editing and locking
		// The active row's source becomes editable in the grid.
		private bool onEditSource()
		{
			if (tgrid.ActiveRowNum == -1 || dataBinder == null)
				return true;
			tgrid.FlushAllEditedData();
			dataBinder.EditSourceMode = true;
			tgrid.RefreshRow(tgrid.ActiveRow);
			UpdateCommandUI();
			return true;
		}

		private void doExitEditSourceMode()
		{
			tgrid.FlushAllEditedData();
			tgrid.ExitEditSourceMode();
			dataBinder.EditSourceMode = false;
			UpdateCommandUI();
		}

		// The active row's source goes back to its imported text.
		private bool onRevertSource()
		{
			int row = tgrid.ActiveRowNum;
			if (row == -1 || !Document.DataAccessor.IsSourceEdited(row))
				return true;
			tgrid.FlushAllEditedData();
			Document.DataAccessor.RevertSource(row);
			ForceUpdateView();
			return true;
		}

		// The selected rows (or the active one) are locked when the first of them is unlocked, unlocked otherwise.
		private bool onLockUnlockSegments()
		{
			int[] rows = GetSelectedRowIndexes();
			if (rows == null || rows.Length == 0)
				rows = tgrid.ActiveRowNum == -1 ? new int[0] : new[] { tgrid.ActiveRowNum };
			if (rows.Length == 0)
				return true;
			setRowsLocked(rows, !Document.DataAccessor.GetLocked(rows[0]));
			return true;
		}

		private bool onLockSpecial()
		{
			return setSelectedRowsLocked(true);
		}

		private bool onUnlockSpecial()
		{
			return setSelectedRowsLocked(false);
		}

		private bool setSelectedRowsLocked(bool locked)
		{
			int[] rows = GetSelectedRowIndexes();
			if (rows != null && rows.Length > 0)
				setRowsLocked(rows, locked);
			return true;
		}

		private void setRowsLocked(int[] rows, bool locked)
		{
			tgrid.FlushAllEditedData();
			foreach (int row in rows)
				Document.DataAccessor.SetLocked(row, locked);
			ForceUpdateView();
			UpdateCommandUI();
		}
		#endregion
		#region Called by the results pane and the other translation controls
		/// <summary>Looks the active row up now (the results pane's rescan).</summary>
		internal void DoScanSegment()
		{
			doScanSegment();
		}

		// A highlight double-clicked in the grid: when it is in the active row, the row is looked up again, so that
		// the hit behind the highlight is in the results pane.
		private void onHighlightDoubleClick(int row, int HL, int combinedTextPos)
		{
			if (row != tgrid.ActiveRowNum)
				return;
			DoScanSegment();
		}

		/// <summary>The active hit changed in the results pane: the hit commands follow.</summary>
		internal void UpdateTranslationHitsCommandStates()
		{
			UpdateCommandUI();
		}

		/// <summary>The user's "pin the edited segment to the middle" setting changed (in any translation control).</summary>
		internal void UpdatePinTMState()
		{
			bool pinned = UserApplicationData.Instance.PinEditedSegmentToTheMiddle;
			tgrid.PinTM = pinned;
			if (commandBindingTable["PinEditedSegmentToTheMiddle"] != null)
				commandBindingTable["PinEditedSegmentToTheMiddle"].IsChecked = pinned;
		}
		#endregion
		#region The active row's information
		// The older row kept the inserted hit's match rate (and whether several hits matched equally) until the grid
		// flushed it into the document; here the document's row takes them at once and the grid row is drawn again.
		private void setActiveRowInfo(int matchRate, bool multiple)
		{
			updateActiveRowData((accessor, row) =>
			{
				accessor.SetMatchRate(row, matchRate);
				accessor.SetMultipleExactMatches(row, multiple);
			});
		}

		// Likewise for the state an inserted hit gives the row (not confirmed: edited, pre-translated, machine
		// translated ...) and whether it came from machine translation; the older document keeps no proofread mark for
		// a row that is not confirmed, so the proofread flag of the hit is not stored.
		private void setActiveRowInfo(TranslationState state, bool fromMT, bool proofread)
		{
			updateActiveRowData((accessor, row) =>
			{
				accessor.SetTranslationStateNotConfirmed(row, state);
				accessor.SetMachineTranslated(row, fromMT);
			});
		}

		private void updateActiveRowData(Action<CollectionAccessor, int> update)
		{
			if (tgrid.ActiveRowNum < 0)
				return;
			update(Document.DataAccessor, tgrid.ActiveRowNum);
			tgrid.RefreshRow(tgrid.ActiveRow);
		}

		// The document's row holds the errors and warnings just checked; the grid row shows them when drawn again.
		private void redrawActiveRowErrors(SegmentInfoCollection errors, SegmentInfoCollection warnings)
		{
			if (tgrid.ActiveRow != null)
				tgrid.RefreshRow(tgrid.ActiveRow);
		}
		#endregion
		#region Lookups reporting from their threads
		// The lookups report from their own threads; the control is updated on its own thread, and not at all once it
		// is closing or gone.
		private void onViewThread(Action action)
		{
			if (closing || IsDisposed)
				return;
			if (InvokeRequired)
				BeginInvoke(action);
			else
				action();
		}

		private void onLookupErrorInBackground(Exception e)
		{
			onViewThread(() => addLookupError(e));
		}

		private void onMTLookupStartedInBackground(object sender, EventArgs e)
		{
			onViewThread(() =>
			{
				mtAsyncLookupInProgress = true;
				setTranslationHitsWorkingState();
			});
		}

		private void onMTHitReadyInBackground(MachineTranslatableHit mth, int lookupSessionId)
		{
			onViewThread(() => doCacheOrShowHits(mth, lookupSessionId));
		}

		private void onMTLookupEndedInBackground(int lookupSessionId)
		{
			onViewThread(() =>
			{
				mtAsyncLookupInProgress = false;
				setTranslationHitsWorkingState();
				lookupFinished(lookupSessionId, LookupResultType.MachineTranslation);
			});
		}

		private void onTBAddinLookupStartedInBackground(object sender, EventArgs e)
		{
			onViewThread(() =>
			{
				tbaddinAsyncLookupInProgress = true;
				setTranslationHitsWorkingState();
			});
		}

		private void onTBAddinHitReadyInBackground(TerminologyHit[] termHits, int lookupSessionId)
		{
			onViewThread(() => doCacheOrShowHits(termHits, lookupSessionId));
		}

		private void onTBAddinLookupEndedInBackground(int lookupSessionId)
		{
			onViewThread(() =>
			{
				tbaddinAsyncLookupInProgress = false;
				setTranslationHitsWorkingState();
			});
		}
		#endregion
		#region Placed on its tab page
		// Once the control stands on its tab page, the lookups report to it: the translation environment's
		// non-translatable and VeldeVik lookups, the MT manager (which also follows the TM lookups) and the TB add-ins.
		// Their counterparts (unregisterTranslationEnvEvents, unregisterMTEvents, unregisterTBAddinEvents) take them
		// away again when the control is disposed.
		private void createdOnTabPage(object sender, EventArgs e)
		{
			if (Document != null && Document.TranslationEnv != null)
			{
				if (Document.TranslationEnv.NonTranslatableManager != null)
					Document.TranslationEnv.NonTranslatableManager.LookupError += onLookupErrorInBackground;
				if (Document.TranslationEnv.VeldeViklationManager != null)
					Document.TranslationEnv.VeldeViklationManager.LookupError += onLookupErrorInBackground;
				TranslationMemoryManager.Instance.HitReady += MTManager.Instance.TMHitReady;
				TranslationMemoryManager.Instance.LookupEnded += MTManager.Instance.TMLookupEnded;
			}
			MTManager.Instance.MTLookupStarted += onMTLookupStartedInBackground;
			MTManager.Instance.MTHitReady += onMTHitReadyInBackground;
			MTManager.Instance.MTLookupEnded += onMTLookupEndedInBackground;
			MTManager.Instance.LookupError += onLookupErrorInBackground;
			TBAddinManager.Instance.LookupStarted += onTBAddinLookupStartedInBackground;
			TBAddinManager.Instance.HitsReady += onTBAddinHitReadyInBackground;
			TBAddinManager.Instance.LookupEnded += onTBAddinLookupEndedInBackground;
			TBAddinManager.Instance.LookupError += onLookupErrorInBackground;
			// None of the control's files calls the counterparts; they run when the control goes.
			Disposed += (s, a) =>
			{
				unregisterTranslationEnvEvents();
				unregisterMTEvents();
				unregisterTBAddinEvents();
			};
		}
		#endregion
	}
}
