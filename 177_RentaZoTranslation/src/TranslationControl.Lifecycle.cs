/*
 * Manages the whole lifetime of the translation editing control. The static constructor loads
 * icons and a timer that all instances share. OnDocumentAttached connects the grid, the results
 * panel and the preview to the document through a new TranslationGridDataBinder. InitCommandTable
 * maps command names to handlers. OnClose saves the grid's user settings and leaves edit-source
 * mode, and Dispose then removes every event subscription before disposing child controls.
 * UpdateView rebuilds the binder when the document's row count no longer matches the grid. The
 * menu-state methods recompute which commands are enabled from the active row's selection, its
 * read-only state and the document accessor.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;

using RentaZo.Controls.EditBox;
using LSCHit = RentaZo.CoreStructures.LSCHit;
using CorpusHit = RentaZo.CoreStructures.CorpusHit;
using ITextPairProvider = RentaZo.CoreStructures.ITextPairProvider;
using IPreviewDataProvider = RentaZo.CoreStructures.IPreviewDataProvider;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Controls;
using RentaZo.MTInterfaces;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Framework;
using RentaZo.TranslationEnvironment;
using RentaZo.DocConverterFramework;
using RentaZo.Termbase;
using RentaZo.Termbase.GUI;
using RentaZo.Termbase.Common;
using RentaZo.Activator.Common;
using RentaZo.Translation2SQL;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.Translation.Legacy
{
	public partial class TranslationControl : DocumentControl
		, IUndoable, IComplexSearchable, ISegmentPairSourceControlEx, IEditableControlEx, MouseSB.ISB
    {
		/// <summary>
		/// Runs once for the type, before the first instance is created, because the icons and the
		/// timer are static fields shared by every translation control.
		/// </summary>
		static TranslationControl()
		{
			// static (one instance is all that's needed)
            lookupErrorIcon = System.Drawing.Image.FromStream(Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.lookup_error_icon.gif"));
            // Each icon is read from an embedded resource in the assembly that defines
            // TranslationDocument. If a resource name does not match, GetManifestResourceStream
            // returns null, Image.FromStream throws, and the type initializer fails.
            errorIcon = System.Drawing.Image.FromStream(Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.error_icon.gif"));
            noErrorIcon = System.Drawing.Image.FromStream(Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.no_error_icon.gif"));

			// This single WinForms timer serves all instances. Each control attaches its own Tick
			// handler and detaches it in Dispose, while the timer itself keeps running.
			diligentTimer = new System.Windows.Forms.Timer();
            diligentTimer.Interval = 100; // tenth of a second. We want it to feel smooth.
            // The timer is enabled at once. Its ticks are delivered through the UI thread's
            // message loop, so tick handlers can touch controls directly.
            diligentTimer.Enabled = true;
		}

        /// <summary>
        /// Teardown runs only when disposing and the designer container exists. Handlers on static
        /// sources (the shared timer and the spelling services event) must be removed here, or
        /// those sources keep this instance reachable and keep calling into disposed controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
				// Removes this control from the change-tracker singleton, so it receives no change
				// notifications after disposal.
				GUIChangeTracker.Instance.RemoveListener(this);

				autopropagateIcon.Dispose();
				autopropagateIcon = null;

				saveIcon.Dispose();
				saveIcon = null;

				this.CreatedOnTabPage -= new EventHandler(createdOnTabPage);
				// The static timer outlives this instance. Without this line it would keep firing
				// onDiligentTimerTick on a disposed control.
				diligentTimer.Tick -= new EventHandler(onDiligentTimerTick);

				tfilter.FilteringSettingsChanged -= new FilterSettingsChangedDelegate(tfilter_FilteringSettingsChanged);
				tfilter.SortingSettingsChanged -= new SortingSettingsChangedDelegate(tfilter_SortingSettingsChanged);

				// The grid is removed from SBH here, while it is still alive; it is disposed
				// further down.
				this.SBH.RemoveControlFromSB(tgrid);

				// Every grid event handler attached to this control is removed before the grid is
				// disposed, so no late event reaches the cleared fields below.
				tgrid.RowEnter -= new TranslationGridEx.RowEnterEventHandler(onRowEnter);
				tgrid.ForceSaveActiveRow -= new TranslationGridEx.ForceSaveActiveRowHandler(onForceSaveActiveRow);
				tgrid.InsertionShortcut -= new TranslationGridEx.InsertionShortcutPressedHandler(onInsertionShortcut);
				tgrid.GridNavigationKey -= new TranslationGridEx.GridNavigationKeyHandler(onGridNavigationKey);
				tgrid.PosFormatChanged -= new TranslationGridEx.PosFormatChangedHandler(onPosFormatChanged);
				tgrid.SelectionChanged -= new TranslationGridEx.SelectionChangedHandler(onSelectionChanged);
				tgrid.TargetUndoRedoChanged -= new TranslationGridEx.TargetUndoRedoChangedHandler(onTargetUndoRedoChanged);
				tgrid.StateChangedToEdited -= new TranslationGridEx.StateChangedToEditedHandler(onRowStateChangedToEdited);
				tgrid.ColumnChanged -= new TranslationGridEx.ColumnChangedHandler(onColumnChanged);
				tgrid.EscPressed -= new TranslationGridEx.EscPressedHandler(onTGridEscPressed);
				tgrid.ForceFlushFromData -= new TranslationGridEx.ForceFlushFromDataHandler(onForceFlushFromData);
				tgrid.TargetSpellingComplete -= new TranslationGridEx.TargetSpellingCompleteHandler(onTargetSpellingComplete);
				tgrid.SignalHighlightDoubleClick -= new TranslationGridEx.SignalHighlightDoubleClickHandler(onHighlightDoubleClick);

				// The results panel, its hits control and the preview each raise MouseOverControl
				// into the same handler, so each subscription is removed separately.
				tres.MouseOverControl -= new MouseOverControlEventHandler(onMouseOverControl);
				tres.TranslationHitsControl.RowChosen -= new TranslationHitsControl.HitChosenEventHandler(onHitRowInsert);
				tres.TranslationHitsControl.MouseOverControl -= new MouseOverControlEventHandler(onMouseOverControl);

				tprev.MouseOverControl -= new MouseOverControlEventHandler(onMouseOverControl);

				pnlResults.SizeChanged -= new System.EventHandler(pnlResults_SizeChanged);
				pnlFilterGrid.SizeChanged -= new System.EventHandler(pnlFilterGrid_SizeChanged);

				// This is a static event attached in OnDocumentAttached; leaving it subscribed
				// would keep the closed control alive.
				RentaZo.Translation.ActiveSpellingServices.ActiveSpellSettingsChanged -= new RentaZo.Translation.ActiveSpellingServices.ActiveSpellSettingsChangedHandler(onActiveSpellSettingsChanged);

				statusStripItemInsOvr.Click -= new EventHandler(onStatusStripItemInsOvrClick);

				// Disposes the designer-created container and the components it holds.
				components.Dispose();

				// The docking manager's handlers are removed only when the manager exists. The
				// layout manager is checked on its own line after this.
				if (dockingManager != null)
				{
					dockLayoutManager.LayoutChanged -= new EventHandler(dockLayoutManager_LayoutChanged);
					dockingManager.ContentHidden -= new DockingManager.ContentHandler(dockingManager_ContentHidden);
					dockingManager.ContentHiding -= new DockingManager.ContentHidingHandler(dockingManager_ContentHiding);
					dockingManager.Dispose();
				}
				if (dockLayoutManager != null) dockLayoutManager.Dispose();
				if (tgrid != null) tgrid.Dispose();

				// Clearing these fields puts the control in its torn-down state. UpdateView
				// returns early when dataBinder is null, and TabPageChanged checks tgrid before
				// doing anything.
				dockingManager = null;
				dockLayoutManager = null;
				tres.TranslationControl = null;
				if(tres != null)
				tres.Dispose();
				document = null;
				dataBinder = null;
				tres = null;
				tgrid = null;
				UpdateDocumentProgressStatusBar = null;
			}
            
            // The base class is always called, including when disposing is false and none of the
            // teardown above ran.
            base.Dispose( disposing );
        }


		/// <summary>
		/// Order matters here. The preview and the results panel get the document and its language
		/// pair first. A fresh binder is then built and given to the grid. Finally the status strip
		/// items are handed to the document so its status updates reach this control's strip.
		/// </summary>
		protected override void OnDocumentAttached()
		{
			tprev.OnDocumentAttached((IPreviewDataProvider)Document);

			this.tres.InitLangPair(Document.TranslationEnv.LanguagePair);
			this.tres.TranslationHits = this.translationHits;

			// The grid's source and target languages are built from the language codes in the
			// document's translation environment.
			tgrid.SrcLang = new RentaZo.Languages.Language(Document.TranslationEnv.LanguagePair.Source.LangCode);
			tgrid.TrgLang = new RentaZo.Languages.Language(Document.TranslationEnv.LanguagePair.Target.LangCode);

			// A new binder is created for each attach. Spell-as-you-type follows the user setting
			// at this moment.
			dataBinder = new TranslationGridDataBinder(Document);
			dataBinder.SpellingEnabled = UserApplicationData.Instance.CheckSpellingAsYouType;

			tgrid.AutoCorrectEnvironment = Document.TranslationEnv;
			tgrid.DataBinder = dataBinder;
			// The target column starts as the active column, so typing goes into the translation.
			tgrid.ActiveColumn = SourceOrTarget.Target;

			// fill in the status strip item list to be able to update
			Document.DoSetStatusStripItems(
				this.statusStripItemCounts,
				this.statusStripItemErrors,
				this.statusStripItemReady,
				this.statusStripItemInsOvr,
				this.statusStripItemCharCount,
				this.statusStripItemComment);

			this.updateStatusBars();

			// Status messages left over from before the attach are discarded before the preview
			// menu state is read.
			this.statusReadyMessageStack.Clear();
			this.updateShowPreviewMenuState();

			// The HTML preview is initialized only when the user setting enables it.
			if (UserApplicationData.Instance.HtmlPreviewEnabled)
			{
				tprev.InitHtmlPreview();
			}

			// Undo/redo tracking stays on for as long as the document is attached; OnClose turns
			// it off again.
			Document.DataAccessor.MaintainUndoRedo = true;

			// This static subscription is the one Dispose removes.
			RentaZo.Translation.ActiveSpellingServices.ActiveSpellSettingsChanged += new RentaZo.Translation.ActiveSpellingServices.ActiveSpellSettingsChangedHandler(onActiveSpellSettingsChanged);
		}

		/// <summary>
		/// Always returns true, so this method never cancels a close. It releases spelling, saves
		/// the grid's user settings, detaches the binder, stores panel ratios and copies the dock
		/// layouts into user data.
		/// </summary>
		protected override bool OnClose(bool closeApp)
		{
			// The active spelling provider for the document's target language is handed back to
			// the spelling services, and the local reference is dropped.
			if (spellingProvider != null)
			{
				ActiveSpellingServices.Instance.ReleaseActiveSpellingProvider(Document.TargetLangCode);
				spellingProvider = null;
			}

			// if somoene segfaults, don't bother
			if (this.EmergencyClose) dataBinder = null;

			// Writing the grid's horizontal-edit and pin settings into user data lets
			// InitCommandTable restore the checked states of those commands later.
			UserApplicationData.Instance.ShowHorizontalEditingControl = tgrid.HorizontalEdit;
			UserApplicationData.Instance.HorizontalEditingControlHeight = tgrid.HorizontalEditHeight;

			UserApplicationData.Instance.PinEditedSegmentToTheMiddle = tgrid.PinTM;

			// Any exception from leaving edit-source mode or detaching the binder is swallowed, so
			// saving panel ratios and layouts still happens.
			try
			{
				// Edit-source mode is left before undo tracking is switched off and the binder is
				// taken from the grid. In an emergency close dataBinder is already null, so this
				// step is skipped.
				if (dataBinder != null && dataBinder.EditSourceMode)
					doExitEditSourceMode();
				Document.DataAccessor.MaintainUndoRedo = false;
				tgrid.DataBinder = null;
			}
			catch { }

			tres.SavePanelRatios();

			// The closing flag is set only after the binder is detached and before the layout and
			// preview cleanup.
			this.closing = true;

			if (dockLayoutManager is BasicDockLayoutManager)
				((BasicDockLayoutManager)dockLayoutManager).ClearContentControls();

			tprev.Cleanup();

			// Both the grid and the results panel are told to skip layout for the rest of the
			// teardown.
			tgrid.SkipLayout = true;
			tres.SkipLayout = true;

			// save layout variations in USerApplicationData
			dockLayoutManager.CopyLayoutConfigsToDictionary();
			return true;
		}

        /// <summary>
        /// Returns at once if the control or its grid is gone. Otherwise it refreshes the view,
        /// makes sure a row is active, restores focus and formatting state, and updates undo/redo,
        /// the menus, the status bars and the layout menu items.
        /// </summary>
        public override void TabPageChanged()
        {
            if (this.IsDisposed || tgrid == null || tgrid.IsDisposed)
            {
                return;
            }

			UpdateView();

			if(tgrid == null)
				return;

            // If there are rows but none is active, row 0 becomes active. An empty grid is left
            // with no active row.
            if (tgrid.ActiveRow == null && tgrid.RowCount != 0)
            {
                tgrid.ActiveRowNum = 0;
            }

			// An ActiveRowNum of -1 means no row is active. In that case focusing, restoring the
			// format state and the automatic scan are all skipped.
			if (tgrid.ActiveRowNum != -1)
			{
				tgrid.FocusActiveRow();
				doSetFormatStatesOnEnter();
				doScanIfAuto();
			}

			this.onUndoRedoListChanged();

			UpdateEditMenuStates();
			updateStatusBars();

			dockLayoutManager.UpdateLayoutMenuItems();
        }

		/// <summary>
		/// OnSizeChanged can run before the status strip items are assigned. The status bars are
		/// updated only once the comment item exists.
		/// </summary>
		protected override void OnSizeChanged ( EventArgs e )
		{
			base.OnSizeChanged ( e );

            if (statusStripItemComment != null)
            {
			    updateStatusBars ();
            }
		}

		/// <summary>
		/// Registers command bindings by name, either as string keys or as AppCommands constants.
		/// Initial checked and enabled states are set here, some of them from persisted user data.
		/// Assigning the same key twice simply replaces the earlier binding.
		/// </summary>
		protected override void InitCommandTable ()
		{
			// this control has it's own Confirm handler
			commandBindingTable [ "Confirm" ] = new CommandBinding ( "Confirm", new CommandBinding.CommandHandler ( onConfirm ) );
			commandBindingTable [ "ConfirmWithoutUpdate" ] = new CommandBinding ( "ConfirmWithoutUpdate", new CommandBinding.CommandHandler ( onConfirmWithoutUpdate ) );
			commandBindingTable [ "ConfirmAndOverwrite" ] = new CommandBinding ( "ConfirmAndOverwrite", new CommandBinding.CommandHandler ( onConfirmAndOverwrite ) );
			commandBindingTable [ "SelectAllSegments" ] = new CommandBinding ( "SelectAllSegments", new CommandBinding.CommandHandler ( onSelectAllSegments ) );

			// Other event handlers

			commandBindingTable [ "CopySourceToTarget" ] = new CommandBinding ( "CopySourceToTarget", new CommandBinding.CommandHandler ( onCopySourceToTarget ) );
			commandBindingTable [ "CopySelectionToTarget" ] = new CommandBinding ( "CopySelectionToTarget", new CommandBinding.CommandHandler ( onCopySelectionToTarget ) );
			commandBindingTable [ "ScanSegment" ] = new CommandBinding ( "ScanSegment", new CommandBinding.CommandHandler ( onForceScanSegment ) );
			commandBindingTable [ "Highlights" ] = new CommandBinding ( "Highlights", new CommandBinding.CommandHandler ( onShowHighlights ) );
			// Highlights starts out checked, and later in this method that state is copied to the
			// grid's ShowHilites.
			commandBindingTable [ "Highlights" ].IsChecked = true;

			commandBindingTable [ "InsertNextVeldeviklation" ] = new CommandBinding ( "InsertNextVeldeviklation", new CommandBinding.CommandHandler ( onInsertNextVeldeViklation ) );
			
            commandBindingTable [ "InsertAssembledHit" ] = new CommandBinding ( "InsertAssembledHit", new CommandBinding.CommandHandler ( onInsertAssembledHit ) );
			// The hit-insertion commands are registered here but start out disabled.
			commandBindingTable [ "InsertAssembledHit" ].IsEnabled = false;

			commandBindingTable [ "AutoLookupInsert" ] = new CommandBinding ( "AutoLookupInsert", new CommandBinding.CommandHandler ( onAutoLookupInsert ) );

			commandBindingTable [ "InsertCurrentHit" ] = new CommandBinding ( "InsertCurrentHit", new CommandBinding.CommandHandler ( onInsertCurrentHit ) );
			commandBindingTable [ "InsertCurrentHit" ].IsEnabled = false;

			commandBindingTable [ "MoveUpInHits" ] = new CommandBinding ( "MoveUpInHits", new CommandBinding.CommandHandler ( onMoveUpInHits ) );
			commandBindingTable [ "MoveDownInHits" ] = new CommandBinding ( "MoveDownInHits", new CommandBinding.CommandHandler ( onMoveDownInHits ) );

			commandBindingTable["InsertNextFormatTag"] = new CommandBinding("InsertNextFormatTag", new CommandBinding.CommandHandler(onInsertNextFormatTag));
			commandBindingTable[AppCommands.InsertAllTag] = new CommandBinding(AppCommands.InsertAllTag, new CommandBinding.CommandHandler(onInsertAllFormatTags));
			commandBindingTable[AppCommands.RemoveAllTags] = new CommandBinding(AppCommands.RemoveAllTags, new CommandBinding.CommandHandler(onRemoveAllTags));

			commandBindingTable["JoinSegments"] = new CommandBinding("JoinSegments", new CommandBinding.CommandHandler(onJoinSegments));
			commandBindingTable["SplitSegments"] = new CommandBinding("SplitSegments", new CommandBinding.CommandHandler(onSplitSegment));

			commandBindingTable["GoToSegment"] = new CommandBinding("GoToSegment", new CommandBinding.CommandHandler(onGoToSegment));

			commandBindingTable["DynamicFilter"] = new CommandBinding("DynamicFilter", new CommandBinding.CommandHandler(onDynamicFilter));

            commandBindingTable["AddComment"] = new CommandBinding("AddComment", new CommandBinding.CommandHandler(onAddComment));

            commandBindingTable["EditWarnings"] = new CommandBinding("EditWarnings", new CommandBinding.CommandHandler(onEditWarnings));

			commandBindingTable["EditSource"] = new CommandBinding("EditSource", new CommandBinding.CommandHandler(onEditSource));
			commandBindingTable["RevertSource"] = new CommandBinding("RevertSource", new CommandBinding.CommandHandler(onRevertSource));

			commandBindingTable["HorizontalEditingDown"] = new CommandBinding("HorizontalEditingDown", new CommandBinding.CommandHandler(onNextSegment));
			commandBindingTable["HorizontalEditingUp"] = new CommandBinding("HorizontalEditingUp", new CommandBinding.CommandHandler(onPrevSegment));

			addCommandBindingWithHandler(AppCommands.ResetCurrentLayout, new CommandBinding.CommandHandler(handleResetCurrentLayout));
			addCommandBindingWithHandler(AppCommands.SwitchToNextLayout, new CommandBinding.CommandHandler(onSwitchToNextLayout));
			addCommandBindingWithHandler(AppCommands.Layouts, new CommandBinding.CommandHandler(dummyHandler));

			commandBindingTable["ShowPreview"] = new CommandBinding("ShowPreview", new CommandBinding.CommandHandler(onShowPreview));
			commandBindingTable["ShowHorizontalEditing"] = new CommandBinding("ShowHorizontalEditing", new CommandBinding.CommandHandler(onShowHorizontalEditing));
			// These checked states come from user data, which OnClose fills from the grid's
			// current settings.
			commandBindingTable["ShowHorizontalEditing"].IsChecked = UserApplicationData.Instance.ShowHorizontalEditingControl;
			commandBindingTable["PinEditedSegmentToTheMiddle"] = new CommandBinding("PinEditedSegmentToTheMiddle", new CommandBinding.CommandHandler(onPinEditedSegmentToTheMiddle));
			commandBindingTable["PinEditedSegmentToTheMiddle"].IsChecked = UserApplicationData.Instance.PinEditedSegmentToTheMiddle;

			// Spell checker:
			commandBindingTable["Spelling"] = new CommandBinding("Spelling", new CommandBinding.CommandHandler(onSpelling));

			// Customize Appearance
			commandBindingTable["CustomizeAppearance"] = new CommandBinding("CustomizeAppearance", new CommandBinding.CommandHandler(onCustomizeAppearance));

			// GoToSegment Settings
			commandBindingTable["GoToSegmentSettings"] = new CommandBinding("GoToSegmentSettings", new CommandBinding.CommandHandler(onGoToSegmentSettings));

			// Lock
			commandBindingTable["Lock"] = new CommandBinding("Lock", new CommandBinding.CommandHandler(dummyHandler));
			commandBindingTable["LockUnlock"] = new CommandBinding("LockUnlock", new CommandBinding.CommandHandler(onLockUnlockSegments));
			commandBindingTable["LockSpec"] = new CommandBinding("LockSpec", new CommandBinding.CommandHandler(onLockSpecial));
			commandBindingTable["UnlockSpec"] = new CommandBinding("UnlockSpec", new CommandBinding.CommandHandler(onUnlockSpecial));

			// Concordance
			addCommandBindingWithDefaultHandler ( AppCommands.Concordance );

			// Add term
			addCommandBindingWithHandler(AppCommands.AddTerm, new CommandBinding.CommandHandler(onAddTerm));
			addCommandBindingWithHandler (AppCommands.AddNonTrans, new CommandBinding.CommandHandler(onAddNonTrans));
			addCommandBindingWithHandler (AppCommands.QuickAddTerm, new CommandBinding.CommandHandler(onQuickAddTerm));
			commandBindingTable["LookupTerm"] = new CommandBinding("LookupTerm", new CommandBinding.CommandHandler(onLookupTerm));

			// Autopropagation config
			commandBindingTable["AutoPropagationConfig"] = new CommandBinding("AutoPropagationConfig", new CommandBinding.CommandHandler(onAutoPropagationConfig));

			// Autocorrect config
			commandBindingTable["AutocorrectConfig"] = new CommandBinding("AutocorrectConfig", new CommandBinding.CommandHandler(onAutoCorrectConfig));

			// Switch Insert key to Overtypem mode
			commandBindingTable["ToggleInsert"] = new CommandBinding("ToggleInsert", new CommandBinding.CommandHandler(onToggleInsert));

			// Inline Tags
			addCommandBindingWithDefaultHandler(AppCommands.ShortInlineTags);
			addCommandBindingWithDefaultHandler(AppCommands.MediumInlineTags);
			addCommandBindingWithDefaultHandler(AppCommands.FilteredInlineTags);
			addCommandBindingWithDefaultHandler(AppCommands.LongInlineTags);
			addCommandBindingWithDefaultHandler(AppCommands.CopyNextTagSequence);
			addCommandBindingWithDefaultHandler(AppCommands.InsertNewInlineTag);
			addCommandBindingWithDefaultHandler(AppCommands.EditInlineTag);
            addCommandBindingWithDefaultHandler(AppCommands.CopyNextTagSequence);

			addFormatDefaultCommandBindings();
			addCutCopyPasteDefaultCommandBindings();
			addTypingDefaultCommandBindings();

			// Typing
			addCommandBindingWithDefaultHandler(AppCommands.InsertSymbol);
			addCommandBindingWithDefaultHandler(AppCommands.ToggleCase);

			commandBindingTable["ShowNonPrinting"] = new CommandBinding("ShowNonPrinting", new CommandBinding.CommandHandler(onShowNonPrinting));
			commandBindingTable["ShowNonPrinting"].IsChecked = UserApplicationData.Instance.ShowNonPrintingCharacters;
			// Sets the grid's highlight display from the Highlights binding, which is true at this
			// point.
			tgrid.ShowHilites = commandBindingTable["Highlights"].IsChecked;

			// commands for TM and TB hits.
			addCommandBindingWithHandler(AppCommands.ChangeCurrentHit, (CommandBinding.CommandHandler)null);
			commandBindingTable[AppCommands.ChangeCurrentHit].IsEnabled = false;

			addCommandBindingWithHandler(AppCommands.HitInsertTargetIntoTranslation, new CommandBinding.CommandHandler(onHitInsertTargetIntoTranslation));
			addCommandBindingWithHandler(AppCommands.HitConcordance, new CommandBinding.CommandHandler(onHitConcordance));
			addCommandBindingWithHandler(AppCommands.HitOpenInCorpusDocument, new CommandBinding.CommandHandler(onHitOpenInCorpusDocument));
			addCommandBindingWithHandler(AppCommands.HitEdit, new CommandBinding.CommandHandler(onHitEdit));
			addCommandBindingWithHandler(AppCommands.HitDelete, new CommandBinding.CommandHandler(onHitDelete));
			addCommandBindingWithHandler(AppCommands.HitDeleteSourceAlternative, new CommandBinding.CommandHandler(onHitDeleteSourceAlternative));
			addCommandBindingWithHandler(AppCommands.HitDeleteTargetAlternative, new CommandBinding.CommandHandler(onHitDeleteTargetAlternative));
			addCommandBindingWithHandler(AppCommands.HitAddSelectionAsAlternative, new CommandBinding.CommandHandler(onHitAddSelectionAsAlternative));
			addCommandBindingWithHandler("DisplayAllHits", new CommandBinding.CommandHandler(onDisplayAllHits));

			setUndoRedoHandlers ();

			// Control's edit menu status (folders etc. visible/not visible)
			this.MyEditMenuVisibility = EditMenuVisibility.Full;
			this.MyViewMenuVisibility = ViewMenuVisibility.Full;

			// Menu states can be computed only after the table is filled, because
			// UpdateEditMenuStates looks bindings up by name.
			UpdateEditMenuStates();
		}


		/// <summary>
		/// Does nothing until a document is attached, or after close and dispose, because
		/// dataBinder is null then. When the grid's row count differs from the document's, the
		/// binder is rebuilt and the old active row is restored or clamped to the last row.
		/// </summary>
		public override void UpdateView()
		{
			if (dataBinder == null) return;

		    if (tgrid.RowCount != this.Document.DataAccessor.RowCount)
		    {
                int oldActiveRow = tgrid.ActiveRowNum;
                // either one of these will cause a row-enter event...
                tgrid.DataBinder = null;
                dataBinder = new TranslationGridDataBinder(this.Document);
                // and so will this:
                tgrid.DataBinder = dataBinder;
                // so care should be taken when setting a new active row number
                if (oldActiveRow != -1 && tgrid.RowCount > 0)
                {
                    if (oldActiveRow < tgrid.RowCount)
                        tgrid.ActiveRowNum = oldActiveRow;
                    else 
                        tgrid.ActiveRowNum = tgrid.RowCount - 1;
                }
            }
			
			// updates the edited info
			dataBinder.UpdateView();

			// update the statusBars..
			updateStatusBars();
			Document.UpdateStatusPercent();
		}


		/// <summary>
		/// Does nothing without a binder. Unlike UpdateView it never rebuilds the binder, even when
		/// the row counts differ.
		/// </summary>
		public void ForceUpdateView()
		{
			if (dataBinder != null)
			{
				dataBinder.ForceUpdateView();

				// update the statusBars..
				updateStatusBars();
				Document.UpdateStatusPercent();
			}
		}


		public override void UpdateStatusBars()
		{
			updateStatusBars(); // this is the dynamic version -- it doesn't take argumants
		}


        /// <summary>
        /// Requires an active row. Because &amp;&amp; stops at the first false, a row number of -1
        /// never reaches Document.SupportsBasicFormatting.
        /// </summary>
        public override bool SupportsBasicFormatting
        {
            get  
            {
                return tgrid.ActiveRowNum >= 0 && Document.SupportsBasicFormatting(tgrid.ActiveRowNum);
            }
        }

		/// <summary>
		/// Returns false when the document has no filter configuration from import. Otherwise the
		/// active row number is passed on as it is, including -1.
		/// </summary>
		public override bool SupportsXmlCommands
		{
			get  
			{
				if (Document.FilterConfigUsedDuringImport == null) return false;
				return Document.SupportsXmlCommands(tgrid.ActiveRowNum);
			}
		}

        public override bool SupportsAddTerm
        {
            get  
            {
                return true;
            }
        }

		/// <summary>
		/// The setter goes through doSetOverwriteMode instead of assigning the field directly.
		/// </summary>
		public bool OverwriteMode
		{
			get { return overwriteMode; }
			set { doSetOverwriteMode(value); }
		}

		/// <summary>
		/// Returns null when there is no grid, no active row, or when the active edit box does not
		/// have keyboard focus.
		/// </summary>
		public IEditBox FocusedActiveEditBox
		{
			get 
			{ 
                if (tgrid == null || tgrid.ActiveRow == null) return null;
				IEditBox iebRetVal = tgrid.ActiveRow.ActiveEB as IEditBox;
				if (!((Control)iebRetVal).Focused) return null;
				return iebRetVal;
			}
		}

		/// <summary>
		/// Same lookup as FocusedActiveEditBox, but without the focus check.
		/// </summary>
		public IEditBox ActiveEditBox
		{
			get 
			{ 
				if (tgrid == null || tgrid.ActiveRow == null) return null;
				IEditBox iebRetVal = tgrid.ActiveRow.ActiveEB as IEditBox;
				return iebRetVal;
			}
		}

        /// <summary>
        /// The default handler and the menu visibility are applied first, and then this control's
        /// own bindings are set on top of them. With no active row, both selections count as empty
        /// and the target counts as read-only, so the copy and quick-add commands are disabled.
        /// </summary>
        protected override void UpdateEditMenuStates()
        {
            DefaultCommandHandler.Instance.UpdateEditMenuStates(this);
            SetMenuVisibility();

			safeSetEnabledCommandBinding("Undo", this.UndoListLength > 0);
			safeSetEnabledCommandBinding("Redo", this.RedoListLength > 0);

			bool sourcesel = false;
			bool targetsel = false;
			bool somethingActive = true;
			bool targetReadOnly = true;

			if (tgrid == null || tgrid.ActiveRow == null)
			{
				somethingActive = false;
			}
			else
			{
				// A selection exists only when SelStart is not -1 and SelEnd is greater than it.
				// For example, SelStart 4 with SelEnd 4 is just a caret position and does not
				// count.
				sourcesel = tgrid.ActiveRow.SourceCell.SelStart != -1 && tgrid.ActiveRow.SourceCell.SelEnd > tgrid.ActiveRow.SourceCell.SelStart;
				targetsel = tgrid.ActiveRow.TargetCell.SelStart != -1 && tgrid.ActiveRow.TargetCell.SelEnd > tgrid.ActiveRow.TargetCell.SelStart;
				targetReadOnly = tgrid.ActiveRow.TargetCell.ReadOnly;
			}

			safeSetEnabledCommandBinding("CopySourceToTarget", somethingActive && !targetReadOnly);
			safeSetEnabledCommandBinding("CopySelectionToTarget", somethingActive && !targetReadOnly && sourcesel);
			safeSetEnabledCommandBinding(AppCommands.QuickAddTerm, somethingActive && sourcesel && targetsel);

			// Because && stops at the first false, IsTargetEditable is never called when no row is
			// active.
			safeSetEnabledCommandBinding("Confirm", somethingActive && Document.DataAccessor.IsTargetEditable(this.tgrid.ActiveRowNum));
			safeSetEnabledCommandBinding("ConfirmWithoutUpdate", somethingActive && Document.DataAccessor.IsTargetEditable(this.tgrid.ActiveRowNum));
			safeSetEnabledCommandBinding("ConfirmAndOverwrite", somethingActive && Document.DataAccessor.IsTargetEditable(this.tgrid.ActiveRowNum));
			
			// Joining and splitting also require an unfiltered, unsorted view and a document that
			// does not set NoSplitJoin.
			bool joinSplitEnabled = somethingActive && !Document.DataAccessor.IsFilteredSorted && Document.DataAccessor.IsTargetEditable(this.tgrid.ActiveRowNum) && !Document.NoSplitJoin;
			safeSetEnabledCommandBinding("JoinSegments", joinSplitEnabled);
			safeSetEnabledCommandBinding("SplitSegments", joinSplitEnabled);


            // The accessor's CanLockSegments is consulted only when there is a document with
            // status info. Otherwise all four lock commands are disabled.
            bool canWeLockAnything = false;  
            if (Document != null && this.Document.DocumentStatusInfo != null)
            {
                canWeLockAnything = Document.Accessor.CanLockSegments;
            }
            safeSetEnabledCommandBinding("Lock", canWeLockAnything);
            safeSetEnabledCommandBinding("LockUnlock", canWeLockAnything);
            safeSetEnabledCommandBinding("LockSpec", canWeLockAnything);
            safeSetEnabledCommandBinding("UnlockSpec", canWeLockAnything);

			safeSetEnabledCommandBinding("RevertSource", somethingActive && Document.DataAccessor.IsSourceEdited(this.tgrid.ActiveRowNum));
			safeSetEnabledCommandBinding("EditSource", somethingActive && Document.DataAccessor.IsTargetEditable(this.tgrid.ActiveRowNum));
        }

		/// <summary>
		/// ShowPreview is checked only when the preview content is found and is visible. The
		/// preview's MenuCheck is set to match. All of this is skipped if the binding is not
		/// registered yet.
		/// </summary>
		private void updateShowPreviewMenuState()
		{
			if (commandBindingTable[ "ShowPreview" ] != null)
			{
				Content cntPreview = findPreviewContent();
				commandBindingTable[ "ShowPreview" ].IsChecked = (cntPreview != null && cntPreview.Visible);
				tprev.MenuCheck = commandBindingTable[ "ShowPreview" ].IsChecked;
			}
		}


		/// <summary>
		/// The preview check state is refreshed first, then the edit-menu command states.
		/// </summary>
		protected override void handleUpdateCommandUI()
		{
			updateShowPreviewMenuState();
			UpdateEditMenuStates();
		}

		/// <summary>
		/// False when there is no binder, for example before a document is attached or after an
		/// emergency close.
		/// </summary>
		internal bool EditSourceMode
		{
			get { return dataBinder != null && dataBinder.EditSourceMode; }
		}
    }
}
