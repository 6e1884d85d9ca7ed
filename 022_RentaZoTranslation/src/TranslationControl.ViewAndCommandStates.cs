/*
 * Keeps the translation grid, its status bars and the enabled, visible and checked states of the
 * document's commands in step with the document and the current selection, and loads number-format
 * settings for the document's languages. updateView is the central refresh: when the row count has
 * drifted it attaches a fresh data binder, then refreshes rows, status bars, the version menu,
 * review and comment panes, and finally calls UpdateCommandUI. handleUpdateCommandUI runs the
 * command-state passes in a fixed order: view pane, edit menu, translation menu, monolingual
 * review, view pane commands and change tracking. The hit-command pass picks visibility and
 * enabling from the runtime type of the active hit. Number settings are stored as clones of
 * objects obtained from the shared immersive editor settings.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using Crownwood.DotNetMagic.Docking;
using Bridarix.Utils;
using Microsoft.Extensions.DependencyInjection;
using MouseSB;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Editing;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.LightResources.KeyboardShortcuts;
using RentaZo.QA;
using RentaZo.Termbase.GUI;
using RentaZo.Common.Job;
using RentaZo.Common.Logging;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common.Model;
using RentaZo.TranslationEnvironment.Common.Numbers;
using RentaZo.Termbase.TBAddin;

namespace RentaZo.Translation
{
	public partial class TranslationControl : AddTermEnabledControl, Antidote.IAntidoteContentSource, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IPreviewGuiContext, ISB, IChangeTrackerControl, ITranslationContext
	{
		/// <summary>
		/// On the first call, while NumberRecognizerFactory is still null, this loads both target
		/// and source number settings and resolves the factory from the service container. On later
		/// calls it reloads only the target settings, and only when the target language code has
		/// changed, so the source settings keep their first values. GetRequiredService throws if no
		/// INumberRecognizerFactory is registered.
		/// </summary>
		private void initNumberRecognizer(string targetLangCode, string sourceLangCode)
		{
			if (NumberRecognizerFactory == null)
			{
				targetNumberSettings = ImmersiveEditorSettings.Instance.GetNumberFormatOverride(targetLangCode).Clone();
				sourceNumberSettings = ImmersiveEditorSettings.Instance.GetDefaultNumberSettings(sourceLangCode).Clone();
				NumberRecognizerFactory = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<INumberRecognizerFactory>();
			}
			else if (targetNumberSettings.LanguageCode != targetLangCode)
			{
				targetNumberSettings = ImmersiveEditorSettings.Instance.GetNumberFormatOverride(targetLangCode).Clone();
			}
		}	

		/// <summary>
		/// Unlike initNumberRecognizer, this reloads both settings every time. The factory is
		/// resolved only if it is still null, so an existing factory instance is kept.
		/// </summary>
		private void refreshNumberRecognizer(string targetLangCode, string sourceLangCode)
		{
			targetNumberSettings = ImmersiveEditorSettings.Instance.GetNumberFormatOverride(targetLangCode).Clone();
			sourceNumberSettings = ImmersiveEditorSettings.Instance.GetDefaultNumberSettings(sourceLangCode).Clone();
			if (NumberRecognizerFactory == null)
			{
				NumberRecognizerFactory = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<INumberRecognizerFactory>();
			}
		}

		/// <summary>
		/// Without a document there are no language codes to read, so nothing is refreshed.
		/// </summary>
		private void immersiveEditorSettingsChanged()
		{
			if (document == null)
			{
				return;
			}
			refreshNumberRecognizer(document.GetTargetLanguageCode(), document.GetSourceLanguageCode());
		}

		/// <summary>
		/// Event handler for when mqLayoutSettings changes.
		/// </summary>
		private void MQLayoutSettings_MQLayoutSettingsChanged()
		{
			// The path refresh is queued through AsyncInvoke rather than run inside the
			// settings-change callback.
			InvokeHelper.AsyncInvoke(this, new Action(updateDisplayedRelativePath));
		}

		/// <summary>
		/// Updates this view only. 
		/// </summary>
		public override void UpdateView()
		{
			// This is a one-shot skip. Clearing the flag here means only the first UpdateView call
			// after it was set is ignored, and later calls refresh normally.
			if (noSecondUpdateJustAfterInitialisingGrid)
			{
				noSecondUpdateJustAfterInitialisingGrid = false;
				return;
			}

			updateView(false);
		}

		/// <summary>
		/// Forces everything to update everything.
		/// </summary>
		public void ForceUpdateFullView()
		{
			// Passing true makes updateView call ForceUpdateView on the binder instead of
			// UpdateView.
			updateView(true);
		}

		public override RentaZo.LightResources.KeyboardShortcuts.ShortcutContext ShortcutContext
		{
			get
			{
				return ShortcutContext.TranslationDocument;
			}
		}

		/// <summary>
		/// The binder is rebuilt only when the grid's row count differs from the document
		/// accessor's, for instance after a split or join. The old active row number is kept while
		/// it is still in range.
		/// </summary>
		private void updateView(bool everything)
		{
			// Empty translation box, not initialised yet:
			if (dataBinder == null)
				return;
			if (closing || this.IsDisposed) // It is being disposed now, not safe to touch it:
				return;

			if (tgrid.RowCount != Document.Accessor.RowCount)
			{
				Document.Accessor.RecalculateSegmentStatistics();

				// Example: the old active row is 10 and the document now has 12 rows, so row 10
				// stays active. If the document has only 8 rows, the else branch makes row 7
				// active. With no active row (-1) and rows left, nothing is set.
				int oldRowNum = tgrid.ActiveRowNum;

				Guid rowID = (oldRowNum != -1 && oldRowNum < dataBinder.RowCount) ? dataBinder[oldRowNum].ID : Guid.Empty;

				// The grid's binder is detached first. The replacement is then built from the
				// current document and attached.
				tgrid.DataBinder = null;
				dataBinder = new TranslationGridDataBinder(Document);
				tgrid.DataBinder = dataBinder;

				// For instance, a split may have finished. If so, the active row stays:
				if (oldRowNum < dataBinder.RowCount)
				{
					if (oldRowNum != -1 && tgrid.RowCount > 0)
					{
						if (oldRowNum < tgrid.RowCount)
						{
							tgrid.ActiveRowNum = oldRowNum;
						} 
						else
						{
							// The grid can report fewer rows than the binder, so the active row is
							// clamped to the grid's last row.
							tgrid.ActiveRowNum = tgrid.RowCount -1;
						}
					}
				}
				else
				{
					// Deletion is also possible, but who cares:
					tgrid.ActiveRowNum = dataBinder.RowCount - 1;
				}

				// Every row from 0 to the new count is passed to the preview refresh, because rows
				// may have shifted anywhere.
				RefreshPreviewSegmentRange(0, dataBinder.RowCount, true, true);
			}

			// This runs after any rebuild above, so it always acts on the current binder.
			if (everything)
				dataBinder.ForceUpdateView();
			else
				dataBinder.UpdateView();

			// Update status bars as well:
			updateStatusBars();

			// The version menu, row review and active comments panes are refreshed after the grid
			// so that they see the updated rows.
			updateVersionMenuSectionStates();
			doUpdateRowReviewControl();
			doUpdateActiveCommentsControl();

			// When tags are inserted, CanUndo etc. flag should also be updated:
			UpdateCommandUI();
		}
		#region Command supports for the translation document
		/// <summary>
		/// Updates the status bars on the UI thread.
		/// </summary>
		public override void UpdateStatusBars()
		{
			// The update goes through InvokeHelper.SyncInvoke, unlike the layout-settings handler,
			// which uses AsyncInvoke.
			InvokeHelper.SyncInvoke(this, new Action(updateStatusBars));
		}

		public override bool SupportsBasicFormatting
		{
			get
			{
				// These capability checks pass the grid's active row number to the document as is,
				// including -1 when no row is active.
				return Document.SupportsBasicFormatting(tgrid.ActiveRowNum);
			}
		}

		public override bool SupportsSuperSubScript
		{
			get
			{
				return Document.SupportsSuperScriptSubScript(tgrid.ActiveRowNum);
			}
		}

		public override bool SupportsXmlCommands
		{
			get
			{
				return Document.SupportsXmlCommands(tgrid.ActiveRowNum);
			}
		}

		public override bool SupportsAddTerm
		{
			get
			{
				// Term adding is offered for every document, whatever row is active.
				return true;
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
				// The setter goes through doSetOverwriteMode rather than writing overwriteMode
				// directly.
				doSetOverwriteMode(value);
			}
		}

		public IEditBox FocusedActiveEditBox
		{
			get
			{
				// Returns the active row's edit box only while it has keyboard focus. It returns
				// null when the grid or active row is missing or the box is not focused. The cast
				// to Control throws if the edit box is not a WinForms control.
				if (tgrid == null || tgrid.ActiveRow == null)
					return null;

				IEditBox ac = tgrid.ActiveRow.ActiveEB;
				if (!((Control)ac).Focused)
					return null;
				else return ac;
			}
		}

		public IEditBox ActiveEditBox
		{
			get
			{
				// This is the same lookup without the focus test, so the box is returned even
				// while focus is elsewhere.
				if (tgrid == null || tgrid.ActiveRow == null)
					return null;

				IEditBox ac = tgrid.ActiveRow.ActiveEB;
				return ac;
			}
		}

		/* support functions: */

		protected override void UpdateEditMenuStates()
		{
			// Shared defaults are applied first, and this control's own rules then overwrite the
			// commands they set. The read-only old-version step at the end disables modifying
			// commands, so it must stay last.
			DefaultCommandHandler.Instance.UpdateEditMenuStates(this);

			SetMenuVisibility();

			// Undo and Redo are enabled only when their lists hold at least one entry.
			safeSetEnabledCommandBinding("Undo", UndoListLength > 0);
			safeSetEnabledCommandBinding("Redo", RedoListLength > 0);

			bool anySelection = false;
			bool targetSelection = false;

			bool docAndRowAtLeastSomeSelected = true;
			bool editableActiveRowsSelected = true;
			// There is no usable selection when the grid or active row is missing or the active
			// row number is past the document's last row. Every later read of tgrid.ActiveRow is
			// guarded by this flag.
			if ((tgrid == null) ||
				(tgrid.ActiveRow == null) ||
				(tgrid.ActiveRowNum >= Document.Accessor.RowCount))
			{
				docAndRowAtLeastSomeSelected = false;
			}
			// This starts from the active row's own editability and becomes true if any selected
			// row has an editable target. A selection with just one editable row therefore enables
			// the confirm commands.
			bool activeRowEditable = docAndRowAtLeastSomeSelected && Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum);

			if (docAndRowAtLeastSomeSelected)
			{
				foreach (int i in GetSelectedRowIndexes())
				{
					if (Document.Accessor.IsTargetEditable(i))
					{
						activeRowEditable = true;
						break;
					}
				}
			}
			// Source and target text selections are read from the active row only, not from the
			// other selected rows.
			anySelection = docAndRowAtLeastSomeSelected && tgrid.ActiveRow.SourceCell.HasSelection;
			targetSelection = docAndRowAtLeastSomeSelected && tgrid.ActiveRow.TargetCell.HasSelection;
			// Despite its name, this is true when a row is selected but neither the active row nor
			// any selected row is editable. The copy commands below are enabled only when it is
			// false.
			editableActiveRowsSelected = docAndRowAtLeastSomeSelected && !activeRowEditable;

			safeSetEnabledCommandBinding(AppCommands.CopySourceToTarget, docAndRowAtLeastSomeSelected && !editableActiveRowsSelected);//at least one has to be selected.

			safeSetEnabledCommandBinding("CopySelectionToTarget", docAndRowAtLeastSomeSelected && !editableActiveRowsSelected && anySelection);

			// QuickAddTerm and the nine rank commands need selected text in both the source and
			// the target of the active row.
			safeSetEnabledCommandBinding(AppCommands.QuickAddTerm, docAndRowAtLeastSomeSelected && anySelection && targetSelection);

			safeSetEnabledCommandBinding(AppCommands.AddAbbreviation, docAndRowAtLeastSomeSelected);

			safeSetEnabledCommandBinding(AppCommands.ToggleAutoPropagateEnable, docAndRowAtLeastSomeSelected);

			safeSetEnabledCommandBinding(AppCommands.AddTermToRank1, docAndRowAtLeastSomeSelected && anySelection && targetSelection);

			safeSetEnabledCommandBinding(AppCommands.AddTermToRank2, docAndRowAtLeastSomeSelected && anySelection && targetSelection);

			safeSetEnabledCommandBinding(AppCommands.AddTermToRank3, docAndRowAtLeastSomeSelected && anySelection && targetSelection);

			safeSetEnabledCommandBinding(AppCommands.AddTermToRank4, docAndRowAtLeastSomeSelected && anySelection && targetSelection);

			safeSetEnabledCommandBinding(AppCommands.AddTermToRank5, docAndRowAtLeastSomeSelected && anySelection && targetSelection);

			safeSetEnabledCommandBinding(AppCommands.AddTermToRank6, docAndRowAtLeastSomeSelected && anySelection && targetSelection);

			safeSetEnabledCommandBinding(AppCommands.AddTermToRank7, docAndRowAtLeastSomeSelected && anySelection && targetSelection);

			safeSetEnabledCommandBinding(AppCommands.AddTermToRank8, docAndRowAtLeastSomeSelected && anySelection && targetSelection);

			safeSetEnabledCommandBinding(AppCommands.AddTermToRank9, docAndRowAtLeastSomeSelected && anySelection && targetSelection);

			// The confirm-type commands follow the combined editability computed in the loop
			// above.
			safeSetEnabledCommandBinding(AppCommands.Confirm, activeRowEditable);
			safeSetEnabledCommandBinding(AppCommands.ConfirmWithoutUpdate, activeRowEditable);
			safeSetEnabledCommandBinding("Reject",activeRowEditable);
			safeSetEnabledCommandBinding("ConfirmAndOverwrite", activeRowEditable);

			// Split and join first require an editable selection and a document that is neither
			// filtered nor sorted and does not forbid split/join. Only then is the accessor asked
			// about the specific rows.
			bool canBeSplitOrJoinedOrLocked = docAndRowAtLeastSomeSelected && !Document.Accessor.IsFilteredSorted && activeRowEditable 
				&& !Document.Accessor.NoSplitJoinSegmentsOfDocument;
			bool canBeSplit = canBeSplitOrJoinedOrLocked;
			bool canBeJoined = canBeSplitOrJoinedOrLocked;
			if (canBeSplitOrJoinedOrLocked)
			{
				canBeSplit = Document.Accessor.CanSplitSegment(ActiveRowNum, null);
				int[] selRows = GetSelectedRowIndexes();

				// With fewer than two rows in Sel1, the join check covers the active row and the
				// next one (count 2). Otherwise it covers the selected range; for example, start 5
				// with length 3 checks rows 5 to 7.
				if (tgrid.Sel1.SelectionLength < 2)
				{
					canBeJoined = Document.Accessor.CanJoinSegments(ActiveRowNum, 2, null);
				}
				else canBeJoined = Document.Accessor.CanJoinSegments(tgrid.Sel1.SelectionStart, tgrid.Sel1.SelectionLength, null);
			}
			
			safeSetEnabledCommandBinding(AppCommands.JoinSegments, canBeJoined);
			safeSetEnabledCommandBinding(AppCommands.SplitSegments, canBeSplit);
			
			bool canLockSegments = false;
			if (Document != null)
			{
				// The lock state comes from the accessor alone and does not depend on the
				// selection.
				canLockSegments = Document.Accessor.CanLockSegments;
			}

			safeSetEnabledCommandBinding("LockUnlock", canLockSegments);

			// RevertSource needs a row whose source was edited. EditSource set here can be
			// overwritten by UpdateTranslationMenuStates, which runs after this method in
			// handleUpdateCommandUI.
			safeSetEnabledCommandBinding("RevertSource", docAndRowAtLeastSomeSelected && Document.Accessor.IsSourceEdited(tgrid.ActiveRowNum));

			safeSetEnabledCommandBinding("EditSource", docAndRowAtLeastSomeSelected && Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum));

			if (Document != null && Document.IsReadOnlyOldVersion)
			{
				// Because this runs after every enable above, a read-only old version overrides
				// them.
				DisableAllDocumentModificationCommands();
			}
		}

		private void UpdateTranslationMenuStates()
		{
			if (Document != null)
			{
				// The comment, warning, scan, spelling and hit commands need at least one row.
				// With a null Document, none of these states are changed.
				bool haveTRows = (Document.RowCount > 0);
				safeSetEnabledCommandBinding("AddComment", haveTRows);
				safeSetEnabledCommandBinding("EditWarnings", haveTRows);

				safeSetEnabledCommandBinding("ScanSegment", haveTRows);
				safeSetEnabledCommandBinding("Spelling", haveTRows);

				safeSetEnabledCommandBinding(AppCommands.InsertCurrentHit, haveTRows);

				// ChangeCurrentHit is offered only while at least one of the five hit commands is
				// visible, as decided by updateChangeCurrentHitCommandStates.
				bool HitCommandIsVisible = !this.CommandBindingTable[AppCommands.HitEdit].IsHidden
					|| !this.CommandBindingTable[AppCommands.HitDelete].IsHidden
					|| !this.CommandBindingTable[AppCommands.HitDeleteSourceAlternative].IsHidden
					|| !this.CommandBindingTable[AppCommands.HitDeleteTargetAlternative].IsHidden
					|| !this.CommandBindingTable[AppCommands.HitAddSelectionAsAlternative].IsHidden;
				safeSetEnabledCommandBinding(AppCommands.ChangeCurrentHit, haveTRows && HitCommandIsVisible);

				safeSetEnabledCommandBinding("MarkSelectedText", haveTRows);
				safeSetEnabledCommandBinding("WebSearch", haveTRows);
				// The corrector command is shown only when the tool is installed. It is enabled,
				// with the matching tooltip from resources, only when the document's target
				// language is supported.
				safeSetVisibleCommandBinding(AppCommands.RunAntidoteCorrector, Antidote.AntidoteHelper.AntidoteIsInstalled.Value);

				if(Antidote.AntidoteHelper.LanguageIsSupported(Document.GetTargetLanguageCode()))
				{
					safeSetEnabledCommandBinding(AppCommands.RunAntidoteCorrector, true);
					commandBindingTable[AppCommands.RunAntidoteCorrector].SetTooltip(RentaZoResourceManager.Instance.GetTrickyString("Commands.RunAntidoteCorrector.Tooltip"), "");
				}
				else
				{
					safeSetEnabledCommandBinding(AppCommands.RunAntidoteCorrector, false);
					commandBindingTable[AppCommands.RunAntidoteCorrector].SetTooltip(RentaZoResourceManager.Instance.GetTrickyString("Commands.RunAntidoteCorrector.Tooltip.Disabled"), "");
				}


				// Outside source-editing mode, EditSource is enabled for a row that is not locked
				// when the project allows source editing and the document has not disabled it. A
				// missing active row yields null from ?., which counts as not locked.
				if (dataBinder != null && !dataBinder.EditSourceMode)
				{
					safeSetEnabledCommandBinding("EditSource", tgrid.ActiveRow?.Data.EditableData.Locked != true && Document.Accessor.ProjectContext.SourceTextEditingIsAllowed && !Document.Accessor.DocumentInfo.DynamicInfo.SourceEditingDisabled);
				}
			}
		}

		/// <summary>
		/// This only disables, and it covers clipboard, editing, confirm, split/join, tag, comment
		/// and history commands. Any later command-state pass recomputes the states it touches.
		/// </summary>
		private void DisableAllDocumentModificationCommands()
		{
			safeSetEnabledCommandBinding(AppCommands.Copy, false);
			safeSetEnabledCommandBinding(AppCommands.Cut, false);
			safeSetEnabledCommandBinding(AppCommands.Paste, false);

			safeSetEnabledCommandBinding(AppCommands.InsertSymbol, false);
			safeSetEnabledCommandBinding(AppCommands.InsertSpecialChar, false);
			safeSetEnabledCommandBinding(AppCommands.DeleteToEndOfSegment, false);
			safeSetEnabledCommandBinding(AppCommands.ToggleCase, false);

			safeSetEnabledCommandBinding("Undo", false);
			safeSetEnabledCommandBinding("Redo", false);

			safeSetEnabledCommandBinding(AppCommands.CopySourceToTarget, false);
			safeSetEnabledCommandBinding("CopySelectionToTarget", false);

			safeSetEnabledCommandBinding("Confirm", false);
			safeSetEnabledCommandBinding("ConfirmWithoutUpdate", false);
			safeSetEnabledCommandBinding("Reject", false);
			safeSetEnabledCommandBinding("ConfirmAndOverwrite", false);

			safeSetEnabledCommandBinding(AppCommands.JoinSegments, false);
			safeSetEnabledCommandBinding(AppCommands.SplitSegments, false);
			safeSetEnabledCommandBinding("LockUnlock", false);
			safeSetEnabledCommandBinding("RevertSource", false);
			safeSetEnabledCommandBinding("EditSource", false);

			safeSetEnabledCommandBinding("InsertNextVeldeviklation", false);
			safeSetEnabledCommandBinding("InsertAssembledHit", false);
			safeSetEnabledCommandBinding("AutoLookupInsert", false);

			safeSetEnabledCommandBinding("InsertCurrentHit", false);
			safeSetEnabledCommandBinding("EditSource", false);
			safeSetEnabledCommandBinding("EditSource", false);

			safeSetEnabledCommandBinding(AppCommands.TagInsertionMode, false);
			safeSetEnabledCommandBinding(AppCommands.InsertAllTag, false);
			safeSetEnabledCommandBinding(AppCommands.RemoveAllTags, false);

			safeSetEnabledCommandBinding("AddComment", false);
			safeSetEnabledCommandBinding("EditWarnings", false);
			safeSetEnabledCommandBinding("Spelling", false);
			
			safeSetEnabledCommandBinding("RunRegexTagger", false);
			safeSetEnabledCommandBinding("ToggleInsert", false);
			safeSetEnabledCommandBinding(AppCommands.ReorderTags, false);
			safeSetEnabledCommandBinding(AppCommands.CopyNextTagSequence, false);
			safeSetEnabledCommandBinding(AppCommands.InsertNewInlineTag, false);
			safeSetEnabledCommandBinding(AppCommands.InsertShortcutTag, false);
			safeSetEnabledCommandBinding(AppCommands.EditInlineTag, false);
			safeSetEnabledCommandBinding(AppCommands.QuickInsertTag, false);
			safeSetEnabledCommandBinding(AppCommands.InsertSymbol, false);
			safeSetEnabledCommandBinding(AppCommands.InsertSpecialChar, false);
			safeSetEnabledCommandBinding(AppCommands.ToggleCase, false);

			safeSetEnabledCommandBinding("RowHistory", false);
			safeSetEnabledCommandBinding("RevertOldVersion", false);

			safeSetEnabledCommandBinding("MarkSelectedText", false);

			// Commands that depend on minimum-version tracking are switched off through their own
			// helper.
			disableAllMinVersionTrackingCommands();
		}
		#endregion
		#region Show/hide hit list

		private void updateShowViewPaneMenuState()
		{
			// Nothing is done when the ShowViewPane binding is absent. The preview counts as shown
			// only when the pane is visible with its first tab selected, and SwitchPaneContent is
			// enabled only while the pane is visible.
			if (commandBindingTable["ShowViewPane"] != null)
			{
				Content c = findViewPaneContent();
				bool visible = c != null && c.Visible;
				commandBindingTable["ShowViewPane"].IsChecked = visible;
				tprev.PreviewManager.PreviewIsShown = visible && viewpane.SelectedIndex == 0;
				commandBindingTable["SwitchPaneContent"].IsEnabled = visible;
			}
		}
		#endregion

		protected override void handleUpdateCommandUI()
		{
			// The view pane runs first because it sets the preview's shown flag. The edit menu
			// runs before the translation menu, so the translation menu's EditSource rule takes
			// effect last.
			updateShowViewPaneMenuState();
			UpdateEditMenuStates();
			UpdateTranslationMenuStates();
			// MonolingualReview is enabled only when the current project has at least one
			// monolingual review session.
			commandBindingTable["MonolingualReview"].IsEnabled = (GlobalServiceManager.Instance.BaseServices.Application.CurrentProject as IRentaZoProject).MonoLingReviewSessionCount > 0;
			updateViewPaneCommands();
			UpdateChangeTrackingStates();
		}

		internal bool EditSourceMode
		{
			get
			{
				// Returns false before any binder exists.
				return dataBinder != null && dataBinder.EditSourceMode;
			}
		}

		#region Translation menu and hits

		internal void UpdateTranslationHitsCommandStates()
		{
			// Hit command visibility is recomputed from the active hit first, because the
			// ChangeCurrentHit rule below reads it. Unlike UpdateTranslationMenuStates, this also
			// handles a null Document.
			updateChangeCurrentHitCommandStates();

			bool haveTRows = Document != null && Document.RowCount > 0;
			bool HitCommandIsVisible = !this.CommandBindingTable[AppCommands.HitEdit].IsHidden
				|| !this.CommandBindingTable[AppCommands.HitDelete].IsHidden
				|| !this.CommandBindingTable[AppCommands.HitDeleteSourceAlternative].IsHidden
				|| !this.CommandBindingTable[AppCommands.HitDeleteTargetAlternative].IsHidden
				|| !this.CommandBindingTable[AppCommands.HitAddSelectionAsAlternative].IsHidden;

			safeSetEnabledCommandBinding(AppCommands.ChangeCurrentHit, haveTRows && HitCommandIsVisible);
		}

		private void updateChangeCurrentHitCommandStates()
		{
			// ConfirmAndOverwrite is reset to disabled first. It stays off when no hit is active
			// and for every hit except a qualifying translation memory hit.
			safeSetEnabledCommandBinding(AppCommands.ConfirmAndOverwrite, false);

			// -1 means no active hit row. In that case only the reset above applies, and all other
			// hit commands keep their previous states.
			if (transResultControl.TranslationHitsControl.ActiveRowNum == -1)
				return;
			ITextPairProvider thrd = transResultControl.TranslationHitsControl.ActiveRow.Data;
			if (thrd == null)
				return;

			// The type tests below set states one after another, so when two tests touch the same
			// command, the later one decides.
			LSCHit lscHit = thrd as LSCHit;
			if (lscHit == null)
			{
				safeSetVisibleCommandBinding(AppCommands.HitConcordance, false);
				safeSetVisibleCommandBinding(AppCommands.HitInsertTargetIntoTranslation, true);
			}
			if (lscHit != null)
			{
				if (string.IsNullOrEmpty(lscHit.Target)) // LSC Hit without target is only source for concordance
				{
					safeSetVisibleCommandBinding(AppCommands.HitConcordance, true);
					safeSetVisibleCommandBinding(AppCommands.HitInsertTargetIntoTranslation, false);
				}
				else
				{
					safeSetVisibleCommandBinding(AppCommands.HitConcordance, false);
					safeSetVisibleCommandBinding(AppCommands.HitInsertTargetIntoTranslation, true);
				}
			}

			CorpusHit hitCorpusHit = thrd as CorpusHit;
			if (hitCorpusHit == null)
			{
				safeSetVisibleCommandBinding(AppCommands.HitOpenInCorpusDocument, false);
				safeSetVisibleCommandBinding(AppCommands.HitInsertTargetIntoTranslation, true);
			}
			else
			{
				safeSetVisibleCommandBinding(AppCommands.HitOpenInCorpusDocument, true);
				// A corpus hit without a target segment has nothing to insert, so the insert
				// command is hidden.
				if (hitCorpusHit.TargetSegment == null)
				{
					safeSetVisibleCommandBinding(AppCommands.HitInsertTargetIntoTranslation, false);
				}
				else
				{
					safeSetVisibleCommandBinding(AppCommands.HitInsertTargetIntoTranslation, true);
				}
			}

			// A translation memory hit shows insert, edit and delete and hides the three
			// alternative commands. It then returns, so the termbase and terminology branches
			// never run for it.
			TMHitClient tmHit = thrd as TMHitClient;
			if (tmHit != null)
			{
				safeSetVisibleCommandBinding(AppCommands.HitInsertTargetIntoTranslation, true);
				safeSetVisibleCommandBinding(AppCommands.HitEdit, true);
				safeSetVisibleCommandBinding(AppCommands.HitDelete, true);
				safeSetVisibleCommandBinding(AppCommands.HitDeleteSourceAlternative, false);
				safeSetVisibleCommandBinding(AppCommands.HitDeleteTargetAlternative, false);
				safeSetVisibleCommandBinding(AppCommands.HitAddSelectionAsAlternative, false);

				// && binds tighter than ||, so deletion is allowed for a local memory, or for a
				// remote one only with Update permission.
				bool allowedToDelete =
					tmHit.ProjectInfo.GlobalInfo.IsLocal() ||
					tmHit.ProjectInfo.GlobalInfo.IsRemote() &&
						PermissionHelper.IsAuthorized(tmHit.ProjectInfo.Permission, (int)TranslationMemoryPCR.Permissions.Update);
				safeSetEnabledCommandBinding(AppCommands.HitDelete, allowedToDelete);

				// ConfirmAndOverwrite needs a primary memory that allows multiple translations.
				// The match rate must be exactly 101 when context is used, or exactly 100 when it
				// is not; for example, a rate of 100 with UseContext set leaves it disabled.
				bool preferred =
					tmHit.ProjectInfo.IsPrimary
					&& tmHit.ProjectInfo.GlobalInfo.AllowMultipleTranslations
					&& (
						tmHit.ProjectInfo.GlobalInfo.UseContext && tmHit.MatchRate == 100 + 1
						||
						!tmHit.ProjectInfo.GlobalInfo.UseContext && tmHit.MatchRate == 100);
				safeSetEnabledCommandBinding(AppCommands.ConfirmAndOverwrite, preferred);
				return;
			}

			TBHitWithTopics tbHitWithTopics = thrd as TBHitWithTopics;
			if (tbHitWithTopics != null && tbHitWithTopics.TBHit != null)
			{
				safeSetVisibleCommandBinding(AppCommands.HitInsertTargetIntoTranslation, true);
				safeSetVisibleCommandBinding(AppCommands.HitEdit, true);
				safeSetVisibleCommandBinding(AppCommands.HitDelete, true);
				safeSetVisibleCommandBinding(AppCommands.HitDeleteSourceAlternative, true);
				safeSetVisibleCommandBinding(AppCommands.HitDeleteTargetAlternative, true);
				safeSetVisibleCommandBinding(AppCommands.HitAddSelectionAsAlternative, true);
				safeSetEnabledCommandBinding(AppCommands.HitEdit, true);

				// Local termbases skip every permission check. For other termbases, deletion needs
				// Review permission when moderated and Modify permission otherwise.
				bool isModerated = tbHitWithTopics.TBHit.ProjectInfo.GlobalInfo.IsModerated;
				bool isL = tbHitWithTopics.TBHit.ProjectInfo.GlobalInfo.IsLocal();
				bool isAuthM = isL || PermissionHelper.IsAuthorized(tbHitWithTopics.TBHit.ProjectInfo.Permission, (int)TermbasePCR.Permissions.Review);
				bool isAuthA = isL || PermissionHelper.IsAuthorized(tbHitWithTopics.TBHit.ProjectInfo.Permission, (int)TermbasePCR.Permissions.Modify);
				if (!tbHitWithTopics.TBHit.ProjectInfo.GlobalInfo.IsQTerm)
				{
					bool allowedToDelete = isL ||
						(isModerated
							? isAuthM
							: isAuthA
						);
					// Deleting a whole entry also needs a server meeting the minimum version and
					// no terms in languages other than the hit's source and target. Deleting
					// alternatives needs only the permission.
					bool serverIsAllowed = isL || ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.DeleteTermBaseEntry, tbHitWithTopics.TBHit.ProjectInfo.GlobalInfo.Url);

					safeSetEnabledCommandBinding(AppCommands.HitDelete, allowedToDelete && serverIsAllowed && !HasOtherLanguageTerm(tbHitWithTopics));
					safeSetEnabledCommandBinding(AppCommands.HitDeleteSourceAlternative, allowedToDelete);
					safeSetEnabledCommandBinding(AppCommands.HitDeleteTargetAlternative, allowedToDelete);
					// Adding a selection as an alternative needs a local termbase or Review
					// permission, whether or not the termbase is moderated.
					safeSetEnabledCommandBinding(AppCommands.HitAddSelectionAsAlternative, isL | isAuthM);
				}
				else
				{
					// Hits from a termbase flagged IsQTerm keep all five commands visible but get
					// the four delete and add commands disabled.
					safeSetEnabledCommandBinding(AppCommands.HitDelete, false);
					safeSetEnabledCommandBinding(AppCommands.HitDeleteSourceAlternative, false);
					safeSetEnabledCommandBinding(AppCommands.HitDeleteTargetAlternative, false);
					safeSetEnabledCommandBinding(AppCommands.HitAddSelectionAsAlternative, false);
				}
				return;
			}

			// This is reached only for hits that are neither translation memory nor termbase hits.
			// A terminology hit from the plugin with this ID gets only a visible, enabled edit
			// command. Any other hit shows edit and add-alternative only when its plugin supports
			// them, and a non-terminology hit hides both.
			TerminologyHit termHit = thrd as TerminologyHit;
			if (termHit != null && termHit.PluginID == "TaasClient")
			{
				safeSetVisibleCommandBinding(AppCommands.HitEdit, true);
				safeSetEnabledCommandBinding(AppCommands.HitEdit, true);

				safeSetVisibleCommandBinding(AppCommands.HitDelete, false);
				safeSetVisibleCommandBinding(AppCommands.HitDeleteSourceAlternative, false);
				safeSetVisibleCommandBinding(AppCommands.HitDeleteTargetAlternative, false);
				safeSetVisibleCommandBinding(AppCommands.HitAddSelectionAsAlternative, false);
			}
			else
			{
				safeSetVisibleCommandBinding(AppCommands.HitEdit, termHit != null && TBAddinManager.Instance.SupportsModifyingExistingTerms(termHit.PluginID));
				safeSetVisibleCommandBinding(AppCommands.HitDelete, false);
				safeSetVisibleCommandBinding(AppCommands.HitDeleteSourceAlternative, false);
				safeSetVisibleCommandBinding(AppCommands.HitDeleteTargetAlternative, false);
				safeSetVisibleCommandBinding(AppCommands.HitAddSelectionAsAlternative, termHit != null && TBAddinManager.Instance.SupportsAddingNewTerms(termHit.PluginID));
			}
		}

		private bool HasOtherLanguageTerm(TBHitWithTopics tbHitWithTopics)
		{
			// The hit's source and target languages are mapped to the nearest languages the entry
			// contains, and the code then looks for any other language holding at least one term.
			// With no target language, only the source is excluded. Example: an entry with
			// English, German and French terms and an English-to-German hit returns true because
			// of French.
			TBLanguageData languages = tbHitWithTopics.TBHit.Entry.Languages;
			string sourceLangCode = languages.GetNearestContained(tbHitWithTopics.TBHit.SourceLanguage);
			string targetLangCode = tbHitWithTopics.TBHit.TargetLanguage != null ? languages.GetNearestContained(tbHitWithTopics.TBHit.TargetLanguage) : null;
			bool hasOtherLanguages =
				languages
					.WhereLanguage(lang => lang.Key != sourceLangCode && lang.Key != targetLangCode && lang.Value.Terms.Count > 0)
					.Any();
			return hasOtherLanguages;
		}

		#endregion

		/// <summary>
		/// get the instance of QA Checkable unit from the view to process it.
		/// </summary>
		/// <returns></returns>
		internal CheckableUnit GetQACheckableUnitFromView(int gridRowNum, TagDefinition tagDefinitionForRow, Segment precedingSegment, Segment followingSegment, string contextId)
		{
			// Delegates to the row control at gridRowNum, passing the tag definition, the
			// neighbouring segments and the context ID through unchanged.
			TranslationRowControl rowAtIndex = tgrid.GetRow(gridRowNum);
			return rowAtIndex.GetQACheckableUnitFromView(tagDefinitionForRow, precedingSegment, followingSegment, contextId);
		}
	}
}
