/*
 * Inserts lookup hits into the active target cell and confirms segments, either the active row or
 * a grid selection. onHitRowInsert checks the row, resolves the hit and picks append or overwrite
 * mode. doInsertHitRow then branches on the hit's runtime type and adjusts the target segment
 * before either inserting at the current target or recording it as an inserted match through
 * addInsertedMatchToGridRowAndUpdateUI, which adds track-changes pre and post processing around
 * the target replacement. doConfirm flushes the editor, checks for a primary TM and hands off to
 * doConfirmActiveRow or a multi-row path. Single-row confirms run inside a merge bookmark and
 * selections inside a full copy, each closed with an undo message chosen from whether propagation
 * or TM updates happened.
 */
using Bridarix.Utils.Application;

using RentaZo.ApplicationFramework;
using RentaZo.CommonControls;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Framework;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Editing;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.PreviewFramework;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Termbase.Common;
using RentaZo.Translation.Antidote;
using RentaZo.Translation.Telemetry;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.TranslationMemory.Common;

using System;
using System.Linq;
using System.Windows.Forms;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;
using GotoNextOptions = RentaZo.Controls.Application.UserSettings.GotoNextOptions;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Translation
{
	public partial class TranslationControl :
		AddTermEnabledControl,
		IAntidoteContentSource,
		IUndoable,
		RentaZo.Controls.ISearchableControl,
		RentaZo.Controls.IEditableControlEx,
		RentaZo.Controls.ISelectedSegmentsSourceControl,
		RentaZo.Controls.ISegmentPairSourceControlEx,
		IPreviewGuiContext,
		MouseSB.ISB,
		IChangeTrackerControl,
		ITranslationContext
	{
        #region Editing

        private void doInsertHitRow(object arg, ushort newSegmentStatus, TranslationControl.HitInsertModes him)
		{
			// ActiveRowNum is -1 when no row is active; the method then returns without inserting
			// anything, as it does for read-only rows.
			int row = this.tgrid.ActiveRowNum;
			if (row == -1)
				return;

		    if (Document.Accessor.IsReadonly(row))
                return;

			// Plain strings are rejected outright, so callers must pass a Segment or a hit object.
			if (arg is string)
				throw new InvalidOperationException("doInsertHitRow no longer supports string insertion");
			else if (arg is Segment)
			{
				// A bare Segment replaces the whole target whatever the insert mode, after being
				// made compatible with the row's formatting, and focus goes back to the active
				// row.
				tgrid.ActiveRow.ReplaceTarget(createFormattingCompatibleSegment(row, arg as Segment), true, true);

                tgrid.ActiveRow.SetTranslationStateInView(newSegmentStatus);

                this.tgrid.FocusActiveRow();
				return;
			}
			else if (arg is ITextPairProvider)
			{
				// For TM-style hits a patched hit contributes its patched target instead of
				// GetText2. Line breaks are removed only when present, then formatting the row
				// cannot hold is stripped using the row's basic-formatting and
				// superscript/subscript flags.
				if (arg is TMHit || arg is EmbeddedFuzzyHit || arg is PatchedTMHit)
				{
					Segment targetSegment = null;
					IFuzzyHit fuzzyHit = arg as IFuzzyHit;
					ITextPairProvider tpp = arg as ITextPairProvider;
					Segment origTargetSegment = (arg is PatchedHit) ? (arg as PatchedHit).PatchedTarget : tpp.GetText2;
					if (origTargetSegment.FinalText.StoredText.Contains("\n") || origTargetSegment.FinalText.StoredText.Contains("\r"))
						targetSegment = this.removeNewLines(origTargetSegment);
					else
						targetSegment = origTargetSegment;
                    targetSegment = targetSegment.StripUnsupportedFormatting(Document.Accessor.SupportsBasicFormatting(row), Document.Accessor.SupportsSuperScriptSubScript(row));

                    // Overwrite hands the segment to insertIntoCurrentTarget and records no
                    // inserted match. Append replaces the target through
                    // addInsertedMatchToGridRowAndUpdateUI and also stores the match details,
                    // including the patched match rate setting.
                    if (him == HitInsertModes.Overwrite)
					{
						this.insertIntoCurrentTarget(targetSegment, false);
					}
					else
					{
						InsertedMatch im = InsertedMatchHelper.CreateInsertedMatch(fuzzyHit, false, LookupSettings.Instance.StorePatchedMatchRate);
						this.addInsertedMatchToGridRowAndUpdateUI(targetSegment, im);
					}

					tgrid.ActiveRow.SetTranslationStateInView(newSegmentStatus);

					return;
				}
				else if (arg is CorpusHit || arg is PatchedCorpusHit)
				{
					// sh is null whenever the cast to CorpusHit fails, so only a CorpusHit without
					// a target segment opens the corpus documents instead of being inserted.
					CorpusHit sh = arg as CorpusHit;
					if (sh != null && sh.TargetSegment == null)
					{
						this.doHitOpenInCorpusDocuments(sh);
						return;
					}
					IFuzzyHit fuzzyHit = arg as IFuzzyHit;
					// Unlike the TM branch, corpus targets skip line-break removal and rely on
					// createFormattingCompatibleSegment alone.
					Segment targetSegment = (arg is PatchedCorpusHit) ? (arg as PatchedCorpusHit).PatchedTarget : fuzzyHit.TargetSegment;
					Segment formattingCompatibleSegment = createFormattingCompatibleSegment(row, targetSegment);
					if (him == HitInsertModes.Overwrite)
					{
						this.insertIntoCurrentTarget(formattingCompatibleSegment, false);
					}
					else
					{
						InsertedMatch im = InsertedMatchHelper.CreateInsertedMatch(fuzzyHit, false, LookupSettings.Instance.StorePatchedMatchRate);
						this.addInsertedMatchToGridRowAndUpdateUI(formattingCompatibleSegment, im);
					}
					tgrid.ActiveRow.SetTranslationStateInView(newSegmentStatus);
					return;
				}
                else if (arg is LSCHit)
				{
					// LSC and termbase hits are handed to their own insert helpers and do not
					// change the translation state here.
					insertLSCHit(arg as LSCHit);
					return;
                }
                else if (arg is TBHit)
                {
                    insertTBHit(arg as TBHit);
                    return;
                }
                else if (arg is TBHitWithTopics)
                {
                    insertTBHit((arg as TBHitWithTopics).TBHit);
                    return;
                }
                else if (arg is MachineTranslatableHit)
				{
					// Machine translation hits always go through the inserted-match path, ignoring
					// the insert mode, and leave the segment status unchanged.
					Segment targetSegment = createFormattingCompatibleSegment(row, (arg as MachineTranslatableHit).GetText2);
					InsertedMatch im = InsertedMatchHelper.CreateInsertedMatch(arg as MachineTranslatableHit, targetSegment);
					this.addInsertedMatchToGridRowAndUpdateUI(targetSegment, im);
					return;
				}
				else if (arg is ManualMachineTranslatableHit)
				{
					// Manual MT hits honour the insert mode but, like other MT hits, do not set
					// newSegmentStatus.
					Segment targetSegment = createFormattingCompatibleSegment(row, (arg as ManualMachineTranslatableHit).GetText2);
					if (him == HitInsertModes.Overwrite)
					{
						this.insertIntoCurrentTarget(targetSegment, false);
					}
					else
					{
						InsertedMatch im = InsertedMatchHelper.CreateInsertedMatch(arg as ManualMachineTranslatableHit, targetSegment);
						this.addInsertedMatchToGridRowAndUpdateUI(targetSegment, im);
					}
					return;
				}
				else if (arg is TMPluginHit)
				{
					TMPluginHit tmPluginHit = arg as TMPluginHit;
					ITextPairProvider tpp = arg as ITextPairProvider;
					// Plugin hits follow the TM pattern without line-break removal, and their
					// inserted match is built without the patched-rate flag.
					Segment targetSegment = createFormattingCompatibleSegment(row, tpp.GetText2);
					if (him == HitInsertModes.Overwrite)
					{
						this.insertIntoCurrentTarget(targetSegment, false);
					}
					else
					{
						InsertedMatch im = InsertedMatchHelper.CreateInsertedMatch(tmPluginHit, false);
						this.addInsertedMatchToGridRowAndUpdateUI(targetSegment, im);
					}
					tgrid.ActiveRow.SetTranslationStateInView(newSegmentStatus);
					return;
				}
				else if (arg is TerminologyHit)
				{
					// Only the plain text of a terminology hit is inserted, so its tags and
					// formatting are dropped.
					insertIntoCurrentTarget((arg as TerminologyHit).GetText2.FinalView.PlainText, true);
					return;
				}
				else if (arg is EmbeddedMTHit)
				{
					Segment targetSegment = createFormattingCompatibleSegment(row, (arg as EmbeddedMTHit).GetText2);
					InsertedMatch im = InsertedMatchHelper.CreateInsertedMatch(arg as EmbeddedMTHit);
					this.addInsertedMatchToGridRowAndUpdateUI(targetSegment, im);
					return;
				}
				else if (arg is EmbeddedTerminologyHit)
				{
					// Embedded terminology hits pass the whole segment rather than its plain text.
					insertIntoCurrentTarget((arg as EmbeddedTerminologyHit).GetText2, true);
					return;
				}

				// Any other ITextPairProvider falls through to here: line breaks are removed, only
				// the plain text is inserted and the status is updated.
				Segment s = null;
				if ((arg as ITextPairProvider).GetText2.FinalText.StoredText.Contains("\n")
					|| (arg as ITextPairProvider).GetText2.FinalText.StoredText.Contains("\r"))
					s = removeNewLines((arg as ITextPairProvider).GetText2);
				else
					s = (arg as ITextPairProvider).GetText2;
				insertIntoCurrentTarget(s.FinalView.PlainText, true);
				tgrid.ActiveRow.SetTranslationStateInView(newSegmentStatus);
				return;
			}
			// Arguments that are neither Segment nor ITextPairProvider end here with an exception.
			throw new InvalidOperationException("doInsertHitRow does not know this type of argument");
		}

		/// <summary>
		/// The inserted match is set on the row before the target changes. With track changes on,
		/// the segment may be wrapped before the replace, and after it
		/// postProcessHitForTrackChanges may rewrite it, which triggers a second ReplaceTarget.
		/// </summary>
		private void addInsertedMatchToGridRowAndUpdateUI(Segment targetSegment, InsertedMatch im)
		{
			tgrid.ActiveRow.SetInsertedMatchInView(im);

			if (changeTrackingEnabledState.IsChangeTrackingEnabled())
				targetSegment = this.preProcessHitForTrackChanges(targetSegment, im);

			tgrid.ActiveRow.ReplaceTarget(targetSegment, true, true);
            // Index 1 of the view pane is the review pane, which gets its inserted-match display
            // refreshed only while it is showing.
            if (viewpane.SelectedIndex == 1)  //Review pane
			{
				rrev.UpdateInsertedMatchDisplay(im);
			}

			if (changeTrackingEnabledState.IsChangeTrackingEnabled() && postProcessHitForTrackChanges(ref targetSegment, im.HitForOriginalSegementVersion))
				tgrid.ActiveRow.ReplaceTarget(targetSegment, true, true);
		}

		/// <summary>
		/// Only a hit of 100% or more that is not for the original segment version, on a source
		/// that is entirely a tracked insertion, becomes a full tracked insertion. An 85% hit, or a
		/// partly inserted source, passes through unchanged.
		/// </summary>
		private Segment preProcessHitForTrackChanges(Segment targetSegment, InsertedMatch im)
		{
			Segment origSource = tgrid.ActiveRow.SourceCell.Segment;
			if (!im.HitForOriginalSegementVersion && im.MatchRate >= 100 && SegmentBuilder.IsFullInsertion(origSource))
				targetSegment = SegmentBuilder.CreateFullInsertionOfSegment(targetSegment, "rentaZo");
			return targetSegment;
		}

		/// <summary>
		/// Returns true only when it rewrote the segment as a full tracked deletion, which happens
		/// for a hit on the original version whose source is fully deleted. The caller uses this
		/// result to decide whether to replace the target again.
		/// </summary>
		private bool postProcessHitForTrackChanges(ref Segment targetSegment, bool isHitForOriginalSegementVersion)
		{
			Segment origSource = tgrid.ActiveRow.SourceCell.Segment;
			if (isHitForOriginalSegementVersion && SegmentBuilder.IsFullDeletion(origSource))
			{
				targetSegment = SegmentBuilder.CreateFullDeletionOfSegment(targetSegment, "rentaZo");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes the new line characters from the segment, keeping its tags and formatting.
		/// </summary>
		/// <param name="s">Input segment.</param>
		/// <returns>The segment without new line characters.</returns>
		private Segment removeNewLines(Segment s)
		{
			// Walks every position of the final text. Inline tags and structural markers are
			// copied with their flags, and other characters are copied except CR and LF, so
			// "A\r\nB" of length 4 becomes "AB".
			SegmentBuilder sb = new SegmentBuilder();
			for (int i = 0; i < s.FinalText.Length; i++)
			{
				if (s.FinalText[i].IsInlineTag)
					sb.AppendInlineTag(s.FinalView.GetInlineTagAtPos(i), s.FinalText[i].Flags, null);
				else if (s.FinalText[i].IsMarker)
					sb.AppendStructuralTag(s.FinalText[i].Flags, null);
				else if (s.FinalText[i].CharValue != '\n' && s.FinalText[i].CharValue != '\r')
					sb.AppendFormattedChar(s.FinalText[i], null);
			}
			return sb.ToSegment();
		}

		private void onHitRowInsert(object arg, ushort newSegmentStatus)
		{
			// there's no open document, it's annoying to do nothing when someone wants to insert 
			// nothing...
			if ((tgrid.RowCount == 0) || (tgrid.ActiveRowNum == -1))
				return;

			// must kill editbox of active row because we won't save the caret position
			// otherwise.
			if (ActiveEditBox != null)
				ActiveEditBox.ACKill();

			// The editability check comes after the edit box is killed, so the caret state is
			// already saved even when nothing gets inserted.
			if (!Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum))
				return;

			// append or overwrite -- the hit may be set outside of us
			if (arg == null)
				arg = transResultControl.TranslationHitsControl.ActiveRow?.Data;

			// A null here means neither the caller nor the hits list supplied a hit.
			if (arg == null)
				return;

			// Append is the default. Overwrite is used only when the setting is on and the hit is
			// one of the listed types, so an MT hit always appends.
			HitInsertModes him = HitInsertModes.Append;
			if (LookupSettings.Instance.TMCorpusMatchOverwritesTarget)
			{
				if (arg is TMHit ||
					arg is CorpusHit ||
					arg is TMPluginHit ||
					arg is FragmentAssemblerHit ||
					arg is EmbeddedFuzzyExactMatch ||
					arg is PatchedHit
					)
				{
					him = HitInsertModes.Overwrite;
				}
			}

			// The fragment assembler wrapper is replaced by its assembled segment only after the
			// mode check, because that check needs the wrapper type.
			if (arg is FragmentAssemblerHit)
				arg = (arg as FragmentAssemblerHit).AssembledSegment;

			// The caret position is captured before insertion and later offsets the patch
			// highlights. In append mode the offset is 0.
			var insertPosition = him == HitInsertModes.Overwrite
				? ActiveTargetCell.SelStart
				: 0;

			this.doInsertHitRow(arg, newSegmentStatus, him);

			if (arg is PatchedHit)
			{
				showTargetHighlightsInCurrentRow(MatchPatchHitHighlighter.CreateHighlights(arg as PatchedHit, insertPosition, Document.GetSourceLanguageCode(), Document.GetTargetLanguageCode()));
			}

			// Every other hit moves the active column to the target and refreshes the format and
			// change-tracking menu states for the new content.
			if (!(arg is LSCHit)) //inserting LSC hit should stay in source
			{
				tgrid.ActiveColumn = SourceOrTarget.Target;
				this.tgrid.FocusActiveRow();
				this.UpdateFormatMenuStates();
				this.UpdateChangeTrackingStates();
			}
		}

		/// <summary>
		/// Always returns true, so the command counts as handled even when no row or hit is
		/// available. The null argument makes onHitRowInsert take the hits list's active row.
		/// </summary>
		private bool onInsertCurrentHit()
		{
			if ((tgrid.RowCount == 0) || (tgrid.ActiveRowNum == -1))
				return true;
			if (!Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum))
				return true;
			onHitRowInsert(null, 2000);
			return true;
		}

		private bool onAutoLookupInsert()
		{
			// The dialog is modal and is disposed by the using block once it closes.
			using (AutoLookupInsertForm dlg = new AutoLookupInsertForm())
			{
				dlg.ShowDialog();
				return true;
			}
		}

		private bool onInsertAssembledHit()
		{
			// Without an assembled hit the command does nothing but still reports success.
			var assembledHit = transResultControl.AssembledHit;
			if (assembledHit == null)
				return true;
            onHitRowInsert(assembledHit, 2000);
			return true;
		}

		private bool onShowHighlights()
		{
			// Flips the stored setting and fires a translation-grid GUI change for the current
			// project, so every listener redraws with the new value.
			bool bCurrent = LookupSettings.Instance.ShowHighlightsInTranslationGrid;
			LookupSettings.Instance.ShowHighlightsInTranslationGrid = !bCurrent;

			RentaZo.Controls.GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TranslationGrid, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid, null);

			return true;
		}

		private bool onShowTooltipsForMarkedText()
		{
			// The new value is also pushed straight into tgrid when it exists, alongside the
			// general GUI change event.
			bool show = !LookupSettings.Instance.ShowTooltipsForMarkedTextInTranslationGrid;
			LookupSettings.Instance.ShowTooltipsForMarkedTextInTranslationGrid = show;

			if (tgrid != null)
				tgrid.TooltipsForMarkedText = show;

			RentaZo.Controls.GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TranslationGrid, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid, null);

			return true;
		}

		/// <summary>
		/// Returns false with no active row. Otherwise the edit box is killed first, document
		/// highlights, row hits and hilites are cleared, and the segment is scanned again.
		/// </summary>
		private bool onForceScanSegment()
		{
			if (tgrid.ActiveRowNum == -1)
				return false;
			if (ActiveEditBox != null)
			{
				ActiveEditBox.ACKill();
			}
			Document.Accessor.ClearHighlights(tgrid.ActiveRowNum);
			tgrid.ActiveRow.ClearHits();
			tgrid.ActiveRow.ClearHilites();
			doScanSegment();
			return true;
		}

		private void doConfirmSelectedRows()
		{
			// The whole multi-row confirm runs inside one full-copy undo unit. On any exception
			// the unit is closed with the failed-operation text and the exception is rethrown.
			Document.Accessor.OpenFullCopy();
			
			bool BuphToBeUpdated = false;
			string undoStringToClose;

			try
			{
				bool confirmAllEquals = false;
				bool confirmAllDifferent = false;

				// confirm entries, but refresh warnings per entry (which is for permanently dirtied warnings)
				for (int i = tgrid.Sel1.SelectionStart; i != tgrid.Sel1.SelectionStart + tgrid.Sel1.SelectionLength; i++)
				{
					if (Document.Accessor.IsTargetEditable(i))
					{
						// Source-equals-target rows trigger the dialog until the user picks
						// Confirm, which confirms the rest without asking. ConfirmWhereDiffernent
						// skips this row and every later equal one, and Stop leaves the loop at
						// once.
						if (!confirmAllEquals && Document.Accessor.SourceEqualTargetForConfirm(i))
						{
							if (confirmAllDifferent)
								continue;

							bool abort = false;
							using (var dialog = new SourceEqTargetConfirmForm())
							{
								dialog.ShowDialog();
								switch (dialog.Choice)
								{
									case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Confirm:
										confirmAllEquals = true;
										break;

									case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.ConfirmWhereDiffernent:
										confirmAllDifferent = true;
										// Inside the switch, continue advances the enclosing for
										// loop, so the current row is skipped without being
										// confirmed.
										continue;

									case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Stop:
										abort = true;
										break;
								}
							}

							// After Stop, rows confirmed earlier stay confirmed and
							// auto-propagation below still runs over the whole selection.
							if (abort)
								break;
						}

						// Each row's errors are refreshed right after its confirm, so a warning
						// that should persist stays attached to that row.
						Document.ConfirmEntry(i, false, true);
						Document.RefreshErrorsForRowFast(i, false);
					}
				}

				// confirm entries and update buphs
				int[] rows = new int[tgrid.Sel1.SelectionLength];
				// The array matches the selection length. Slots for non-editable rows keep the int
				// default.
				for (int i = 0; i != tgrid.Sel1.SelectionLength; i++)
				{
					// invalid indexes are handled by Document.AutoPropagate
					if (Document.Accessor.IsTargetEditable(tgrid.Sel1.SelectionStart + i))
						rows[i] = tgrid.Sel1.SelectionStart + i;
				}
				BuphToBeUpdated = Document.AutoPropagate(rows, false);
			}
			catch
			{
				// some undo info may have been collected
				Document.Accessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));
				throw;
			}
						
			// This path does not update the TM, so only the NoUpdate undo texts apply; the choice
			// depends on whether propagation occurred.
			if (BuphToBeUpdated)
			{
				undoStringToClose = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ConfirmNoUpdateAutoProp");
			}
			else
			{
				undoStringToClose = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ConfirmNoUpdate");
			}

			Document.Accessor.CloseFullCopy(undoStringToClose);

			saveSynchAndRefreshGrid();
		}

		/// <summary>
		/// Close an undo bookmark after the operation has been completed!!
		/// </summary>
		/// <param name="actuallyPropagated">Some autopropagation rows counted.</param>
		/// <param name="updateTM">Some TM entries have been added.</param>
		private void doCloseConfirmBookmark(bool actuallyPropagated, bool updateTM)
		{
			// Picks one of four undo texts from the two flags and merges the bookmark opened in
			// doConfirmActiveRow under it.
			string undoString;
			if (updateTM)
			{
				if (actuallyPropagated)
					undoString = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ConfirmAutoProp");
				else
					undoString = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Confirm");
			}
			else
			{
				if (actuallyPropagated)
					undoString = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ConfirmNoUpdateAutoProp");
				else
					undoString = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ConfirmNoUpdate");
			}
			Document.Accessor.MergeFromBookMark(undoString);
		}

		private bool doConfirmActiveRow(bool updateTM)
		{
			if ((tgrid.RowCount == 0) || (tgrid.ActiveRowNum == -1))
				return false;

			int row = tgrid.ActiveRowNum;
			if (!Document.Accessor.IsTargetEditable(row))
				return false;

			// An empty target blocks only a TM-updating confirm; confirming without a TM update
			// accepts it.
			if (updateTM && Document.Accessor[row].Target.FinalView.IsEmpty)
			{
				MouseCursor.Show();
				System.Windows.Forms.MessageBox.Show(
					this.ParentForm,
					RentaZoResourceManager.Instance.GetString("Translation.EmptyTranslation.Text"),
					AppDefines.AppName
					);
				return false;
			}

			// When the user setting is on and source equals target, the question defaults to No,
			// and any answer but Yes cancels the confirm.
			if (UserApplicationData.Instance.WarnConfirmingSourceEqualsTargetSegments
				&& ConfirmChecker.SourceEqualTarget(Document.Accessor[row].Source, Document.Accessor[row].Target, false, true))
			{
				MouseCursor.Show();
				if (System.Windows.Forms.MessageBox.Show(
					this.ParentForm,
					RentaZoResourceManager.Instance.GetString("Translation.ConfirmSourceEqualsTarget.Text"),
					RentaZoResourceManager.Instance.GetString("Translation.ConfirmSourceEqualsTarget.Caption"),
					System.Windows.Forms.MessageBoxButtons.YesNo,
					System.Windows.Forms.MessageBoxIcon.Question,
					System.Windows.Forms.MessageBoxDefaultButton.Button2
					) != DialogResult.Yes)
				{
					return false;
				}
			}

			// in the try, we should open an undo bookmark, and close it at the end in a release-neutral way
			// so that we won't have a buggy loop in Word, and the TranslationRow won't delete content (but
			// it won't be an atomic undo)
			Document.Accessor.OpenMergeBookMark();
			// The flags live outside the try so the finally block can close the bookmark with the
			// right message exactly once.
			bool actuallyPropagated = false;

			bool closedConfirmUndoBookmark = false;
			try
			{
				// With updateTM the TM write is queued on the delayed confirmer together with the
				// neighbouring sources, context id, document path and user role. Otherwise only a
				// telemetry event is logged.
				if (updateTM)
				{
					DelayedTMConfirmer.Instance.DelayedConfirmItem(
						new DelayedTMConfirmItem(
							TranslationMemory.ProjectTMManager.Instance,
							Document.Accessor[row].Source,
							Document.Accessor[row].Target,
							Document.Accessor.GetPrecedingSource(row),
							Document.Accessor.GetFollowingSource(row),
							Document.Accessor[row].Meta.ContextId,
							Document.Accessor.GetDocumentFullPathForRow(row),
							Document.TranslationEnv.LanguagePair.Target.LangCode,
							Document.Accessor[row].Decoration.OriginalSource == null,
							Document.Accessor.UserRoleForTM(row)
							)
						);
				}
				else
				{
					rentazoTelemetryLogger?.TrackEvent(new ConfirmWithoutUpdateButtonEvent());
				}

				// The confirmed pair goes to adaptive MT only when MT plugins exist for the
				// language pair and an adaptive plugin id is configured.
				if (Document.MTHandler.AvailablePlugins(Document.TranslationEnv.LanguagePair) != 0
					&& Document.TranslationEnv.MTSettingsManager.Data.MTSettingsData.AdaptiveMTPluginId != null
					)
				{
					AsyncMTStoreTranslation.StoreAsync(
						new AsyncMTStoreTranslationItem(
							Document.MTHandler,
							Document.DocumentGuid,
							Document.Accessor[row].Source,
							Document.Accessor[row].Target,
							Document.TranslationEnv.LanguagePair),
						Document.Accessor[row].Decoration.MTLookupResults
						);
				}

                // ConfirmEntry reports whether auto-propagation changed other rows, and that
                // result chooses the undo message.
                actuallyPropagated = Document.ConfirmEntry(row, true, true);
				Document.RefreshErrorsForRow(row);

				//Yep, this breaks the layering abstraction, but this is the least intrusive place where we can be sure to
				// not to break anything.
				showTooltipForTrackChangesQAWarnings();

				// close the bookmark, the inserted entry is now permanent
				doCloseConfirmBookmark(actuallyPropagated, updateTM);
				// The bookmark is closed before saving, so a failed save below returns false
				// without leaving it open.
				closedConfirmUndoBookmark = true;

				if (!saveSynchAndRefreshGrid())
				{
					return false;
				}

				// store active row
				int oldActiveRowNum = tgrid.ActiveRowNum;

				// Navigation takes the first option that applies. Auto-insert searches from the
				// next row and jumps only on a match. The goto option searches in the chosen
				// direction. Otherwise the cursor moves one row down unless jumping is disabled or
				// the row is last: with 10 rows, row 4 moves to 5 and row 9 stays.
				if (LookupSettings.Instance.AutoInsertSettings.InsertOnConfirm && LookupSettings.Instance.AutoInsertSettings.AutoInsertFurtherUntilGotoNext)
				{
					AutoInsertUntilGotoNextController autoInserter = (new AutoInsertUntilGotoNextController(Document, tgrid.ActiveRowNum + 1));
					autoInserter.Execute();
					
					if (autoInserter.MatchedRowIndex != -1)
					{
						rowToFillWhenLookupFinished = autoInserter.MatchedRowIndex;
						tgrid.ActiveRowNum = autoInserter.MatchedRowIndex;
						tgrid.SetAnchorToActive();
					}

					tgrid.Sel1.ClearSelection();
					tgrid.ActiveColumn = SourceOrTarget.Target;
					UpdateView();
				}
				else if (GotoNextOptions.Instance.GoToSegmentAutoJumpAfterConfirmation)
				{
					doGoToSegment(GotoNextOptions.Instance.GoToSegmentDirectionUp, true);
				}
				else if (!GotoNextOptions.Instance.DoNotJumpAfterConfirmation
						 && (tgrid.ActiveRowNum < tgrid.RowCount - 1)
					)
				{
					rowToFillWhenLookupFinished = tgrid.ActiveRowNum + 1;
					tgrid.ActiveRowNum = tgrid.ActiveRowNum + 1;
					tgrid.SetAnchorToActive();
				}

				// A scan runs only when the active row did not change, for example on the last row
				// or when auto-insert found no match.
				if (oldActiveRowNum == tgrid.ActiveRowNum)
				{
					doScanIfAuto();	// we only scan if we could no jump
				}

				Document.SaveDocument(null);

				return true;
			}
			catch (TMReadOnlyException)
			{
				MouseCursor.Show();
				System.Windows.Forms.MessageBox.Show(this.ParentForm,
					RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMReadOnly"),
					AppDefines.AppName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
			catch (TMExclusionException)
			{
				MouseCursor.Show();
				System.Windows.Forms.MessageBox.Show(this.ParentForm,
					RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMExclusion"),
					AppDefines.AppName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
			catch (Exception ex)
			{
				string msg = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.ConfirmSegment.Text");
				RentazoAppException eFmt = new RentazoAppException(msg, ex);
				ExceptionHandler.Instance.ProcessException(eFmt);
			}
			finally
			{
				// The bookmark is closed here only if the try did not close it, and it is skipped
				// once the control is disposed.
				if (!closedConfirmUndoBookmark && !IsDisposed)
					doCloseConfirmBookmark(actuallyPropagated, updateTM);
			}
			return false;
		}

		private void showTooltipForTrackChangesQAWarnings()
		{
			// The active row's warnings are scanned for the tracked insertion and deletion QA
			// codes. Without either, no tooltip is shown; otherwise the text names whichever kinds
			// were found.
			bool containsInsertionQAWarning = ActiveRow.Decoration.Warnings
				.Any(w => w.GeneratorAndCodeInt == (int)QA.SegmentTrackedChangesQA.TrackedChangeWarningCode.TrackInsertion);
			bool containsDeletionQAWarning = ActiveRow.Decoration.Warnings
				.Any(w => w.GeneratorAndCodeInt == (int)QA.SegmentTrackedChangesQA.TrackedChangeWarningCode.TrackDeletion);

			if (!containsDeletionQAWarning && !containsInsertionQAWarning)
				return;

			string tooltipText = "";
			if (containsDeletionQAWarning && containsInsertionQAWarning)
				tooltipText = RentaZoResourceManager.Instance.GetString("Translation.TranslationRowControl.TrackChangesHint.QAWarning.InsAndDel");
			else if (containsDeletionQAWarning)
				tooltipText = RentaZoResourceManager.Instance.GetString("Translation.TranslationRowControl.TrackChangesHint.QAWarning.Deletion");
			else if (containsInsertionQAWarning)
				tooltipText = RentaZoResourceManager.Instance.GetString("Translation.TranslationRowControl.TrackChangesHint.QAWarning.Insertion");

			tgrid.ActiveRow.ShowTrackChangesOverlayTooltip(tooltipText);
		}

		private bool doConfirm(bool updateTM)
		{
            if ((tgrid.RowCount == 0) || (tgrid.ActiveRowNum == -1))
				return false;

			if (!Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum))
				return false;

			// simulate pressing ENTER in the target box, so that the current target segment gets updated
			using (new BlockPreviewOperationScope())
			{
                // Flushing commits pending target edits to the document before anything is checked
                // or confirmed, inside a scope that blocks preview operations meanwhile.
                FlushAndSave();
			}

			// Check the existence of a primary TM for this document.
			if (updateTM && TranslationMemory.ProjectTMManager.Instance.GetPrimaryInfo(Document.TranslationEnv.LanguagePair.Target.LangCode) == null)
			{
				MouseCursor.Show();
				System.Windows.Forms.MessageBox.Show(this.ParentForm,
					RentaZoResourceManager.Instance.GetString("Translation.NoPrimaryTM.Text"),
					AppDefines.AppName,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Exclamation);

				return false;
			}

			ZenManager.Instance.KeyPressed();

            // With no selection only the active row is confirmed. Its result is ignored, so
            // doConfirm still returns true after a cancelled or failed row confirm.
            if (tgrid.Sel1.SelectionLength == 0)     // default
			{
				doConfirmActiveRow(updateTM);
			}
			else    // apply to selected rows
			{
				if (updateTM)
				{
					// A TM-updating multi-row confirm is done by ConfirmController, then errors
					// are refreshed quickly for every selected row before the grid is saved and
					// refreshed.
					ConfirmController.Execute(this.ParentForm, this);
					for (int i = tgrid.Sel1.SelectionStart; i != tgrid.Sel1.SelectionStart + tgrid.Sel1.SelectionLength; i++)
					{
						Document.RefreshErrorsForRowFast(i, false);
					}
					if (!saveSynchAndRefreshGrid())
					{
						return false;
					}
					tgrid.SetAnchorToActive();
				}
				else
				{
					// The control is disabled during the row-by-row confirm and its previous
					// Enabled state is restored in finally, even when doConfirmSelectedRows
					// rethrows.
					bool prevEnabled = this.Enabled;
					try
					{
						this.Enabled = false;
						this.doConfirmSelectedRows();
					}
					finally
					{
						this.Enabled = prevEnabled;
					}
				}
			}

			return true;
		}

        #endregion /*Editing*/
    }
}
