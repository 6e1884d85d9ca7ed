/*
 * Builds and tears down the translation editing control. The static constructor loads two status
 * icons and starts one 100 ms timer that all instances share. The instance constructor creates the
 * child panes, status bar items and event subscriptions, and Dispose removes those subscriptions
 * and releases the children. When a document is attached, OnDocumentAttached binds the grid,
 * language settings, status items and comment permissions to it. Preference and document refresh
 * notifications arrive in OnHandleUpdateGUIEvent; a preference change that reaches a hidden
 * control is kept in updateNeeded and applied once the control becomes visible.
 */
using RentaZo.ApplicationFramework;
using RentaZo.ApplicationFramework.Docking;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Interfaces;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Editing;
using RentaZo.Controls.PreviewFramework;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.Muse.Common;
using RentaZo.QA;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory;
using RentaZo.Translation.Antidote;
using RentaZo.Translation.ChangeTracking;
using RentaZo.Translation.Progress;
using RentaZo.Translation.Spelling;
using Microsoft.Extensions.DependencyInjection;
using MouseSB;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Translation
{
	public partial class TranslationControl : AddTermEnabledControl, IAntidoteContentSource, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IPreviewGuiContext, ISB, IChangeTrackerControl, ITranslationContext
	{
		/// <summary>
		/// If this is true, the cell is completely empty, and the first character inserted should be
		/// automatically converted to uppercase.
		/// </summary>
		private bool targetCellIsEmpty;

		/// <summary>
		/// On First character insertion after document open, we want to do the offending segment
		/// highlighting, but only on the first character insertion
		/// </summary>
		private bool IsFirstInsertionAfterDocumentOpen;

		/// <summary>
		/// Set to IDE2005 by the constructor.
		/// </summary>
		private Crownwood.DotNetMagic.Common.VisualStyle visualStyle;

		/// <summary>
		///      The height of the result pane when the static and dynamic concordance panes are visible.
		/// </summary>
		private int tfilterHeight;

		/// <summary>
		///     Handles recurring deferred updates of the transresult after the translation grid had focus.
		/// </summary>
		private RentaZo.ApplicationFramework.Controls.Delayer.RepeatedCallDelayer delayer;

		/// <summary>
		/// Starts as true in the constructor.
		/// </summary>
		private bool firstEnter;
		/// <summary>
		/// Created once per control and handed to transResultControl each time a document is
		/// attached, so the result pane and this control share the same hit collection.
		/// </summary>
		private readonly TranslationHitCollection translationHits;

		/// <summary>
		///     Client-side session id used for identifying web (NMT) lookups.
		/// </summary>
		private int lookupSessionId;

		/// <summary>
		///     Contains the id of the row that has to be filled when the async lookup finishes.
		/// </summary>
		private int rowToFillWhenLookupFinished;

		/// <summary>
		/// Contains the exceptions that happened during async lookup.
		/// </summary>
		private List<Exception> asyncExceptions;

		/// <summary>
		/// The ID of the comment that is just below the cursor in the active column.
		/// </summary>
		private System.Guid guidOfCommentBelow;

		/// <summary>
		/// Per-row roles that we have computed; this is mainly here for posterity
		/// </summary>
		private Dictionary<int, ushort> rowRoles;

		/// <summary>
		/// Runs once per process, before the first instance is built, so the icons and the timer
		/// are shared by every TranslationControl.
		/// </summary>
		static TranslationControl()
		{
			// Both icons are read from resources embedded in the assembly that defines
			// TranslationDocument, not necessarily the executing one.
			errorIcon = Image.FromStream(Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.error_icon.png"));
			noErrorIcon = Image.FromStream(Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.no_error_icon.png"));

            // Every instance hooks its onDiligentTimerTick to this one timer, which is enabled at
            // once and ticks every 100 ms whether or not any control is subscribed.
            diligentTimer = new Timer();
            diligentTimer.Interval = 100;
            diligentTimer.Enabled = true;
        }

		/// <summary>
		/// The fields are given their starting values before InitializeComponent. The constructor
		/// then returns early in two cases: in design mode, and when no project is open. Each
		/// handler added here has a matching removal in Dispose.
		/// </summary>
		public TranslationControl()
		{
			this.targetCellIsEmpty = true;
			this.IsFirstInsertionAfterDocumentOpen = true;
			this.visualStyle = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
			this.tfilterHeight = -1;
			this.delayer = new RentaZo.ApplicationFramework.Controls.Delayer.RepeatedCallDelayer(100, true);
			this.firstEnter = true;
			this.translationHits = new TranslationHitCollection();
			// Holds -1 only until the random id is drawn below; in design mode it stays -1.
			this.lookupSessionId = -1;
			this.rowToFillWhenLookupFinished = -1;
			this.asyncExceptions = new List<Exception>();
			this.guidOfCommentBelow = System.Guid.Empty;
			this.rowRoles = new Dictionary<int, ushort>();
			this._SBH = new SBH(this);
			InitializeComponent();

			// In the designer nothing after this point runs: no telemetry, no status items, no
			// event wiring and no command registration.
			if (DesignHelper.IsDesigning())
				return;

			// GetService returns null when no logger is registered, so rentazoTelemetryLogger may
			// be null.
			this.rentazoTelemetryLogger = RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

			this.ChangeTrackingHandler = new RentaZo.Translation.ChangeTracking.ChangeTrackingCommandHandler(this);
			// Random.Next(int.MaxValue) yields a value from 0 to int.MaxValue - 1, so a drawn id
			// is never negative and never equals the -1 placeholder.
			this.lookupSessionId = new Random().Next(int.MaxValue);
			// The grid's context menu is attached to the control only for the duration of the
			// SetAllTexts call and then detached again; the grid itself receives the menu further
			// down.
			this.ContextMenuStrip = this.contextMenuStripTranslationGrid;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.ContextMenuStrip = null;
			tgrid.BackColor = System.Drawing.SystemColors.Window;
			tgrid.SpellMenu = new Spelling.SpellMenu(this);

			// Set up the preview control and the review control.
			tprev = new PreviewHostControl();
			this.tprev.Name = "tprev";
			rrev = new RowReviewControl();
			this.rrev.Name = "rrev";
			acomm = new ActiveCommentsControl(handleActiveCommentsControlAction);
			acomm.Name = "acomm";

			string text;

			// The tabs appear in the order they are added: preview, review, then active comments.
			text = RentaZoResourceManager.Instance.GetTrickyString("TranslationControl.ViewPane.PreviewButtonText");
			viewpane.AddTabControl(tprev, text);

			text = RentaZoResourceManager.Instance.GetTrickyString("TranslationControl.ViewPane.ReviewButtonText");
			viewpane.AddTabControl(this.rrev, text);

			text = RentaZoResourceManager.Instance.GetTrickyString("TranslationControl.ViewPane.ActiveCommentsButtonText");
			viewpane.AddTabControl(this.acomm, text);

			// The results panel, the filter grid panel and the result control all start hidden.
			this.pnlResults.Visible = false;
			this.pnlFilterGrid.Visible = false;
			this.transResultControl.Visible = false;

			var currentProject = GlobalServiceManager.Instance.BaseServices.Application.CurrentProject;
			// Without a current project the constructor stops here, and every status strip item
			// below stays null; this is why Dispose checks statusStripItemInsOvr for null before
			// unhooking it.
			if (currentProject == null) return;

			// The auto-complete source is keyed by the project's ID, client, subject and domain.
			this.acSource = new AutoCompleteSource(this, new GeneralMetaValues(currentProject.ProjectID, currentProject.ClientID, currentProject.Subject, currentProject.Domain));

			// Seven status strip items are created here and later handed to the document in
			// OnDocumentAttached, in the same order they are declared.
			this.statusStripItemCounts = new ToolStripStatusLabelEx();
			this.statusStripItemCounts.BorderSides = ToolStripStatusLabelBorderSides.Right;
			this.statusStripItemErrors = new ToolStripStatusLabelEx();
			this.statusStripItemErrors.BorderSides = ToolStripStatusLabelBorderSides.Right;
			this.statusStripItemErrors.Margin = new System.Windows.Forms.Padding(4, 3, 0, 2);
			// The lookup error item gets the shared error icon and a click handler.
			// OnDocumentAttached hides it until it is needed.
			this.statusStripItemLookupError = new ToolStripStatusLabelEx();
			this.statusStripItemLookupError.BorderSides = ToolStripStatusLabelBorderSides.Right;
			this.statusStripItemLookupError.Margin = new System.Windows.Forms.Padding(4, 3, 0, 2);
			this.statusStripItemLookupError.Text = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.LookupError");
			StatusbarHelper.UpdateStatusStripItemIcon(statusStripItemLookupError, errorIcon);
			this.statusStripItemLookupError.Click += onStatusStripItemLookupErrorClick;

			this.statusStripItemInsOvr = new ToolStripStatusLabelEx();
			this.statusStripItemInsOvr.BorderSides = ToolStripStatusLabelBorderSides.Right;
			this.statusStripItemInsOvr.Click += onStatusStripItemInsOvrClick;

			this.statusStripItemCharPos = new ToolStripStatusLabelEx();
			this.statusStripItemCharPos.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.CharPosToolTip");
			this.statusStripItemCharCount = new ToolStripStatusLabelEx();
			this.statusStripItemCharCount.BorderSides = ToolStripStatusLabelBorderSides.Right;
			// The comment item does not auto-size and aligns its text to the left, so its width is
			// set from outside rather than by its text.
			this.statusStripItemComment = new ToolStripStatusLabelEx();
			this.statusStripItemComment.BorderSides = ToolStripStatusLabelBorderSides.None;
			this.statusStripItemComment.AutoSize = false;
			this.statusStripItemComment.TextAlign = ContentAlignment.MiddleLeft;

			// Takes the shortcut of the first command item whose CommandId is "ToggleInsert"; the
			// loop stops at the first match.
			string shortcutInsOvrString = null;
			KeyboardShortcutDataEx data = CommandManager.Instance.CommandShortcutManager.CommandShortcutList;
			foreach (var item in data.CommandItems)
			{
				if (item.CommandId == "ToggleInsert")
				{
					shortcutInsOvrString = item.ShortcutKey.ToString();
					break;
				}
			}

			// A missing or empty shortcut selects the tooltip without a shortcut. Otherwise the
			// shortcut text fills the {0} placeholder of the formatted tooltip; for example, a
			// shortcut that prints as "Insert" is inserted at that spot.
			if (string.IsNullOrEmpty(shortcutInsOvrString))
			{
				statusStripItemInsOvr.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.InsOvrToolTip.NoShortcut");
			}
			else
			{
				var tooltip = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.InsOvrToolTip.WithShortcut");
				tooltip = string.Format(tooltip, shortcutInsOvrString);
				statusStripItemInsOvr.ToolTipText = tooltip;
			}

			// This applies only when the exact type is TranslationControl, so derived classes skip
			// it. The control is parented to the project document's form while hidden,
			// SetupWindowLayout runs, and then the control is detached and made visible. When
			// there is no project document, the null-conditional chain gives Parent null.
			if (this.GetType() == typeof(TranslationControl))
			{
				//animation only for document windows
				this.Top = 300;
				this.Parent = MainWindowManager.Instance.ProjectDocument?.DocumentControl?.ParentForm;
				this.Visible = false;
				SetupWindowLayout();
				this.Parent = null;
				this.Visible = true;
			}

			this.CreatedOnTabPage += createdOnTabPage;

			// Retrieve the earlier used size of the grid control and use it as the initial size.
			// This must be done before the grid control is shown, because we want the small initial size.
			if (tgridInitialSize == default(System.Drawing.Size))
			{
				// When tgridInitialSize is still the default size, the stored size under
				// GridSizePreferenceKey is applied to the grid and recorded in tgridInitialSize.
				// If no size is stored, the grid keeps its designer size and tgridInitialSize
				// stays the default.
				System.Drawing.Size gridSize;
				if (UserApplicationData.Instance.ControlSizes.TryGetValue(GridSizePreferenceKey, out gridSize))
				{
					tgrid.Size = tgridInitialSize = gridSize;
				}
			}
			else
			{
				tgrid.Size = tgridInitialSize;
			}

			// Every handler added from here on is removed in Dispose. A handler added here but not
			// removed there would keep this control reachable from the publisher.
			pnlFilterGrid.SizeChanged += pnlFilterGrid_SizeChanged;
			this.transFilterControl.FilteringSettingsChanged += this.tfilter_FilteringSettingsChanged;
			this.transFilterControl.SortingSettingsChanged += this.tfilter_SortingSettingsChanged;
			this.transFilterControl.FilterEscape += this.tfilter_Escape;

			SBH.AddControlToSB(this.tgrid);
			this.tgrid.RowEnter += this.onRowEnter;
			this.tgrid.NotifyToggleLocked += this.onNotifyToggleLocked;
			this.tgrid.EditSourceModeExited += this.OnEditSourceModeExited;
			this.tgrid.GridNavigationKey += this.onGridNavigationKey;
			this.tgrid.PosFormatChanged += this.onPosFormatChanged;
			this.tgrid.SelectionChanged += this.onSelectionChanged;
			this.tgrid.TargetUndoRedoChanged += this.onTargetUndoRedoChanged;
			this.tgrid.StateChangedToEdited += this.onRowStateChangedToEdited;
			this.tgrid.ColumnChanged += this.onColumnChanged;
			this.tgrid.EscPressed += this.onTGridEscPressed;
			this.tgrid.ForceFlushFromData += this.onForceFlushFromData;
			this.tgrid.TargetSpellingComplete += this.onTargetSpellingComplete;
			this.tgrid.SignalHighlightDoubleClick += this.onHighlightDoubleClick;
			this.tgrid.SignalCommentsChanged += this.onCommentsChanged;
			this.tgrid.OnConflictResolutionPopup += this.onConflictResolutionPopop;
			this.tgrid.TagInsMode += tgrid_TagInsMode;
			// The grid is given this control as its translation context; Dispose sets it back to
			// null.
			this.tgrid.TranslationContext = this;
			this.tgrid.TagInsertedOrRemoved += tgrid_TagInsertedOrRemoved;

			this.tgrid.Sel1.SelectionChanged += this.onRowSelectionChanged;
			// This is the menu that was detached after localization above.
			this.tgrid.ContextMenuStrip = this.contextMenuStripTranslationGrid;

			// The timer is static, so its Tick list would keep this instance alive for as long as
			// the process runs unless Dispose unhooks it.
			diligentTimer.Tick += onDiligentTimerTick;

			this.transResultControl.MouseOverControl += this.onMouseOverControl;
			this.transResultControl.TranslationControl = this;
			this.transResultControl.TranslationHitsControl.RowChosen += this.onHitRowInsert;
			this.transResultControl.TranslationHitsControl.MouseOverControl += this.onMouseOverControl;

			this.viewpane.SelectedIndexChanged += this.onViewPaneSelectedIndexChanged;
			rrev.ToggleMinorVersionTracking += onReviewToggleMinVersionTracking;

			ImmersiveEditorSettings.ImmersiveEditorSettingsChanged += immersiveEditorSettingsChanged;
			MQLayoutSettings.Instance.MQLayoutSettingsChanged += MQLayoutSettings_MQLayoutSettingsChanged;

			// Commands are registered both for this control and for the translation hits control.
			CommandManager.Instance.CurrentWindowCommandManager.AddCommands(this);
			CommandManager.Instance.CurrentWindowCommandManager.AddCommands(this.transResultControl.TranslationHitsControl);

			InitCommandTable();

			// Both refresh categories are scoped to the current project's guid and delivered to
			// OnHandleUpdateGUIEvent.
			this.StartListening(GUIRefreshCategories.Preferences, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid);
			this.StartListening(GUIRefreshCategories.Document, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid);
			CommandManager.Instance.CommandShortcutManager.UpdateContextMenuShortcutStrings(this.contextMenuStripTranslationGrid);

			// The filter control calls this delegate whenever it needs to position its options
			// pane, so the grid's top-right corner is computed at that moment rather than once.
			this.transFilterControl.CalculateOptionsPanePosition = this.GetGridTopRightInScreenPosition;

			DelayedTMConfirmer.Hello();
		}

		/// <inheritdoc/>
		public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg)
		{
			// The checked state of the "Highlights" and "TooltipsForMarkedText" commands is
			// updated at once. The grid's display settings are changed only while the control is
			// visible; otherwise updateNeeded defers them to TranslationControl_VisibleChanged.
			if (cat == GUIRefreshCategories.Preferences)
			{
				commandBindingTable["Highlights"].IsChecked = LookupSettings.Instance.ShowHighlightsInTranslationGrid;
				commandBindingTable["TooltipsForMarkedText"].IsChecked = LookupSettings.Instance.ShowTooltipsForMarkedTextInTranslationGrid;

				if (this.Visible)
				{
					// The grid settings and status bars are changed through
					// InvokeHelper.SyncInvoke on this control.
					Bridarix.Utils.InvokeHelper.SyncInvoke(this, () =>
					{
						tgrid.ShowHilites = LookupSettings.Instance.ShowHighlightsInTranslationGrid;
						tgrid.TooltipsForMarkedText = LookupSettings.Instance.ShowTooltipsForMarkedTextInTranslationGrid;
						updateStatusBars();
					});

				}
				else
				{
					this.updateNeeded = true;
				}
			}
			else if (cat == GUIRefreshCategories.Document)
			{
				// Edited data is flushed before the undo/redo lists are cleared, so pending edits
				// are written out before the history is dropped and the whole view is rebuilt.
				FlushAllEditedData();
				Document.Accessor.ClearUndoRedoLists();
				ForceUpdateFullView();
			}
		}

		private void TranslationControl_VisibleChanged(object sender, EventArgs e)
		{
			// Applies a preference change that arrived while the control was hidden, then clears
			// the flag so the change is applied only once.
			if (this.Visible && updateNeeded)
			{
				tgrid.ShowHilites = LookupSettings.Instance.ShowHighlightsInTranslationGrid;
				tgrid.TooltipsForMarkedText = LookupSettings.Instance.ShowTooltipsForMarkedTextInTranslationGrid;
				updateStatusBars();
				updateNeeded = false;
			}
		}

		/// <summary>
		/// Removes the handlers the constructor added, disposes the child controls and nulls the
		/// references to them. It then triggers a delayed garbage collection, which runs even when
		/// disposing is false.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unhooking from the static timer is what lets the garbage collector reclaim this
				// control.
				CreatedOnTabPage -= createdOnTabPage;
				diligentTimer.Tick -= onDiligentTimerTick;

				transFilterControl.FilteringSettingsChanged -= this.tfilter_FilteringSettingsChanged;
				transFilterControl.SortingSettingsChanged -= this.tfilter_SortingSettingsChanged;
				transFilterControl.FilterEscape -= this.tfilter_Escape;

				SBH.RemoveControlFromSB(this.tgrid);
				this.tgrid.RowEnter -= this.onRowEnter;
				this.tgrid.NotifyToggleLocked -= this.onNotifyToggleLocked;
				this.tgrid.EditSourceModeExited -= this.OnEditSourceModeExited;
				this.tgrid.GridNavigationKey -= this.onGridNavigationKey;
				this.tgrid.PosFormatChanged -= this.onPosFormatChanged;
				this.tgrid.SelectionChanged -= this.onSelectionChanged;
				this.tgrid.TargetUndoRedoChanged -= this.onTargetUndoRedoChanged;
				this.tgrid.StateChangedToEdited -= this.onRowStateChangedToEdited;
				this.tgrid.ColumnChanged -= this.onColumnChanged;
				this.tgrid.EscPressed -= this.onTGridEscPressed;
				this.tgrid.ForceFlushFromData -= this.onForceFlushFromData;
				this.tgrid.TargetSpellingComplete -= this.onTargetSpellingComplete;
				this.tgrid.SignalHighlightDoubleClick -= this.onHighlightDoubleClick;
				this.tgrid.SignalCommentsChanged -= this.onCommentsChanged;
				this.tgrid.OnConflictResolutionPopup -= this.onConflictResolutionPopop;
				this.tgrid.TagInsMode -= tgrid_TagInsMode;
				this.tgrid.TranslationContext = null;
				this.tgrid.TagInsertedOrRemoved -= tgrid_TagInsertedOrRemoved;

				this.tgrid.Sel1.SelectionChanged -= this.onRowSelectionChanged;

				this.transResultControl.MouseOverControl -= this.onMouseOverControl;
				this.transResultControl.TranslationHitsControl.RowChosen -= this.onHitRowInsert;
				this.transResultControl.TranslationHitsControl.MouseOverControl -= this.onMouseOverControl;

				this.pnlResults.SizeChanged -= this.pnlResults_SizeChanged;
				pnlFilterGrid.SizeChanged -= pnlFilterGrid_SizeChanged;

				this.viewpane.SelectedIndexChanged -= this.onViewPaneSelectedIndexChanged;
				rrev.ToggleMinorVersionTracking -= onReviewToggleMinVersionTracking;

				ImmersiveEditorSettings.ImmersiveEditorSettingsChanged -= immersiveEditorSettingsChanged;
				MQLayoutSettings.Instance.MQLayoutSettingsChanged -= MQLayoutSettings_MQLayoutSettingsChanged;

				this.tgrid.ContextMenuStrip = null;
				this.ContextMenuStrip = null;
				this.contextMenuStripTranslationGrid.Dispose();


				// This handler is added in OnDocumentAttached rather than in the constructor.
				ActiveSpellingServices.ActiveSpellSettingsChanged -= onActiveSpellSettingsChanged;

				// statusStripItemInsOvr is null when the constructor returned before the status
				// items were created.
				if (statusStripItemInsOvr != null)
					statusStripItemInsOvr.Click -= onStatusStripItemInsOvrClick;

				this.components.Dispose();

				if (this.dockingManager != null)
				{
					this.dockLayoutManager.LayoutChanged -= this.dockLayoutManager_LayoutChanged;
					this.dockingManager.ContentHidden -= this.dockingManager_ContentHidden;
					this.dockingManager.ContentHiding -= this.dockingManager_ContentHiding;
					this.dockingManager.ContextMenu -= this.dockingManager_ContextMenu;

					this.dockingManager.Dispose();
				}

				if (this.dockLayoutManager != null)
				{
					this.dockLayoutManager.Dispose();
				}

				if (this.tgrid != null)
					this.tgrid.Dispose();

				this.dockingManager = null;
				this.dockLayoutManager = null;
				this.transResultControl.TranslationControl = null;

				if (acSource != null)
					acSource.TranslationControl = null;

				if (rrev != null)
				{
					rrev.Dispose();
					rrev = null;
				}

				if (acomm != null)
				{
					acomm.Dispose();
					acomm = null;
				}

				if (transResultControl != null)
				{
					transResultControl.Dispose();
					transResultControl = null;
				}

				this.document = null;
				this.dataBinder = null;
				this.tgrid = null;

				this.UpdateDocumentProgressStatusBar = null;

				// The preview host is disposed only if it has not been disposed already.
				if (tprev != null && !tprev.IsDisposed)
				{
					tprev.Dispose();
					tprev = null;
				}

				delayer.Dispose();
			}

			base.Dispose(disposing);
			// This runs after base.Dispose, so the child controls released above can be collected.
			DelayedGarbageCollector.Trigger();
		}

		/// <summary>
		/// Runs the setup that depends on the document. The order matters: preview and row info
		/// come first, then the language pair, grid languages, spelling, number recognition and
		/// progress services, then grid binding and change tracking, then the status bars.
		/// Undo/redo maintenance is turned on only after the grid has been bound.
		/// </summary>
		protected override void OnDocumentAttached()
		{
			Document.DocumentPreviewDataProviders.RecalculateStructuralLabelPositionsIfNeeded(false);
			PreviewDispatcher.Instance.OnDocumentAttached(this.tprev.PreviewManager, this, Document);

			rowInfoStripControl.OnDocumentAttached(Document);

			UpdateCommandUI();

			transResultControl.InitLangPair(Document.TranslationEnv.LanguagePair);
			transResultControl.TranslationHits = translationHits;

			tgrid.DocumentGuid = Document.DocumentGuid;
			// The grid's source and target languages are built from the language codes of the
			// document's language pair.
			tgrid.SrcLang = new Languages.Language(Document.TranslationEnv.LanguagePair.Source.LangCode);
			tgrid.TrgLang = new Languages.Language(Document.TranslationEnv.LanguagePair.Target.LangCode);

			Document.Accessor.SpellingEnabled = UserApplicationData.Instance.CheckSpellingAsYouType;

			// The target language code is passed first and the source code second.
			initNumberRecognizer(document.GetTargetLanguageCode(), document.GetSourceLanguageCode());

			initProgressServices();

			InitTranslationGrid();
			initializeChangeTrackingState();
			// The document receives the seven status items built in the constructor, in the order
			// they were declared.
			Document.DoSetStatusStripItems(
				statusStripItemCounts,
				statusStripItemErrors,
				statusStripItemLookupError,
				statusStripItemInsOvr,
				statusStripItemCharPos,
				statusStripItemCharCount,
				statusStripItemComment
			);

			updateStatusBars();
			// The lookup error item is hidden after updateStatusBars has run, so it starts hidden
			// for each newly attached document.
			statusStripItemLookupError.Visible = false;
			updateShowViewPaneMenuState();
			// Undo/redo recording is switched on only after binding and status setup are complete.
			Document.Accessor.MaintainUndoRedo = true;
			ActiveSpellingServices.ActiveSpellSettingsChanged += onActiveSpellSettingsChanged;
			this.updateVersionMenuSectionStates();
			transFilterControl.EditingUserNames = Document.Accessor;
			transFilterControl.InitializeForDictation(Document.TranslationEnv.LanguagePair);
			Document.TopicUpdater.UpdateTopics();
			// Whether the user can delete any comment comes from the current project's discussion
			// context, not from the document.
			acomm.SetUserInformationForDocument(
				currentUserName: Document.Accessor.UserName,
				userCanDeleteAnyComment: GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectDiscussionContext.UserCanDeleteAnyComment()
			);

			updateDisplayedRelativePath();
		}

		/// <summary>
		/// The path row is visible only when a document is attached, that document is not a view,
		/// and ShowRelativePath is enabled. When there is no document, the label path falls back to
		/// an empty string.
		/// </summary>
		private void updateDisplayedRelativePath()
		{
			this.tlpRelativePath.Visible = this.Document != null && !this.Document.IsView && MQLayoutSettings.Instance.ShowRelativePath;
			this.lblRelativePath.Path = this.Document?.QualifiedName ?? "";
		}

		/// <summary>
		/// GetRequiredService throws an InvalidOperationException when a service is not registered,
		/// so both services must be registered before a document is attached.
		/// </summary>
		private void initProgressServices()
		{
			this.progressCountsService = RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IDocumentProgressCountsService>();
			this.progressCalculator = RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IDocumentProgressCalculator>();
		}

		/// <summary>
		/// Public, so it can be called again to rebind. Each call creates a new data binder for the
		/// current Document and resets the active column to Target.
		/// </summary>
		public void InitTranslationGrid()
		{
			dataBinder = new TranslationGridDataBinder(Document);
			tgrid.AutoCorrectEnvironment = Document.TranslationEnv;
			tgrid.DataBinder = dataBinder;
			tgrid.ActiveColumn = SourceOrTarget.Target;
			noSecondUpdateJustAfterInitialisingGrid = true;
		}
	}
}
