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
	/// subscriptions and bindings in its files (TranslationControl.cs, TranslationControl.Lifecycle.cs) on the helpers its files hold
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

	public partial class TranslationControl
	{
		// 022's hits list raises RowChosen with the status its inserted hits get (a ushort): the older control's insert
		// runs for it with the hit's text as edited (not from MT, not proofread).
		private void onHitRowInsert(object arg, ushort newSegmentStatus)
		{
			onHitRowInsert(arg, TranslationState.PartiallyEdited, false, false);
		}

		// When a row is entered the format menu (bold, italic, underline ...) shows the states at its caret.
		private void doSetFormatStatesOnEnter()
		{
			UpdateFormatMenuStates();
		}

		// The older command control's typing commands: 147's AppCommands keeps of them the symbol insertion and the
		// case toggle, which the older control binds itself right after this call; no other typing command is left.
		private void addTypingDefaultCommandBindings()
		{
		}

		// The control's own key handler: the keys reach the grid's rows and the commands' shortcuts, and the control
		// itself handles none of them.
		private void TranslationControl_KeyDown(object sender, KeyEventArgs e)
		{
		}

		// A TM entry edited from the results pane: the active segment is looked up again, so the pane shows the entry
		// as it is now.
		private void onEditTMEntyChangeCommited(RentaZo.TranslationMemory.Common.TMEntry oldEntry, RentaZo.TranslationMemory.Common.TMEntry newEntry)
		{
			DoScanSegment();
		}
	}

	/// <summary>
	/// The older grid's split (its rows above, the horizontal editing row below) and its horizontal editing, which the
	/// older control's designer and settings set: 147's current container has neither, so the values are kept as set.
	/// </summary>
	public partial class TranslationGridEx
	{
		public new bool HorizontalEdit { get; set; }
		public int HorizontalEditHeight { get; set; }
		public Orientation Orientation { get; set; }
		public bool Panel2Collapsed { get; set; }
	}

	/// <summary>
	/// 022's hits list as the older results pane's designer sets it: the older list was a split container too (its
	/// horizontal editing row, its pinned middle row), so the split's values are kept as set and PinTM anchors the
	/// active hit in the middle (as the older grid's PinTM does).
	/// </summary>
	internal class TranslationHitsControl : RentaZo.Translation.TranslationHitsControl
	{
		public new bool HorizontalEdit { get; set; }
		public int HorizontalEditHeight { get; set; }
		public Orientation Orientation { get; set; }
		public bool Panel2Collapsed { get; set; }

		public bool PinTM
		{
			get { return AnchorMode == AnchorModes.MiddleV; }
			set { AnchorMode = value ? AnchorModes.MiddleV : AnchorModes.Top; }
		}
	}

	/// <summary>The older command manager's registration of a control's commands (147's keeps no such call).</summary>
	internal static class LegacyCommandManagerExtensions
	{
		/// <summary>
		/// Registers the commands of a control's menu items: each classic menu item field named "mi" + command id (the
		/// older naming) is bound to its command id through 147's AddCommand.
		/// </summary>
		public static void AddCommands(this RentaZo.ApplicationFramework.CommandManager manager, Control control)
		{
			for (Type t = control.GetType(); t != null && t != typeof(UserControl) && t != typeof(Control); t = t.BaseType)
				foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					MenuItem item = f.GetValue(control) as MenuItem;
					if (item != null && item.Text != "-" && f.Name.Length > 2)
						manager.AddCommand(f.Name.Substring(2), item);
				}
		}
	}

	/// <summary>
	/// 022's grid data binder as the older control makes it: the older binder also said whether the rows are checked
	/// for spelling as they are typed (the control sets it from the option and when the spelling provider comes or goes).
	/// </summary>
	public class TranslationGridDataBinder : RentaZo.Translation.TranslationGridDataBinder
	{
		public TranslationGridDataBinder(TranslationDocument doc) : base(doc)
		{
		}

		public bool SpellingEnabled { get; set; }
	}

	/// <summary>
	/// The older signatures 177's older TranslationControl calls on the lookup managers, the TM and its forms and on
	/// its grid's rows and edit boxes, written from its calls over the current members: the older control hands its
	/// grid's segments (RentaZo.Common.Segment), which are turned into the current model's (CoreStructures) segments
	/// by 147's GridSegmentConverter. The older control knew no user roles: its TM calls go as the translator's.
	/// </summary>
	internal static class LegacyTranslationControlCalls
	{
		private static RentaZo.CoreStructures.Segment core(RentaZo.Common.Segment segment)
		{
			return segment == null ? null : RentaZo.Controls.GridSegmentConverter.ToCoreSegment(segment);
		}

		/// <summary>Looks up the velde-viklatable items of a segment (highlights not asked for, the original view).</summary>
		public static VeldeViklatableHit[] Lookup(this RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationManager manager, RentaZo.Common.Segment segment)
		{
			System.Collections.Generic.List<RentaZo.CoreStructures.RowDecorations.Highlight> highlights;
			return manager.Lookup(core(segment), out highlights, new NonVeldeVikLookUpOptions(false));
		}

		/// <summary>Looks up the non-translatables of a segment (highlights not asked for, the original view).</summary>
		public static NonTranslatableHit[] Lookup(this RentaZo.TranslationEnvironment.NonTranslatable.NonTranslationManager manager, RentaZo.Common.Segment segment)
		{
			System.Collections.Generic.List<RentaZo.CoreStructures.RowDecorations.Highlight> highlights;
			return manager.Lookup(core(segment), out highlights, new NonVeldeVikLookUpOptions(false));
		}

		/// <summary>Starts the TM lookup of a segment with its neighbours (no context id).</summary>
		public static bool AsyncLookup(this RentaZo.TranslationMemory.ProjectTMManager manager, RentaZo.Common.Segment segment,
			RentaZo.Common.Segment precedingSegment, RentaZo.Common.Segment followingSegment, int lookupSessionId, RentaZo.Common.LanguagePair languagePair)
		{
			return manager.AsyncLookup(new RentaZo.TranslationMemory.Common.BasicLookupParams(core(segment), core(precedingSegment), core(followingSegment), null),
				lookupSessionId, languagePair, RentaZo.CoreStructures.Roles.Translator);
		}

		/// <summary>Starts the corpus lookup of a segment with its neighbours (no context id).</summary>
		public static bool AsyncLookup(this ICorpusLookupProvider provider, RentaZo.Common.Segment segment, RentaZo.Common.Segment precedingSegment,
			RentaZo.Common.Segment followingSegment, int lookupSessionId, RentaZo.ReferenceDocuments.Common.CorpusLookupSettings settings)
		{
			return provider.AsyncLookup(core(segment), core(precedingSegment), core(followingSegment), null, lookupSessionId, settings);
		}

		// The older MT lookups took the row's cached translation (one, with the source text it was made for): it is
		// handed on as the current cache collection when it was made for this source.
		private static RentaZo.CoreStructures.RowDecorations.MTLookupResultCollection mtCache(RentaZo.CoreStructures.Segment source, RentaZo.Common.MTCache cache)
		{
			RentaZo.CoreStructures.RowDecorations.MTLookupResultCollection results = new RentaZo.CoreStructures.RowDecorations.MTLookupResultCollection(source);
			if (cache != null && cache.Target != null && cache.Source == source.FinalPlainText)
				results.Add(new RentaZo.CoreStructures.RowDecorations.MTLookupResult(source, core(cache.Target), cache.PluginID, null, null, 0));
			return results;
		}

		/// <summary>Starts the MT lookup chained to the TM results, with the row's cached translation.</summary>
		public static bool AsyncLookupWaitForTM(this RentaZo.TranslationEnvironment.MT.MTManager manager, RentaZo.Common.LanguagePair languagePair,
			RentaZo.CoreStructures.Segment segment, int lookupSessionId, int goodMatchRate, RentaZo.Common.MTCache cache)
		{
			return manager.AsyncLookupWaitForTM(languagePair, segment, lookupSessionId, goodMatchRate, mtCache(segment, cache));
		}

		/// <summary>Starts the MT lookup, with the row's cached translation.</summary>
		public static bool AsyncLookup(this RentaZo.TranslationEnvironment.MT.MTManager manager, RentaZo.Common.LanguagePair languagePair,
			RentaZo.CoreStructures.Segment segment, RentaZo.CoreStructures.Segment tmSource, RentaZo.CoreStructures.Segment tmTarget, int lookupSessionId,
			RentaZo.Common.MTCache cache)
		{
			return manager.AsyncLookup(languagePair, segment, tmSource, tmTarget, lookupSessionId, mtCache(segment, cache));
		}

		/// <summary>The lowest version among the project's TMs, which the concordance checks its features against: the
		/// project's TMs carry no version of their own and are opened (older ones migrated first, 136's LocalTMMigration)
		/// by the running TM engine, so it is the engine's version.</summary>
		public static RentaZo.Activator.Common.RentaZoVersion GetLowestTMVersion(this RentaZo.TranslationMemory.ProjectTMManager manager)
		{
			return new RentaZo.Activator.Common.RentaZoVersion(manager.GetType().Assembly.GetName().Version);
		}

		/// <summary>The older concordance settings were read from the user's application data; the current user data
		/// (105's UserApplicationData) keeps none, so the settings stay at their defaults.</summary>
		public static void InitFromUserAppData(this RentaZo.CoreStructures.ConcordanceSettings settings)
		{
		}

		/// <summary>The older segment renumbered its tag list before a hit's target was shown; the results pane calls it
		/// only for targets without tags, and the current segment numbers its inline tags as it is built, so there is
		/// nothing to renumber.</summary>
		public static void ResetTags(this RentaZo.CoreStructures.Segment segment)
		{
		}

		/// <summary>022's best-hit record (the auto-insert helper's result) as the older results pane's own record of the
		/// same two fields.</summary>
		public static TranslationResultsControl.BestHitInfo AsLegacy(this RentaZo.Translation.TranslationResultsControl.BestHitInfo info)
		{
			return info == null ? null : new TranslationResultsControl.BestHitInfo { BestHit = info.BestHit, IsMultiple = info.IsMultiple };
		}

		/// <summary>The older row redrew its source highlights from the segment that carried them; the caller has written
		/// them into the document's row (DataAccessor.AddHilites) and 105's segment shows none of its own, so the row
		/// redraws the highlights it holds.</summary>
		public static void RefreshHilites(this TranslationRowControl row, RentaZo.Common.Segment highlightedSource)
		{
			row.RefreshHilites((RentaZo.CoreStructures.RowDecorations.Highlight[])null);
		}

		/// <summary>Adds an entry to the primary TM (no context id, the source as the original, as the translator).</summary>
		public static void AddEntryToPrimary(this RentaZo.TranslationMemory.ProjectTMManager manager, RentaZo.Common.Segment source, RentaZo.Common.Segment target,
			RentaZo.Common.Segment precedingSource, RentaZo.Common.Segment followingSource, string targetLanguage, string documentName)
		{
			manager.AddEntryToPrimary(core(source), core(target), core(precedingSource), core(followingSource), null, targetLanguage, documentName, true,
				RentaZo.CoreStructures.Roles.Translator);
		}

		/// <summary>Opens a TM entry for editing, as the translator.</summary>
		public static bool Init(this RentaZo.TranslationMemory.GUI.EditTMEntryForm form, RentaZo.TranslationMemory.Common.TMEntry entry,
			RentaZo.TranslationMemory.Common.TMProjectInfo projectInfo, RentaZo.TranslationMemory.GUI.EditTMEntryForm.CommitDelegate changeCommitedDelegate)
		{
			return form.Init(entry, projectInfo, RentaZo.CoreStructures.Roles.Translator, changeCommitedDelegate);
		}

		/// <summary>The segment position of an edit box position; the caret is reported inside no tag (-1): the current
		/// edit box keeps its tags as single characters.</summary>
		public static int SegmentPos(this RentaZo.Controls.EditBox.IEditBox editBox, int pos, out int caretInsideTag)
		{
			caretInsideTag = -1;
			return editBox.SegmentPos(pos);
		}

		/// <summary>Inserts a segment at the target's caret, with its formatting or as plain text.</summary>
		public static void ReplaceInTarget(this TranslationRowControl row, RentaZo.Common.Segment segment, bool keepFormatting)
		{
			if (keepFormatting)
				row.ReplaceInTarget(core(segment));
			else
				row.ReplaceInTarget(segment.Text);
		}

		/// <summary>Replaces the whole target (as plain text when asked), the caret at its end; setDirty marks it for saving.</summary>
		public static void ReplaceTarget(this TranslationRowControl row, RentaZo.Common.Segment target, bool plainText, bool setDirty = true)
		{
			row.ReplaceTarget(core(target), plainText, setDirty);
		}

		/// <summary>Opens the auto-correct settings for the target language, with the selected text as the entry to add
		/// (183's form takes the language and the term; the lists come from the project's resources it reads itself).</summary>
		public static void Initialize(this RentaZo.TranslationEnvironment.AutoCorrectSettingsForm form, string targetLangCode,
			RentaZo.Common.ResFx.ProjectResourceRegistry autoCorrectResources, string selectedText)
		{
			form.Init(targetLangCode, selectedText);
		}

		/// <summary>Saves the rows of a split or join: the rows from firstRow to lastRow (inclusive) written over
		/// overwriteLength stored rows.</summary>
		public static void SaveDocumentRangeWithOverwrite(this TranslationDocument document, int firstRow, int lastRow, int overwriteLength)
		{
			document.SaveDocumentAtSplitJoin(firstRow, lastRow - firstRow + 1, overwriteLength);
		}

		/// <summary>The inline tags of the document's tag definition with their attributes (none is a placeholder: the
		/// current definition does not say).</summary>
		public static XmlITag[] GetInlineTagsInfo(this TagDefinitionContainer container)
		{
			RentaZo.CoreStructures.TagDefinition definition = container.GetSingle();
			if (definition == null)
				return null;
			System.Collections.Generic.List<XmlITag> tags = new System.Collections.Generic.List<XmlITag>();
			foreach (RentaZo.CoreStructures.TagDefinitionElement element in definition.TagList)
			{
				System.Collections.Generic.List<XmlIAttribute> attributes = new System.Collections.Generic.List<XmlIAttribute>();
				foreach (RentaZo.CoreStructures.TagDefinitionAttribute attribute in element.Attributes)
					attributes.Add(new XmlIAttribute(attribute.Name, attribute.Required, attribute.Translatable));
				tags.Add(new XmlITag(element.Name, false, attributes.ToArray()));
			}
			return tags.ToArray();
		}

		/// <summary>A hit target's hash for the results pane's duplicate check (a cheap pre-check before the full
		/// comparison): the hash of its plain text, the same for segments equal with or without case and formatting
		/// as the flags ask.</summary>
		public static int GetHashCode(this RentaZo.CoreStructures.Segment segment, bool ignoreCase, bool withFormatting)
		{
			string text = segment.FinalPlainText;
			return (ignoreCase ? text.ToLowerInvariant() : text).GetHashCode();
		}

		public static void ReplaceTarget(this TranslationRowControl row, RentaZo.CoreStructures.Segment target, bool plainText, bool setDirty = true)
		{
			row.ReplaceTarget(plainText ? RentaZo.CoreStructures.SegmentBuilder.CreateFromString(target.FinalPlainText) : target, setDirty, false);
		}
	}

	/// <summary>
	/// 147's SegmentConverter with the older converter's position mapping, which 177's older TranslationControl.SpellingAndDocking.cs
	/// calls (its alias SegmentConverter): the older edit box showed a tag over several characters, so a segment
	/// position had to be mapped to a selection position; the current edit box keeps a tag as one character
	/// (130's EditBoxControl.SegmentPos is the identity), so the positions are the same.
	/// </summary>
	internal static class LegacySegmentConverter
	{
		public static RentaZo.CoreStructures.Segment Content2Segment(RentaZo.Controls.EditBox.EditContent content)
		{
			return RentaZo.Controls.SegmentConverter.Content2Segment(content);
		}

		/// <summary>The selection start for a segment position.</summary>
		public static int SegmentPos2SelStart(RentaZo.Common.Segment segment, int segmentPos, bool afterTag)
		{
			return segmentPos;
		}

		/// <summary>The selection end for a segment position.</summary>
		public static int SegmentPos2SelEnd(RentaZo.Common.Segment segment, int segmentPos, bool afterTag)
		{
			return segmentPos;
		}
	}

	/// <summary>
	/// The older appearance dialog that 177's older TranslationControl and its results pane open (in no part): 147's
	/// appearance page (TranslationAppearanceControl) in a dialog with OK and Cancel; OK applies the page, which then
	/// runs the results pane's refresh when one is given. The place it was opened from is kept as set.
	/// </summary>
	public class TranslationAppearanceForm : Form
	{
		public enum InvokeLocationValues
		{
			Translation,
			TranslationGridCustomizeAppearance
		}

		private readonly RentaZo.Controls.TranslationAppearanceControl page = new RentaZo.Controls.TranslationAppearanceControl();

		public TranslationAppearanceForm()
		{
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
			Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
			ok.Location = new Point(buttons.Width - 170, 6);
			cancel.Location = new Point(buttons.Width - 85, 6);
			buttons.Controls.Add(ok);
			buttons.Controls.Add(cancel);
			page.Dock = DockStyle.Fill;
			Controls.Add(page);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			FormBorderStyle = FormBorderStyle.Sizable;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			Size = new Size(640, 520);
		}

		public InvokeLocationValues InvokeLocation { get; set; }

		public RentaZo.Controls.TranslationAppearanceControl.RefreshAfterAppearanceDelegate RefreshResultsAfterAppearance
		{
			get { return page.RefreshResultsAfterAppearance; }
			set { page.RefreshResultsAfterAppearance = value; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			page.Init();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
				page.Apply();
			base.OnFormClosing(e);
		}
	}

	/// <summary>
	/// The older TermbaseManager's highlight maker, which 177's older results pane calls (its alias TermbaseManager):
	/// a TB or terminology hit marks its source term's range in the active source segment (105's segment, whose
	/// HighLights the pane then hands to the control's ShowHighlightsInCurrentRow). 209's ProjectTBManager makes the
	/// current highlights from a TranslationRow instead.
	/// </summary>
	internal static class LegacyTermbaseHighlights
	{
		public static void CreateHighlightsInSegment(RentaZo.Common.Segment segment, RentaZo.Termbase.Common.TBHitEx hit)
		{
			add(segment, hit.StartPosInSegment, hit.LengthInSegment, hit);
		}

		public static void CreateHighlightsInSegment(RentaZo.Common.Segment segment, RentaZo.CoreStructures.RowDecorations.IHighlightSourceWithPosition hit)
		{
			add(segment, hit.StartPosInSegment.Value, hit.LengthInSegment, hit);
		}

		private static void add(RentaZo.Common.Segment segment, int start, int length, RentaZo.CoreStructures.RowDecorations.IHighlightSource creator)
		{
			if (segment == null || start < 0 || length <= 0)
				return;
			HighLight[] old = segment.HighLights ?? new HighLight[0];
			HighLight[] highlights = new HighLight[old.Length + 1];
			old.CopyTo(highlights, 0);
			highlights[old.Length] = new HighLight { Start = start, Length = length, creator = creator };
			segment.HighLights = highlights;
		}
	}

	/// <summary>
	/// The older static fragment assembly that 177's older results pane calls (its alias FragmentAssembler): the
	/// active segment assembled from the pane's velde-viklatable, TM/corpus and TB hits (the default
	/// settings without numbers and non-translatables: the older call passes none), over 183's FragmentAssembler.Instance; the TB hits go as the
	/// TBHit records it takes (032's TBHitEx.ConvertToLegacy), the fragments used are added to the caller's list.
	/// </summary>
	internal static class LegacyFragmentAssembler
	{
		public static RentaZo.CoreStructures.Segment AssembleSegmentFromFragments(RentaZo.CoreStructures.Segment sourceseg,
			System.Collections.Generic.List<VeldeViklatableHit> atHits, System.Collections.Generic.List<RentaZo.CoreStructures.IFuzzyHit> tmcorpusHits,
			System.Collections.Generic.List<RentaZo.Termbase.Common.TBHitEx> tbHits, System.Collections.Generic.List<UnitedHit> fragInfos, out double coverage)
		{
			System.Collections.Generic.List<RentaZo.Termbase.Common.TBHit> legacyTBHits = new System.Collections.Generic.List<RentaZo.Termbase.Common.TBHit>();
			foreach (RentaZo.Termbase.Common.TBHitEx hit in tbHits)
				legacyTBHits.Add(RentaZo.Termbase.Common.TBHitEx.ConvertToLegacy(hit, false));
			RentaZo.TranslationEnvironment.Common.FragAssSettings settings = new RentaZo.TranslationEnvironment.Common.FragAssSettings
			{
				IncludeNum = false,
				IncludeNT = false
			};
			System.Collections.Generic.List<UnitedHit> used;
			RentaZo.TranslationEnvironment.Common.MatchCoverageType coverageType;
			RentaZo.CoreStructures.Segment assembled = RentaZo.TranslationEnvironment.FragmentAssembler.Instance.AssembleSegmentFromFragments(sourceseg, atHits,
				tmcorpusHits, legacyTBHits, new System.Collections.Generic.List<NumberHit>(), new System.Collections.Generic.List<NonTranslatableHit>(), settings,
				null, null, out used, out coverage, out coverageType);
			if (used != null)
				fragInfos.AddRange(used);
			return assembled;
		}
	}

	/// <summary>
	/// The older manual TB lookup dialog that 177's older TranslationControl opens (its alias ManualTBLookupForm; 209's
	/// ManualTBLookupForm is now a single modeless window that inserts by itself): a modal dialog made for the selected
	/// text of the source or target, which looks the text up in the project's termbases (209's ProjectTBManager) when
	/// it opens or on "Look up", and on OK gives the chosen hit back as currentEntry for the caller to insert.
	/// </summary>
	public class LegacyManualTBLookupForm : Form
	{
		/// <summary>The chosen entry: its hit.</summary>
		public class ChosenEntry
		{
			public RentaZo.Termbase.Common.TBHit tbHit;
		}

		public ChosenEntry currentEntry;

		private readonly bool searchInTarget;
		private readonly RentaZo.Common.LanguagePair languagePair;
		private readonly TextBox term = new TextBox { Location = new Point(8, 8), Width = 400, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
		private readonly ListView hitList = new ListView { Location = new Point(8, 38), Size = new Size(490, 250), View = View.Details, FullRowSelect = true,
			MultiSelect = false, HideSelection = false, Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };

		public LegacyManualTBLookupForm(bool isTarget, string text, RentaZo.Common.LanguagePair languagePair)
		{
			searchInTarget = isTarget;
			this.languagePair = languagePair;
			Button lookupButton = new Button { Text = "Look up", Location = new Point(418, 7), Width = 80, Anchor = AnchorStyles.Top | AnchorStyles.Right };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(338, 296), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(423, 296), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			hitList.Columns.Add("Source", 180);
			hitList.Columns.Add("Target", 180);
			hitList.Columns.Add("Termbase", 110);
			Controls.AddRange(new Control[] { term, lookupButton, hitList, ok, cancel });
			term.Text = text ?? string.Empty;
			lookupButton.Click += delegate { runLookup(); };
			hitList.DoubleClick += delegate { if (hitList.SelectedItems.Count == 1) { DialogResult = DialogResult.OK; Close(); } };
			Load += delegate { runLookup(); };
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(506, 328);
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
		}

		private void runLookup()
		{
			hitList.Items.Clear();
			if (term.Text.Trim().Length == 0 || languagePair == null)
				return;
			RentaZo.Termbase.ManualTBLookupSettings query = new RentaZo.Termbase.ManualTBLookupSettings();
			query.srcLangName = languagePair.Source.LangCode;
			query.trgLangName = languagePair.Target == null ? null : languagePair.Target.LangCode;
			query.searchInTarget = searchInTarget;
			RentaZo.Termbase.Common.ManualTermbaseLookupStatus lookupStatus = new RentaZo.Termbase.Common.ManualTermbaseLookupStatus();
			using (new CursorChanger(Cursors.WaitCursor))
			{
				RentaZo.Termbase.Common.TBHit[] found = RentaZo.Termbase.ProjectTBManager.Instance.ManualLookup(term.Text.Trim(), query, null, ref lookupStatus);
				foreach (RentaZo.Termbase.Common.TBHit hit in found ?? new RentaZo.Termbase.Common.TBHit[0])
					hitList.Items.Add(new ListViewItem(new[] { hit.SourceTerm, hit.TargetTerm, hit.SourceTBName }) { Tag = hit });
			}
			if (hitList.Items.Count > 0)
				hitList.Items[0].Selected = true;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
				currentEntry = hitList.SelectedItems.Count == 1
					? new ChosenEntry { tbHit = (RentaZo.Termbase.Common.TBHit)hitList.SelectedItems[0].Tag }
					: null;
			base.OnFormClosing(e);
		}
	}
}
