/*
 * Handles editor commands for the active row of the translation grid: adding a term (through Taas
 * or the generic QuickAddTerm command), inserting and removing tags, starting the spell check,
 * switching view-pane tabs, rejecting translations with or without an LQA error, and moving
 * through or inserting hits from the translation hits list. Most handlers share the grid's active
 * row and Sel1 selection, the document accessor and the commandBindingTable. When they change the
 * document they follow a fixed order: first flush the grid row so pending edits reach the
 * document, then make the change, then call saveSynchAndRefreshGrid. After a tag change, errors
 * for the active row are refreshed, its status control is updated and its update flag is cleared,
 * in that order.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Editing;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.MTInterfaces;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.TBAddin;
using RentaZo.Termbase.GUI.TBAddin;
using RentaZo.Translation;
using RentaZo.Translation.Antidote;
using RentaZo.Translation.Telemetry;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Utils.Gui;
using RentaZo.Languages;
using MouseSB;
using Bridarix.Telemetry.Utils;
using ExceptionHandler = Bridarix.Utils.Application.ExceptionHandler;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;

namespace RentaZo.Translation
{
	public partial class TranslationControl : AddTermEnabledControl, IAntidoteContentSource, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IPreviewGuiContext, ISB, IChangeTrackerControl, ITranslationContext
	{
		#region Flit
		/// <summary>
		/// Returns true on every path, and does nothing when there are no rows or no active row.
		/// When the Taas plugin is enabled and configured, the project uses Taas and the target
		/// language takes new terms, the selection goes to Taas. Otherwise the generic QuickAddTerm
		/// command runs, and the segment is rescanned only if that command set
		/// QuickAddTermWasSuccessful.
		/// </summary>
		private bool onQuickAddTerm()
		{
			if (tgrid.RowCount == 0 || tgrid.ActiveRow == null) return true;

			LanguagePair langPair = Document.TranslationEnv.LanguagePair;

			if (TBAddinManager.Instance.IsTaasPluginEnabledAndConfigured() && TaasProjectLevelManager.Instance.IsTaasInProject() && TaasProjectLevelManager.Instance.IsTargetForNewTerms(langPair.Target.LangCode))
			{
				// insertIntoTaas is async void, so this returns before the term is stored, and its
				// failures are reported inside it rather than here.
				insertIntoTaas();
				return true;
			}
			else
			{
				DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.QuickAddTerm, null);

				if (this.QuickAddTermWasSuccessful)
				{
					onForceScanSegment();
					// Resetting the flag means the next call starts from false and cannot rescan
					// because of an earlier success.
					this.QuickAddTermWasSuccessful = false;
				}

				return true;
			}
		}

		/// <summary>
		/// Sends the trimmed selected text of the source and target edit boxes as a term pair. If
		/// either side is empty after trimming, nothing is sent. Because the method is async void,
		/// no caller can await it, so any exception from AddTermToTaas is caught here and shown
		/// with the localized QuickAddFailure message.
		/// </summary>
		private async void insertIntoTaas()
		{
			string sourceTerm = "";
			string targetTerm = "";
			LanguagePair langPair = Document.TranslationEnv.LanguagePair;

			sourceTerm = EbSource.SelectedContent.TagSplitText.Trim();
			targetTerm = EbTarget.SelectedContent.TagSplitText.Trim();


			if (string.IsNullOrEmpty(sourceTerm) || string.IsNullOrEmpty(targetTerm))
			{
				return;
			}

			try
			{
				await TBAddinManager.Instance.AddTermToTaas(sourceTerm, targetTerm, langPair.Source.LangCode, langPair.Target.LangCode);
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessException(ex, RentaZoResourceManager.Instance.GetString("Taas.Errors.QuickAddFailure"), false);
			}
		}

		/// <summary>
		/// Replaces the current selection in the active row's target cell with content that has
		/// empty text and a single EbTag built from 0 and null. An active row must exist, because
		/// ActiveRow is not checked for null.
		/// </summary>
		private void doInsertOneFormatTag()
		{
			IEditBox eb = tgrid.ActiveRow.TargetCell;
			EditContent segContent = new EditContent(String.Empty, null, new EbTag[] { new EbTag(0, null) }, null);
			eb.ReplaceSel(segContent);
		}
		#endregion

		#region grid events
		private bool tgrid_TagInsMode()
		{
			return this.TagInsMode;
		}

		/// <summary>
		/// Runs the same refresh sequence that the tag commands use: recompute errors for the
		/// active row, update its status control, then clear that row's update flag.
		/// </summary>
		private void tgrid_TagInsertedOrRemoved()
		{
			Document.RefreshErrorsForRowFast(tgrid.ActiveRowNum, true);
			tgrid.ActiveRow.UpdateStatusCtrl();
			Document.Accessor.ClearUpdateFlag(tgrid.ActiveRowNum);
		}
		#endregion



		#region tag stuff
		/// <summary>
		/// The setter keeps the TagInsertionMode command binding's check state in step with the
		/// field, writing IsChecked only when it differs. It then repaints the active edit box only
		/// when there is an active row, its target is editable and a column is active, so the new
		/// mode shows at once.
		/// </summary>
		private bool TagInsMode
		{
			get { return tagInsMode; }
			set
			{
				if (commandBindingTable["TagInsertionMode"].IsChecked != value)
					commandBindingTable["TagInsertionMode"].IsChecked = value;

				tagInsMode = value;

				if (tgrid.RowCount == 0 || tgrid.ActiveRow == null)
					return;

				if (!this.Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum))
					return;
				if (tgrid.ActiveColumn == SourceOrTarget.None)
					return;

				(tgrid.ActiveEditBox as Control).Refresh();
			}
		}

		/// <summary>
		/// Toggles the binding first and then reads it back, so the field and the repaint follow
		/// the binding's resulting state.
		/// </summary>
		private bool onTagInsertionMode()
		{
			commandBindingTable["TagInsertionMode"].SwitchChecked();
			TagInsMode = commandBindingTable["TagInsertionMode"].IsChecked;

			return true;
		}

		/// <summary>
		/// With rows selected in Sel1, asks for confirmation and, on OK, removes tags across the
		/// whole selected range at document level, returning false if saveSynchAndRefreshGrid
		/// fails. Without a selection, it runs the RemoveAllTags command on the active cell and
		/// then the per-row refresh sequence. Cancel and every guard return true.
		/// </summary>
		private bool onRemoveAllTags()
		{
			if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1) return true;

			if (!Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum))
				return true;
			if (tgrid.ActiveColumn == SourceOrTarget.None)
				return true;

			if (tgrid.Sel1.SelectionLength != 0)
			{
				string text = RentaZoResourceManager.Instance.GetString("Translation.RemoveAllTags.Text");
				string caption = RentaZoResourceManager.Instance.GetString("Translation.RemoveAllTags.Caption");
				MouseCursor.Show();
				DialogResult answer = MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
				if (answer == DialogResult.Cancel)
					return true;

				// Flushing first puts edits still held by the grid for the active row into the
				// document before RemoveAllTags works on the range.
				tgrid.FlushRow(tgrid.ActiveRowNum);
				Document.RemoveAllTags(tgrid.Sel1.SelectionStart, tgrid.Sel1.SelectionLength);

				if (!saveSynchAndRefreshGrid())
					return false;
			}
			else
			{
				DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.RemoveAllTags, null);
				Document.RefreshErrorsForRowFast(tgrid.ActiveRowNum, true);
				tgrid.ActiveRow.UpdateStatusCtrl();
				Document.Accessor.ClearUpdateFlag(tgrid.ActiveRowNum);
			}

			return true;
		}

		/// <summary>
		/// Uses the same guards as onRemoveAllTags, then runs the InsertAllTag command and the
		/// per-row refresh sequence for the active row.
		/// </summary>
		private bool onInsertAllTags()
		{
			if (tgrid.RowCount == 0 || tgrid.ActiveRow == null) return true;

			if (!Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum))
				return true;
			if (tgrid.ActiveColumn == SourceOrTarget.None)
				return true;

			DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.InsertAllTag, null);
			Document.RefreshErrorsForRowFast(tgrid.ActiveRowNum, true);
			tgrid.ActiveRow.UpdateStatusCtrl();
			Document.Accessor.ClearUpdateFlag(tgrid.ActiveRowNum);

			return true;
		}
		#endregion

		#region spelling-related events
		/// <summary>
		/// Kills the active edit box's AC state first. It then does nothing for an empty document
		/// or while the static SpellingShown flag is set.
		/// </summary>
		private bool onSpelling()
		{
			if (ActiveEditBox != null)
			{
				ActiveEditBox.ACKill();
			}

			if (Document.IsEmpty)
				return true;

			if (SpellingForm.SpellingShown)
				return true;

			// If any ignore list for the target language has a URL that is not local, the whole
			// set of lists is updated once. The break stops the loop after the first remote item,
			// so the update runs at most once per call.
			if (Document.ProjectIgnoreLists.Count(Document.TranslationEnv.LanguagePair.Target.LangCode) > 0)
			{
				foreach (ResourceRef item in Document.ProjectIgnoreLists.GetListResource(Document.TranslationEnv.LanguagePair.Target.LangCode))
				{
					if (!Defines.IsMyComputerUrl(item.Url))
					{
						RemoteResourceUpdater.UpdateResources(Document.ProjectIgnoreLists.GetListResource(Document.TranslationEnv.LanguagePair.Target.LangCode), "IgnoreLists", false);
						break;
					}
				}
			}

			// The document is flushed and saved before the spelling form is built on it.
			FlushAndSave();

			DocumentEditPosition editPositionBeforeSpell = EditPosition;//editpos before MS Word

			SpellingForm spellingForm;
			using (new CursorChanger(Cursors.WaitCursor))
			{
				try
				{
					spellingForm = new SpellingForm(Document, this);
					// isFirstInit is true only while Show runs and is cleared right after it.
					spellingForm.isFirstInit = true;
					spellingForm.Show();
					// SpellingShown is set only after Show succeeds, so a failed creation does not
					// block later attempts.
					SpellingForm.SpellingShown = true;
					spellingForm.isFirstInit = false;
					spellingForm.Focus();
				}
				catch (Exception ex)
				{
					string allText = RentaZoResourceManager.Instance.GetString("Spelling.SpellingFailed");
					RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(new RentazoAppException(allText, ex), false);
					// A creation failure is reported with the localized SpellingFailed message and
					// ends the command before telemetry is sent or an error is searched for.
					return true;
				}
				// This call sits outside the try, so its exceptions are not reported through the
				// SpellingFailed path.
				spellingForm.InitializeSpellingController();
			}

			sendTelemetryData();

			// The first error is searched for only when the form reports itself functional.
			if (spellingForm.Functional)
				spellingForm.FindNextError();

			return true;
		}

		/// <summary>
		/// Looks up the as-you-type spell checker for the target language, converting the
		/// three-letter code to a two-letter one. The Office version is filled in only when that
		/// checker is MSWord and stays empty otherwise. The event carries a hash of the document
		/// GUID rather than the GUID itself. When rentazoTelemetryLogger is null, nothing is
		/// tracked. Any exception is logged as a warning, so telemetry cannot break the spelling
		/// command.
		/// </summary>
		private void sendTelemetryData()
		{
			try
			{
				SpellChecker spellChecker = SpellSettingsController.Instance.GetAsYoutTypeSpellChecker(LanguageData.GetIsoCode2LetterFromIsoCode3Letter(Document.TargetLangCode));
				string officeVersion = "";
				if (spellChecker == SpellChecker.MSWord)
					officeVersion = MSWordSpellCheckEngine.OfficeVersion;

				rentazoTelemetryLogger
					?.TrackEvent(new SpellCheckEvent
					{
						DocumentIdHash = HashHelper.ComputeHash(Document.DocumentGuid, false),
						TargetLangCode = Document.TargetLangCode,
						CheckGrammarAsYouType = UserApplicationData.Instance.CheckGrammarAsYouType.ToString(),
						CheckGrammarWithSpelling = UserApplicationData.Instance.CheckGrammarWithSpelling.ToString(),
						SizeOfTheDocument = Document.Environment.DocumentInfo.AllSegmentCount.ToString(),
						UsedOfficeVersion = officeVersion
					});
			}
			catch (Exception ex)
			{
				Log.WriteWarning("Failed to collect spelling and grammar telemetry data", ex);
			}
		}
		#endregion

		#region viewPane stuff

		/// <summary>
		/// Inverts the ShowViewPane binding and then reads it back to set the pane's visibility, so
		/// visibility follows whatever state the binding ends up in.
		/// </summary>
		private bool onShowViewPane()
		{
			bool checkedStatus = commandBindingTable["ShowViewPane"].IsChecked;
			this.safeSetCheckedCommandBinding("ShowViewPane", !checkedStatus);
			SetViewPaneVisibility(commandBindingTable["ShowViewPane"].IsChecked);
			UpdateCommandUI();

			return true;
		}

		private bool onShowPreviewOnViewPane()
		{
			viewpane.SelectedIndex = (int)TabIndices.PREVIEW;

			return true;
		}

		/// <summary>
		/// Cycles the tabs PREVIEW → REVIEWINFO → ACTIVECOMMENTS → PREVIEW. Any other selected
		/// index also goes to PREVIEW.
		/// </summary>
		private bool onChangeViewPaneContent()
		{
			if (viewpane.SelectedIndex == (int)TabIndices.PREVIEW)
			{
				viewpane.SelectedIndex = (int)TabIndices.REVIEWINFO;
			}
			else if (viewpane.SelectedIndex == (int)TabIndices.REVIEWINFO)
			{
				viewpane.SelectedIndex = (int)TabIndices.ACTIVECOMMENTS;
			}
			else
			{
				viewpane.SelectedIndex = (int)TabIndices.PREVIEW;
			}

			return true;
		}

		private bool onShowReviewInfoOnViewPane()
		{
			viewpane.SelectedIndex = (int)TabIndices.REVIEWINFO;

			return true;
		}

		private bool onShowActiveCommentsOnViewPane()
		{
			viewpane.SelectedIndex = (int)TabIndices.ACTIVECOMMENTS;

			return true;
		}
		#endregion

		#region rejection-related events
      
		/// <summary>
		/// An LQA error is defined for one row only, so a multi-row selection gets an information
		/// message and nothing changes. If the error dialog is cancelled or the save fails, the
		/// cursor stays where it is. Otherwise it moves down one row unless it is already on the
		/// last row.
		/// </summary>
		private void doRejectTranslationLQA()
		{
			int rowNum = tgrid.ActiveRowNum;
			if (tgrid.Sel1.SelectionLength != 0)
			{
				string caption = RentaZoResourceManager.Instance.GetString("Translation.LQA.RejectTranslation.Caption");
				string message = RentaZoResourceManager.Instance.GetString("Translation.LQA.RejectTranslation.Message");
				MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			// Passing -1 for both indexes leaves the category unselected, because preselection
			// happens only when initCatIdx is zero or more.
			LQAErrorInfo newLQAError = CreateNewErrorInRowFromGUI(rowNum, -1, -1);
			if (newLQAError == null)
				return;
			if (!saveSynchAndRefreshGrid())
				return;
			//RENTAZO-12734 Reject translation jumps the cursor to the beginning of the segment
			if (tgrid.ActiveRowNum < tgrid.RowCount - 1)
			{
				tgrid.ActiveRowNum++;
				tgrid.SetAnchorToActive();
			}
		}
        
		/// <summary>
		/// create a new error and add this error to the document lqa model quasi a "proxy" method
		/// </summary>
		/// <param name="activeRow">the targeted rowNum</param>
		/// <param name="initCatIdx"></param>
		/// <param name="initSubcatidx"></param>
		/// <returns>the newly created error</returns>
		public LQAErrorInfo CreateNewErrorInRowFromGUI(int activeRow, int initCatIdx, int initSubcatidx)
		{
			// isGridTextChanged compares the final markup of the grid's edited target with the
			// document's stored target. When they differ, the diff helper supplies the edited
			// segment, a suggestion and the changed range. When they match, the edit box selection
			// is used, or the whole segment if the selection has no final-range length. The
			// suggestion falls back to the edit segment whenever the diff did not produce one.
			Segment editSegment = null;
			IntRange diffRange = default(IntRange);
			CharRange toErrorRange;
			Segment originalSeg = tgrid.GetRow(activeRow).Data.EditableData.Target;
			Segment finalOriginalSeg = Document.Accessor[activeRow].Target;
			Segment finalEditSeg = originalSeg.GetFinalSegmentMarkup();
			Segment finalOriginalSegMarkup = finalOriginalSeg.GetFinalSegmentMarkup();
			bool isGridTextChanged = !finalOriginalSegMarkup.Equals(finalEditSeg);
			Segment suggestion = null;
			if (isGridTextChanged)
			{
				SegmentDiffHelper.ExtractSegmentDif(finalOriginalSeg, originalSeg, out editSegment, out suggestion, out diffRange);
				// The diff range is in final coordinates and is converted to change-tracked
				// coordinates, the form in which both branches store the error range.
				toErrorRange = originalSeg.FinalRange2ChangeTrackedRange(diffRange);
			}
			else
			{
				IEditBox eb = tgrid.ActiveRow.TargetCell;
				IntRange finalRange;
				// A selection whose final-range length is 0 counts as no selection and falls back
				// to the whole segment, from CharIndex.Zero for eb.Segment.Length.
				if (eb.HasSelection && eb.Segment.ChangeTrackedRange2FinalRange(CharRange.CreateFromStartEnd(eb.TrackedSelStart, eb.TrackedSelEnd)).Length > 0)
				{
					var trackedRange = eb.Segment.ChangeTrackedRange2FinalRange(CharRange.CreateFromStartEnd(eb.TrackedSelStart, eb.TrackedSelEnd));
					editSegment = SegmentConverter.Content2Segment(eb.TrackedSelectedContent);
					finalRange = trackedRange;
				}
				else
				{
					editSegment = finalOriginalSeg;
					finalRange = eb.Segment.ChangeTrackedRange2FinalRange(CharRange.CreateFromStartLength(CharIndex.Zero, eb.Segment.Length));
				}
				toErrorRange = eb.Segment.FinalRange2ChangeTrackedRange(finalRange);
			}
			if (suggestion == null)
			{
				suggestion = editSegment;
			}
			using (LQAErrorDefinitionForm def = new LQAErrorDefinitionForm(Document, activeRow, editSegment, suggestion, Document.Accessor.ProjectContext.UserName, isGridTextChanged))
			{
				// The category and subcategory are preselected only for a non-negative category
				// index. Severity is always passed as -1.
				if (initCatIdx >= 0)
				{
					def.SelectCatSubcatSev(initCatIdx, initSubcatidx, -1);
				}
				// Cancelling returns null before the row is flushed or the document changes.
				if (def.ShowDialog(DisplayModeForErrorDefinitionForm.FirstCreate) != DialogResult.OK)
				{
					return null;
				}
				// The flush happens only after OK, so the grid's edits reach the document before
				// the error is added against toErrorRange.
				tgrid.FlushRow(activeRow);
				LQAErrorInfo newLQAError = def.CreateLQAErrorInfoFromControls();
				// The bookmark pair brackets the error addition and the state change. Because
				// MergeFromBookMark runs in finally, the merge under the TranslationRejected undo
				// message happens even when AddLQAError throws.
				Document.Accessor.OpenMergeBookMark();
				try
				{
					Document.Accessor.AddLQAError(activeRow, newLQAError, toErrorRange);
					//[#499315]When adding a new error, the old state is used so the segment get "not confirmed" state. This is 
					//only an issue when adding error by Main menu->LQA->Add New LQA Error, because in this case the status is not 
					//changed when the error is stored
					Document.Accessor.SetTranslationStateNotConfirmed(activeRow, 7000);
				}
				catch (Exception ex)
				{
					ExceptionHandler.Instance.ProcessException(ex, true);
				}
				finally
				{
					Document.Accessor.MergeFromBookMark(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.TranslationRejected"));
				}
				// The new error object is returned even when adding it threw and the exception was
				// processed above.
				return newLQAError;
			}
		}

		/// <summary>
		/// Returns false when there are no rows, no active row or a non-editable target. A
		/// non-empty LQA model sends the command down the LQA error path. Otherwise the row is
		/// flushed and the translation state is set to not confirmed, passing 7000. A single row
		/// then moves the cursor down. A multi-row selection does not move it.
		/// </summary>
		private bool onRejectTranslation()
		{
			int rowNum = tgrid.ActiveRowNum;

			if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1) return false;

			if (!Document.Accessor.IsTargetEditable(rowNum))
				return false;

			if (Document.Accessor.HasLQAModel
				&& !Document.Accessor.DocumentLQAModel.IsEmptyModel)
			{
				doRejectTranslationLQA();
				return true;
			}

			tgrid.FlushRow(tgrid.ActiveRowNum);

			if (tgrid.Sel1.SelectionLength == 0)
			{
				Document.Accessor.SetTranslationStateNotConfirmed(rowNum, 7000);

				if (!saveSynchAndRefreshGrid())
					return false;
				//RENTAZO-12734 Reject translation jumps the cursor to the beginning of the segment
				if (tgrid.ActiveRowNum < tgrid.RowCount - 1)
				{
					tgrid.ActiveRowNum++;
					tgrid.SetAnchorToActive();
				}

				return true;
			}

			//[#450574] Reject TU action doesn't "reject" multiple segments
			Document.Accessor.OpenFullCopy();
			// The range covers SelectionLength rows starting at SelectionStart. For example, start
			// 4 and length 3 gives rows 4, 5 and 6.
			for (int i = tgrid.Sel1.SelectionStart; i != tgrid.Sel1.SelectionStart + tgrid.Sel1.SelectionLength; ++i)
				Document.Accessor.SetTranslationStateNotConfirmed(i, 7000);
			Document.Accessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.TranslationRejected"));

			if (!saveSynchAndRefreshGrid())
				return false;


			return true;
		}

		#endregion

		#region gui methods
		/// <summary>
		/// Moves up one hit and stops at row 0. onMoveDownInHits mirrors it and stops at RowCount -
		/// 1.
		/// </summary>
		private bool onMoveUpInHits()
		{
			if (transResultControl.TranslationHitsControl.ActiveRowNum > 0)
				transResultControl.TranslationHitsControl.ActiveRowNum--;

			return true;
		}

		private bool onMoveDownInHits()
		{
			if (transResultControl.TranslationHitsControl.ActiveRowNum < transResultControl.TranslationHitsControl.RowCount - 1)
				transResultControl.TranslationHitsControl.ActiveRowNum++;

			return true;
		}

		#endregion

		#region utility methods
		/// <summary>
		/// Needs an active grid row, an active hit row and an editable target. It scans forward
		/// from the active hit to the first VeldeViklatableHit and returns without inserting if it
		/// reaches the last row first. The found hit's GetText2 plain text is inserted into the
		/// target.
		/// </summary>
		private bool onInsertNextVeldeViklation()
		{
			if (tgrid.RowCount == 0 || tgrid.ActiveRow == null || transResultControl.TranslationHitsControl.ActiveRowNum == -1)
				return true;

			if (!Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum))
				return true;

			if (ActiveEditBox != null)
			{
				ActiveEditBox.ACKill();
			}

			TranslationHitRow hr = transResultControl.TranslationHitsControl.ActiveRow;

			while (!(hr.Data is VeldeViklatableHit))
			{
				if (transResultControl.TranslationHitsControl.ActiveRowNum == transResultControl.TranslationHitsControl.RowCount - 1)
					return true;

				transResultControl.TranslationHitsControl.ActiveRowNum += 1;
				hr = transResultControl.TranslationHitsControl.ActiveRow;
			}

			insertIntoCurrentTarget(hr.Data.GetText2.FinalView.PlainText, true);

			// After an insert on the last visible row, the active hit wraps to row 0 and then
			// advances to the first VeldeViklatableHit. In every other case it moves down one row,
			// so the next call continues from there.
			if (transResultControl.TranslationHitsControl.ActiveRowNum == transResultControl.TranslationHitsControl.LastVisibleRow)
			{
				transResultControl.TranslationHitsControl.ActiveRowNum = 0;

				hr = transResultControl.TranslationHitsControl.ActiveRow;
				while (!(hr.Data is VeldeViklatableHit))
				{
					transResultControl.TranslationHitsControl.ActiveRowNum++;
					hr = transResultControl.TranslationHitsControl.ActiveRow;
				}
			}
			else
			{
				transResultControl.TranslationHitsControl.ActiveRowNum += 1;
			}
			return true;
		}


		/// <summary>
		/// A trailing space is added only when the caller asks for it and the AppendSpaceToTerm
		/// lookup setting is on. This Segment overload also focuses the active row, which the
		/// string overload does not.
		/// </summary>
		private void insertIntoCurrentTarget(Segment s, bool appendSpaceIfNeeded)
		{
			if (appendSpaceIfNeeded && LookupSettings.Instance.AppendSpaceToTerm)
			{
				var sb = new SegmentBuilder();
				sb.AppendSegment(s);
				sb.AppendChar(' ');

				s = sb.ToSegment();
			}

			tgrid.ActiveRow.ReplaceInTarget(s);
			tgrid.FocusActiveRow();
		}

		private void insertIntoCurrentTarget(string text, bool appendSpaceIfNeeded)
		{
			if (appendSpaceIfNeeded && LookupSettings.Instance.AppendSpaceToTerm)
				text += " ";

			tgrid.ActiveRow.ReplaceInTarget(text);
		}

		/// <summary>
		/// Inserts the hit's target text when it has any, with newlines removed first if the stored
		/// final text contains "\n" or "\r". A hit without target text runs Concordance on its
		/// source plain text instead. Before that it turns off TargetSideSearch on the shared
		/// LookupSettings instance, and the setting stays off afterwards.
		/// </summary>
		private void insertLSCHit(LSCHit lscHit)
		{
			if (lscHit.GetText2 != null && !lscHit.GetText2.FinalView.IsEmptyText)
			{
				Segment preparedResult = null;
				if (lscHit.GetText2.FinalText.StoredText.Contains("\n") || lscHit.GetText2.FinalText.StoredText.Contains("\r"))
				{
					preparedResult = removeNewLines(lscHit.GetText2);
				}
				else
				{
					preparedResult = lscHit.GetText2;
				}
				insertIntoCurrentTarget(preparedResult.FinalView.PlainText, true);
			}
			else
			{
				//[#467960] Concordance: The Concordance feature can not be used from the Lookup window's RMC
				RentaZo.Controls.Application.UserSettings.LookupSettings.Instance.TargetSideSearch = false;
				DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.Concordance, lscHit.GetText1.FinalView.PlainText);
			}
		}

		/// <summary>
		/// A hit with no target language is never inserted. Otherwise the target term is looked up
		/// by language and TargetTermIndex, and a forbidden term shows a warning instead of being
		/// inserted. The inserted text is the hit's GetText2 plain text, not text taken from the
		/// looked-up term.
		/// </summary>
		private void insertTBHit(TBHit tbHit)
		{
			bool canBeInserted = true;

			TBEntry entry = tbHit.Entry;

			if (tbHit.TargetLanguage == null)
				canBeInserted = false;

			TBItem trgItem = null;
			TBTerm trgTerm = null;

			if (canBeInserted)
			{
				trgItem = entry.Languages[tbHit.TargetLanguage];
				trgTerm = trgItem.Terms[tbHit.TargetTermIndex];
			}

			if (trgTerm != null && trgTerm.IsForbidden)
			{
				string caption = RentaZoResourceManager.Instance.GetString("TranslationControl.InsertForbiddenTerm.Caption");
				string message = RentaZoResourceManager.Instance.GetString("TranslationControl.InsertForbiddenTerm.Message");
				MouseCursor.Show();
				MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				canBeInserted = false;
			}

			if (canBeInserted)
			{
				insertIntoCurrentTarget(tbHit.GetText2.FinalView.PlainText, true);
			}
		}

		/// <summary>
		/// When the row's source has uniform non-default formatting, every character of s gets the
		/// flags of the source's first final-view character. For example, a fully bold source makes
		/// the new text fully bold. Otherwise s keeps its own formatting, minus whatever the row
		/// does not support: basic formatting, or superscript and subscript.
		/// </summary>
		private Segment createFormattingCompatibleSegment(int gridRowNum, Segment s)
		{
			Segment origS = Document.Accessor[gridRowNum].Source;

			if (FormattedString.HasUniformNonDefaultFormatting(origS.FinalText))
			{
				SegmentBuilder sb = new SegmentBuilder();
				sb.AppendSegment(s);

				sb.SetFormatingOfAllChars(origS.FinalView[0].Flags);
				return sb.ToSegment();
			}

			s = s.StripUnsupportedFormatting(Document.Accessor.SupportsBasicFormatting(gridRowNum),
														Document.Accessor.SupportsSuperScriptSubScript(gridRowNum));

			return s;
		}

		#endregion
	}
}
