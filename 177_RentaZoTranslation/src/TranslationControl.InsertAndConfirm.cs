using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using RentaZo.Controls.EditBox;
using LSCHit = RentaZo.CoreStructures.LSCHit;
using CorpusHit = RentaZo.CoreStructures.CorpusHit;
using TranslationMemoryManager = RentaZo.TranslationMemory.ProjectTMManager;
using TMReadOnlyException = RentaZo.TranslationMemory.Common.TMReadOnlyException;
using TMExclusionException = RentaZo.TranslationMemory.Common.TMExclusionException;
using TBReadOnlyException = RentaZo.Termbase.Common.TBReadOnlyException;
using TBExclusionException = RentaZo.Termbase.Common.TBExclusionException;
using MouseCursor = RentaZo.Common.GUI.MouseCursor;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
using ITextPairProvider = RentaZo.CoreStructures.ITextPairProvider;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Doc;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Framework;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Translation2SQL;
using RentaZo.Common.GUI;
using RentaZo.TMEngineWrapper;
using RentaZo.TBEngineWrapper;
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using TBItemEx = RentaZo.Termbase.Common.TBItem;
using TBTermEx = RentaZo.Termbase.Common.TBTerm;
using ConcordanceForm = RentaZo.Controls.Legacy.ConcordanceForm;
using ConcordanceSettings = RentaZo.CoreStructures.ConcordanceSettings;

namespace RentaZo.Translation.Legacy
{
  /// <summary>
  /// A control hosting the translation grid, the TM/termbase/etc tabs, among others; it provides
  /// the interaction between the translator and the document.
  /// </summary>
  public partial class TranslationControl : DocumentControl, IUndoable, IComplexSearchable, ISegmentPairSourceControlEx, IEditableControlEx
  {
    #region insert hit

    private void insertLSCHit(LSCHit lscHit)
    {
      // Insert the LSC item
      if (lscHit.GetText2 != null && lscHit.GetText2.FinalPlainText != String.Empty)
      {
        insertIntoCurrentTarget(lscHit.GetText2.FinalPlainText, true);
        return;
      }
      ConcordanceSettings cs = new ConcordanceSettings();
      cs.InitFromUserAppData();
      ConcordanceForm cf = ConcordanceForm.GetInstance();
      cf.InitCurrentContext(
        new string[] { lscHit.GetText1.FinalPlainText },
        this, cs, "\"" + lscHit.GetText1.Text + "\"",
        RentaZo.Languages.LanguageData.IsRTL(Document.TranslationEnv.LanguagePair.Target.LangCode), 
        Document.TranslationEnv.LanguagePair.Source.LangCode, 
        Document.TranslationEnv.LanguagePair.Target.LangCode,
        TranslationMemoryManager.Instance.GetLowestTMVersion(), false);
      cf.ShowOrActivate(ParentForm);
    }

    private void insertTBHit(TBHitEx tbHit)
    {
      bool toInsert = true;
      if (!tbHit.LegacyHit)
      {
        TBEntryEx tbe = tbHit.Entry;
        // With no target language the term cannot be looked up, so nothing is inserted.
        if (tbHit.TargetLanguage == null)
        {
          // probably never occurs, but better safe...
          toInsert = false;
        }

        TBItemEx tbi = null;
        TBTermEx te = null;
        if (toInsert)
        {
          tbi = tbe.Languages[tbHit.TargetLanguage];
          te = tbi.Terms[tbHit.TargetTermIndex];
        }

        // A forbidden term is never inserted; the user is warned and the target is left as it was.
        if (te != null && te.IsForbidden)
        {
          string caption = RentaZoResourceManager.Instance.GetString("TranslationControl.InsertForbiddenTerm.Caption");
          string text = RentaZoResourceManager.Instance.GetString("TranslationControl.InsertForbiddenTerm.Message");
          MouseCursor.Show();
          MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          toInsert = false;
        }
      }

      if (toInsert)
      {
        insertIntoCurrentTarget(tbHit.GetText2.FinalPlainText, true);
      }
    }

#if HITINSERTMODES_REPEATS // the older form of the enum TranslationControl.SpellingAndDocking.cs holds (Append, Overwrite), which is built
    private enum HitInsertModes
    {
      Append,
      Replace
    };
#endif

    private void doInsertHitRow(object arg, TranslationState newSegmentStatus, HitInsertModes him, bool newFromMT, bool newProofread)
    {
      int rowNum = tgrid.ActiveRowNum;
      if (rowNum == -1)
      {
        return;
      }
      if(Document.DataAccessor.GetReadonly(rowNum))
      {
        return;
      }
      bool insertWithFormatting = tgrid.ActiveRowNum >= 0 && Document.SupportsBasicFormatting(tgrid.ActiveRowNum);

      // strings are not accepted any more;
      // else switch over the possible types of hit
      if (arg is String)
      {
        throw new InvalidOperationException("doInsertHitRow no longer supports string insertion");
      }
      else if (arg is Segment)
      {
        tgrid.ActiveRow.ReplaceTarget(arg as Segment, !insertWithFormatting, true);
        setActiveRowInfo(newSegmentStatus, newFromMT, newProofread);
        tgrid.FocusActiveRow();
      }
      else if (arg is ITextPairProvider) // deal with the type of the hits
      {
        if (arg is TMHit)
        {
          #region TM Hits
          ITextPairProvider tpp = arg as ITextPairProvider;
          if (him == HitInsertModes.Append)
          {
            insertIntoCurrentTarget(GridSegmentConverter.ToGridSegment(tpp.GetText2), !insertWithFormatting, false);
          }
          else
          {
            tgrid.ActiveRow.ReplaceTarget(tpp.GetText2, !insertWithFormatting, true);
          }
          setActiveRowInfo(newSegmentStatus, newFromMT, newProofread);
          #endregion
        }
        else if (arg is CorpusHit)
        {
          #region Corpus hits
          CorpusHit ch = arg as CorpusHit;
          // A corpus hit with no target segment cannot be inserted and opens the corpus document
          // instead.
          if (ch.TargetSegment == null)
          {
            // Corpus may not contain a segment pair.
            doHitOpenInCorpusDocuments(ch);
          }
          else
          {
            if (him == HitInsertModes.Append)
            {
              insertIntoCurrentTarget(GridSegmentConverter.ToGridSegment(ch.TargetSegment), !insertWithFormatting, false);
            }
            else
            {
              tgrid.ActiveRow.ReplaceTarget(ch.TargetSegment, !insertWithFormatting, true);
            }
            setActiveRowInfo(newSegmentStatus, newFromMT, newProofread);
          }
          #endregion
        }
        else if (arg is LSCHit)
        {
          insertLSCHit(arg as LSCHit);
        }
        else if (arg is TBHitEx)
        {
          insertTBHit(arg as TBHitEx);
        }
        else if (arg is MachineTranslatableHit)
        {
          // MT
          tgrid.ActiveRow.ReplaceTarget(((MachineTranslatableHit)arg).GetText2, !insertWithFormatting, true);
        }
        else if (arg is TerminologyHit)
        {
          insertIntoCurrentTarget(((TerminologyHit)arg).GetText2.FinalPlainText, true);
        }
        else
        {
          insertIntoCurrentTarget((arg as ITextPairProvider).GetText2.FinalPlainText, true);
          setActiveRowInfo(newSegmentStatus, newFromMT, newProofread);
        }
      }
      else
      {
        throw new InvalidOperationException("doInsertHitRow does not know this type of argument");
      }
    }

    /// <summary>
    /// Inserts the given hit, or the active row of the Hit List if none is given, into the active row of the grid.
    /// Sets the segment status of the active row according to the parameter given.
    /// </summary>
    /// <param name="newSegmentStatus">The new status of the segment.</param>
    /// <param name="newFromMT"></param>
    /// <param name="newProofread"></param>
    /// <param name="arg"></param>
    private void onHitRowInsert(object arg, TranslationState newSegmentStatus, bool newFromMT, bool newProofread)
    {
      // avoid insert in empty translation grid
      if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1)
      {
        return;
      }
      if (!Document.DataAccessor.IsTargetEditable(tgrid.ActiveRowNum))
      {
        return;
      }

      // if no argument was specified, use the active row in the hits view.
      if (arg == null && tres.TranslationHitsControl.ActiveRow != null)
      {
        arg = tres.TranslationHitsControl.ActiveRow.Data; // DataItem; data is retrieved from the DataItem
      }

      if (arg == null)
      {
        return;
      }

      doInsertHitRow(arg, newSegmentStatus, HitInsertModes.Append, newFromMT, newProofread);

      // Inserting a concordance hit may open the concordance window, so focus is not pulled back
      // to the grid.
      if (!(arg is LSCHit))
      {
        tgrid.ActiveColumn = SourceOrTarget.Target;
        tgrid.FocusActiveRow();

        UpdateFormatMenuStates();
      }
    }

    private bool onInsertCurrentHit()
    {
      // Insert the active hit from the currently active hits tab to the translation grid
      if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1)
      {
        return true;
      }
      if (!Document.DataAccessor.IsTargetEditable(tgrid.ActiveRowNum))
      {
        return true;
      }
      onHitRowInsert(null, TranslationState.Edited, false, false);
      return true;
    }

    private bool onAutoLookupInsert()
    {
      AutoLookupInsertForm ali = new AutoLookupInsertForm();
      ali.ShowDialog();
      return true;
    }

    private bool onInsertAssembledHit()
    {
      // Insert the hit assembled from fragments to the translation grid
      FragmentAssemblerHit ah = tres.AssembledHit;
      if (ah != null)
      {
        // The assembled hit's target text is passed on; doInsertHitRow rejects anything that is
        // neither a Segment nor a hit.
        onHitRowInsert(ah.GetText2, TranslationState.Edited, false, false);
      }
      return true;
    }
    #endregion

    #region Highlights and scanning for terms, etc.
    /// <summary>
    /// Toggles the display of highlights in the translation grid.
    /// </summary>
    private bool onShowHighlights()
    {
      bool showHighlights = UserApplicationData.Instance.ShowHighlightsInTranslationGrid;
      UserApplicationData.Instance.ShowHighlightsInTranslationGrid = !showHighlights;

      GUIChangeTracker.Instance.FireGUIChangedEvent(
        GUIRefreshCategories.TranslationGrid,
        GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid);
      return true;
    }

    private bool onForceScanSegment()
    {
      doClearHighlights();
      doScanSegment();
      return true;
    }
    #endregion

    #region Confirming segments
    /// <summary>
    /// Confirms the selected rows without updating the translation memory, asking the user
    /// what to do with rows where the target equals the source.
    /// </summary>
    private void doConfirmSelectedRows()
    {
      // All changes made by the loop, including auto-propagation, are collected into a single undo
      // step; on failure the copy is closed with the failure message and the exception is rethrown
      // so the undo history stays consistent.
      Document.DataAccessor.OpenFullCopy();
      bool actuallyPropagated = false;
      try
      {
        bool confirmAllEqual = false;
        bool confirmOnlyDifferent = false;
        int selectionEnd = tgrid.Sel1.SelectionStart + tgrid.Sel1.SelectionLength;
        // The loop stops at the first row after the selection, so a selection of length zero
        // confirms nothing.
        for (int rowIndex = tgrid.Sel1.SelectionStart; rowIndex != selectionEnd; rowIndex++)
        {
          if (!Document.DataAccessor.IsTargetEditable(rowIndex))
          {
            continue;
          }
          // Once the user chooses to confirm all rows equal to their source, the check is skipped
          // for the rest of the selection and the dialog is not shown again.
          if (!confirmAllEqual && Document.DataAccessor.SourceEqualTargetForConfirm(rowIndex))
          {
            if (confirmOnlyDifferent)
            {
              continue;
            }
            bool stop = false;
            SourceEqTargetConfirmForm confirmForm = new SourceEqTargetConfirmForm();
            confirmForm.ShowDialog();
            switch (confirmForm.Choice)
            {
              case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Confirm:
                confirmAllEqual = true;
                break;
              case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.ConfirmWhereDiffernent:
                confirmOnlyDifferent = true;
                // The continue skips the current row as well, since it is one whose target equals
                // its source.
                continue;
              case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Stop:
                stop = true;
                break;
            }
            if (stop)
            {
              // Stop ends the loop, but rows confirmed so far stay confirmed and are still
              // auto-propagated below.
              break;
            }
          }
          Document.ConfirmEntry(rowIndex, false, true);
          Document.RefreshErrorsForRowFast(rowIndex, false);
        }

        // Entries for rows that are not editable are left at zero, so row 0 may appear in the
        // array even when it was not confirmed.
        int[] rowsToPropagate = new int[tgrid.Sel1.SelectionLength];
        for (int i = 0; i != tgrid.Sel1.SelectionLength; i++)
        {
          int selectedRow = tgrid.Sel1.SelectionStart + i;
          if (Document.DataAccessor.IsTargetEditable(selectedRow))
          {
            rowsToPropagate[i] = selectedRow;
          }
        }
        actuallyPropagated = Document.AutoPropagate(rowsToPropagate, false);
      }
      catch
      {
        Document.DataAccessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));
        throw;
      }

      string undoMessage = actuallyPropagated
        ? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ConfirmNoUpdateAutoProp")
        : RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ConfirmNoUpdate");
      Document.DataAccessor.CloseFullCopy(undoMessage);
      Document.SaveDocument();
      // Saving can lead to this control being disposed, so nothing else may touch the view after
      // that.
      if (IsDisposed)
      {
        return;
      }
      UpdateView();
    }

    private void doCloseConfirmBookmark(bool actuallyPropagated, bool updateTM)
    {
      string undoMessage;
      if (updateTM)
      {
        undoMessage = actuallyPropagated
          ? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ConfirmAutoProp")
          : RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Confirm");
      }
      else
      {
        undoMessage = actuallyPropagated
          ? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ConfirmNoUpdateAutoProp")
          : RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ConfirmNoUpdate");
      }
      Document.DataAccessor.MergeFromBookMark(undoMessage);
    }

    /// <summary>
    /// Confirms the active row, optionally adding it to the primary translation memory, then moves on.
    /// Returns true if the row was confirmed.
    /// </summary>
    private bool doConfirmActiveRow(bool updateTM)
    {
      if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1)
      {
        return false;
      }
      int rowNum = tgrid.ActiveRowNum;
      if (!Document.DataAccessor.IsTargetEditable(rowNum))
      {
        return false;
      }
      // An empty target is refused only when it would be written to the translation memory;
      // confirming without update allows it.
      if (updateTM && Document.DataAccessor.IsTargetTextEmpty(rowNum))
      {
        MouseCursor.Show();
        MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("Translation.EmptyTranslation.Text"), AppDefines.AppName);
        return false;
      }
      if (ConfirmChecker.SourceEqualTarget(Document.DataAccessor.GetSource(rowNum), Document.DataAccessor.GetTarget(rowNum)))
      {
        MouseCursor.Show();
        DialogResult answer = MessageBox.Show(ParentForm,
          RentaZoResourceManager.Instance.GetString("Translation.ConfirmSourceEqualsTarget.Text"),
          RentaZoResourceManager.Instance.GetString("Translation.ConfirmSourceEqualsTarget.Caption"),
          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
        // No is the default button, so pressing Enter does not confirm a target identical to its
        // source.
        if (answer != DialogResult.Yes)
        {
          return false;
        }
      }

      // The TM update, confirmation and propagation are merged into one undo step. The bookmark
      // must be closed exactly once, here or in the finally block, which is why bookmarkOpen
      // tracks it.
      Document.DataAccessor.OpenMergeBookMark();
      bool actuallyPropagated = false;
      bool bookmarkOpen = true;
      try
      {
        if (updateTM)
        {
          TranslationMemoryManager.Instance.AddEntryToPrimary(
            Document.DataAccessor.GetSource(rowNum), Document.DataAccessor.GetTarget(rowNum),
            Document.DataAccessor.GetPrecedingSource(rowNum), Document.DataAccessor.GetFollowingSource(rowNum),
            Document.TranslationEnv.LanguagePair.Target.LangCode, Document.Name);
        }
        actuallyPropagated = Document.ConfirmEntry(rowNum, true, true);
        Document.RefreshErrorsForRow(rowNum);
        Document.SaveDocument();
        // When saving disposed the control, the method returns before closing the bookmark, and
        // the finally block also skips it for a disposed control.
        if (IsDisposed)
        {
          return false;
        }
        doCloseConfirmBookmark(actuallyPropagated, updateTM);
        bookmarkOpen = false;
        UpdateView();

        if (GotoNextOptions.Instance.GoToSegmentAutoJumpAfterConfirmation)
        {
          doGoToSegment(false, true);
        }
        else if (UserApplicationData.Instance.AutoInsertSettings.InsertOnConfirm
          && UserApplicationData.Instance.AutoInsertSettings.AutoInsertFurtherUntilGotoNext)
        {
          // Auto-insertion begins at the row after the confirmed one; a MatchedRowIndex of -1
          // means no row was filled and the active row stays where it is.
          AutoInsertUntilGotoNextController autoInsert = new AutoInsertUntilGotoNextController(Document, tgrid.ActiveRowNum + 1);
          autoInsert.Execute();
          if (autoInsert.MatchedRowIndex != -1)
          {
            // The row to fill after lookup is noted before it becomes active, so the lookup that
            // the row change starts fills that row.
            rowToFillWhenLookupFinished = autoInsert.MatchedRowIndex;
            tgrid.ActiveRowNum = autoInsert.MatchedRowIndex;
          }
          tgrid.Sel1.ClearSelection();
          tgrid.ActiveColumn = SourceOrTarget.Target;
          UpdateView();
        }
        else if (tgrid.ActiveRowNum < tgrid.RowCount - 1)
        {
          rowToFillWhenLookupFinished = tgrid.ActiveRowNum + 1;
          tgrid.ActiveRowNum += 1;
        }
        return true;
      }
      catch (TMReadOnlyException)
      {
        MouseCursor.Show();
        MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMReadOnly"),
          AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      catch (TBReadOnlyException)
      {
        MouseCursor.Show();
        MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TBReadOnly"),
          AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      catch (TMExclusionException)
      {
        MouseCursor.Show();
        MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMExclusion"),
          AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      catch (TBExclusionException)
      {
        MouseCursor.Show();
        MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TBExclusion"),
          AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      catch (Exception ex)
      {
        string message = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.ConfirmSegment.Text");
        ExceptionHandler.Instance.Process(new RentazoAppException(message, ex));
      }
      finally
      {
        if (bookmarkOpen && !IsDisposed)
        {
          doCloseConfirmBookmark(actuallyPropagated, updateTM);
        }
      }
      return false;
    }

    private void doConfirm(bool updateTM)
    {
      if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1)
      {
        return;
      }
      if (!Document.DataAccessor.IsTargetEditable(tgrid.ActiveRowNum))
      {
        return;
      }
      // Pending edits in the grid are written to the document before confirming, so the text that
      // is confirmed and stored matches what is on screen.
      tgrid.FlushAllEditedData();
      tgrid.FlushAllEditedData();
      if (IsDisposed)
      {
        return;
      }
      // Confirmation with TM update is refused when there is no primary TM for the target
      // language, before any row is touched.
      if (updateTM && TranslationMemoryManager.Instance.GetPrimaryInfo(Document.TranslationEnv.LanguagePair.Target.LangCode) == null)
      {
        MouseCursor.Show();
        MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("Translation.NoPrimaryTM.Text"),
          AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      if (tgrid.Sel1.SelectionLength == 0)
      {
        doConfirmActiveRow(updateTM);
      }
      else if (updateTM)
      {
        // Selected rows confirmed with TM update are handled by ConfirmController; afterwards only
        // the errors, the save and the view are refreshed here.
        ConfirmController.Execute(ParentForm, this);
        int selectionEnd = tgrid.Sel1.SelectionStart + tgrid.Sel1.SelectionLength;
        for (int rowIndex = tgrid.Sel1.SelectionStart; rowIndex != selectionEnd; rowIndex++)
        {
          Document.RefreshErrorsForRowFast(rowIndex, false);
        }
        Document.SaveDocument();
        if (IsDisposed)
        {
          return;
        }
        UpdateView();
      }
      else
      {
        bool wasEnabled = Enabled;
        try
        {
          // The control is disabled while the selected rows are confirmed, because the
          // confirmation dialog can appear during the loop; the previous state is restored even if
          // it throws.
          Enabled = false;
          doConfirmSelectedRows();
        }
        finally
        {
          Enabled = wasEnabled;
        }
      }

      if (!IsDisposed)
      {
        Document.SetInProgressWorkflowStatus();
      }
    }

    private bool onConfirm()
    {
      doConfirm(true);
      return true;
    }

    private bool onConfirmWithoutUpdate()
    {
      doConfirm(false);
      return true;
    }

    /// <summary>
    /// Confirms the active row and removes the active exact match from the primary translation memory.
    /// </summary>
    private bool onConfirmAndOverwrite()
    {
      TMHit activeHit = null;
      if (tres.TranslationHitsControl.ActiveRow != null)
      {
        activeHit = tres.TranslationHitsControl.ActiveRow.Data as TMHit;
      }
      if (Document.IsEmpty || tgrid.ActiveRowNum == -1 || activeHit == null)
      {
        return true;
      }
      // Overwriting works only on a single active row; with a selection, nothing happens.
      if (tgrid.Sel1.SelectionLength != 0)
      {
        return true;
      }
      if (!Document.DataAccessor.IsTargetEditable(tgrid.ActiveRowNum))
      {
        return true;
      }
      tgrid.FlushAllEditedData();
      tgrid.FlushAllEditedData();
      if (IsDisposed)
      {
        return true;
      }

      // The hit is removed only when it is a 100 percent or higher match from the primary TM that
      // allows multiple translations, and only once the row has been confirmed, so the new
      // translation takes the old one's place.
      if (activeHit.MatchRate >= 100 && activeHit.ProjectInfo.IsPrimary
        && activeHit.ProjectInfo.GlobalInfo.MultipleTranslationSetting.AllowForMultipleTranslation)
      {
        bool confirmed = doConfirmActiveRow(true);
        try
        {
          if (confirmed)
          {
            TranslationMemoryManager.Instance.DeleteEntry(
              activeHit.GetEntry().Key,
              TranslationMemoryManager.Instance.GetPrimaryInfo(Document.TranslationEnv.LanguagePair.Target.LangCode));
          }
        }
        catch (EntryDeletedException)
        {
          // the entry is already gone
        }
      }
      return true;
    }

    private bool onSelectAllSegments()
    {
      tgrid.Sel1.SelectAll();
      return true;
    }
    #endregion

    #region Copying source to target
    private bool onCopySourceToTarget()
    {
      if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1)
      {
        return true;
      }
      if (!Document.DataAccessor.IsTargetEditable(tgrid.ActiveRowNum))
      {
        return true;
      }

      if (tgrid.Sel1.SelectionLength != 0)
      {
        // The active row is flushed first, so the bulk copy does not overwrite it with text still
        // sitting in the editor.
        tgrid.FlushRow(tgrid.ActiveRowNum);
        Document.DataAccessor.OpenFullCopy();
        try
        {
          Document.CopySourceToTarget(tgrid.Sel1.SelectionStart, tgrid.Sel1.SelectionLength);
        }
        catch
        {
          Document.DataAccessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));
          throw;
        }
        string undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.CopySource");
        Document.DataAccessor.CloseFullCopy(undoMessage);
        tgrid.FlushAllEditedData();
        if (IsDisposed)
        {
          return true;
        }
      }
      else
      {
        // The source replaces the whole target; the caret is then placed at the end of the new
        // target.
        tgrid.ActiveRow.ReplaceTarget(SegmentConverter.Content2Segment(tgrid.ActiveRow.SourceCell.Content), false);
        EditContent target = tgrid.ActiveRow.TargetCell.Content;
        tgrid.ActiveRow.TargetCell.SetCaret(target.Text.Length);
        Document.RefreshErrorsForRowFast(tgrid.ActiveRowNum, true);
        TranslationSegmentStatus status = Document.DataAccessor.GetStatus(tgrid.ActiveRowNum);
        redrawActiveRowErrors(status.Errors, status.Warnings);
        // The errors were already refreshed for this row just above, so its update flag is cleared
        // to avoid another refresh.
        Document.DataAccessor.ClearUpdateFlag(tgrid.ActiveRowNum);
      }
      return true;
    }

    private bool onCopySelectionToTarget()
    {
      if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1)
      {
        return true;
      }
      if (!Document.DataAccessor.IsTargetEditable(tgrid.ActiveRowNum))
      {
        return true;
      }

      IEditBox sourceBox = tgrid.ActiveRow.SourceCell;
      IEditBox targetBox = tgrid.ActiveRow.TargetCell;
      if (sourceBox.SelEnd == sourceBox.SelStart)
      {
        return true;
      }

      EditContent selected = sourceBox.SelectedContent;
      // Selection positions are saved before the replace, since editing the target moves the
      // caret; the source selection is restored afterwards.
      int targetCaret = targetBox.SelStart;
      int sourceSelStart = sourceBox.SelStart;
      int sourceSelEnd = sourceBox.SelEnd;
      targetBox.Replace(targetBox.SelStart, targetBox.SelEnd, selected);

      tgrid.ActiveColumn = SourceOrTarget.Target;
      tgrid.ActiveRow.FocusItem();
      Document.RefreshErrorsForRowFast(tgrid.ActiveRowNum, true);
      TranslationSegmentStatus status = Document.DataAccessor.GetStatus(tgrid.ActiveRowNum);
      redrawActiveRowErrors(status.Errors, status.Warnings);
      Document.DataAccessor.ClearUpdateFlag(tgrid.ActiveRowNum);

      // The caret is placed right after the inserted text; the length also counts tag characters.
      targetBox.SetCaret(targetCaret + selected.Text.Length);
      sourceBox.SetSelection(sourceSelStart, sourceSelEnd);
      UpdateFormatMenuStates();
      return true;
    }
    #endregion

    #region Updating counters and statuses in the status bar
    /// <summary>
    /// Updates the character count and insert/overwrite fields in the status bar.
    /// </summary>
    private void updateStatusBarEditorFields()
    {
      string insertState = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Ins");
      string overwriteState = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Ovr");
      statusStripItemInsOvr.Text = overwriteMode ? overwriteState : insertState;
      // A new Font is created only when the bold state must change, so redrawing the status bar
      // does not replace the font each time.
      if (statusStripItemInsOvr.Font.Bold && !overwriteMode)
      {
        statusStripItemInsOvr.Font = new Font(statusStripItemInsOvr.Font, FontStyle.Regular);
      }
      else if (!statusStripItemInsOvr.Font.Bold && overwriteMode)
      {
        statusStripItemInsOvr.Font = new Font(statusStripItemInsOvr.Font, FontStyle.Bold);
      }
      if (tgrid.ActiveRow != null)
      {
        statusStripItemCharCount.Visible = true;
        EditContent source = tgrid.ActiveRow.SourceCell.Content;
        EditContent target = tgrid.ActiveRow.TargetCell.Content;
        int tagCountInSource = source.Tags.Length;
        // Each tag is assumed to occupy one character of Text, so the tag count is subtracted to
        // give the visible length. For example, text of length 12 with 2 tags shows as "10 + 2".
        int lengthInSource = source.Text.Length - tagCountInSource;
        int tagCountInTarget = target.Tags.Length;
        int lengthInTarget = target.Text.Length - tagCountInTarget;
        if (tagCountInSource + tagCountInTarget == 0)
        {
          statusStripItemCharCount.Text = lengthInSource + " / " + lengthInTarget;
        }
        else
        {
          statusStripItemCharCount.Text =
            lengthInSource + " + " + tagCountInSource
            + " / " + lengthInTarget + " + " + tagCountInTarget;
        }

        int targetMaxLength = Document.DataAccessor.GetStatus(tgrid.ActiveRowNum).MaxLengthChars;
        // A value of -1 means the segment has no length limit, and then neither the bracketed
        // limit nor the colour is changed.
        if (targetMaxLength != -1)
        {
          statusStripItemCharCount.Text += " [" + targetMaxLength + "]";
          // The limit is compared with the tag-free target length, so tags never count towards it.
          if (lengthInTarget > targetMaxLength)
          {
            statusStripItemCharCount.ForeColor = Color.Red;
          }
          else
          {
            statusStripItemCharCount.ForeColor = Color.Black;
          }
        }

        string toolTip = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.CharCountsToolTip");
        // The tooltip format expects four arguments in this order: source length, source tags,
        // target length, target tags.
        toolTip = String.Format(toolTip, 
          lengthInSource, tagCountInSource,
          lengthInTarget, tagCountInTarget);
        statusStripItemCharCount.ToolTipText = toolTip;
      }
      else
      {
        // hide
        statusStripItemCharCount.Visible = false;
      }
    }

    /// <summary>
    /// Updates the content of the status bar for the useful information.
    /// </summary>
    private void updateStatusBars()
    {
      int totalDone = Document.DataAccessor.AllSegsConfirmed + Document.DataAccessor.AllSegsProofread;
      int totalRows = Document.DataAccessor.AllRowCount;
      // Progress counts both confirmed and proofread segments as done and is capped by nothing
      // here; an empty document shows 100 rather than dividing by zero. For example, 30 confirmed
      // and 10 proofread out of 80 rows gives 50 percent, later truncated to an int.
      double progressPercent = (totalRows == 0) ? 100.0 : ((double)totalDone / totalRows) * 100.0;
      int errorRows = 0;
      // Only rows currently loaded (RowCount) are checked for errors, while progress above uses
      // AllRowCount.
      for (int i = 0; i != Document.DataAccessor.RowCount; i++)
      {
        if (Document.DataAccessor.GetErrorCount(i) > 0)
        {
          errorRows++;
        }
      }

      string errors = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Errors") + ": " + errorRows;
      StatusbarHelper.UpdateStatusStripItemText(this.statusStripItemErrors, errors);
      if (errorRows != 0)
      {
        StatusbarHelper.UpdateStatusStripItemIcon(this.statusStripItemErrors, errorIcon);
      }
      else
      {
        StatusbarHelper.UpdateStatusStripItemIcon(this.statusStripItemErrors, noErrorIcon);
      }

      if (UpdateDocumentProgressStatusBar != null)
      {
        UpdateDocumentProgressStatusBar((int) progressPercent);
      }

      int proofrCount = Document.DataAccessor.SegsProofread;
      int confirmCount = Document.DataAccessor.SegsConfirmed;
      int editCount = Document.DataAccessor.SegsEdited;
      int emptyCount = Document.DataAccessor.SegsEmpty;
      int preCount = Document.DataAccessor.SegsPre;
      int fragmCount = Document.DataAccessor.SegsFrag;

      //The active row may already be edited in the view while the document still holds
      //its previous state; adjust the counters so that the edit shows up immediately.
      TranslationState st;
      bool proofread;
      if (tgrid.ActiveRowNum >= 0)
      {
        st = Document.DataAccessor.GetTranslationState(tgrid.ActiveRowNum);
        proofread = Document.DataAccessor.GetProofRead(tgrid.ActiveRowNum);

        // Only a row whose view is partly edited while the stored state is not yet Edited is moved
        // between counters, so the edit shows in the status bar before the document catches up.
        // The row is taken off exactly one counter and added to Edited once, keeping the total
        // unchanged.
        if (tgrid.ActiveRow.IsPartiallyEditedInView
          && st != TranslationState.Edited)
        {
          // Set when the stored state matches none of the counters below; then no counter is
          // decremented and Edited is not incremented either, so the totals stay balanced.
          bool correctionOfTranslationStatus = false;

          //Remove the row from the counter of its stored state
          if ((st == TranslationState.MachineTranslated) || (st == TranslationState.Empty))
          { emptyCount--; }
          else if (st == TranslationState.PreTranslated)
          { preCount--; }
          else if (st == TranslationState.AssembledFromFragments)
          { fragmCount--; }
          else if (st == TranslationState.Confirmed && proofread == true)
          { proofrCount--; }
          else if (st == TranslationState.Confirmed && !proofread)
          { confirmCount--; }
          else
          { correctionOfTranslationStatus = true;}
          
          if (!correctionOfTranslationStatus)
          {
            //Add the count for the ‘edited’ status
            editCount++;
          }
        
        }
      }

      string progress =
        RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Proofread")
        + ": " + proofrCount + "    " +
        RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Confirmed")
        + ": " + confirmCount + "    " +
        RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Edited")
        + ": " + editCount + "    " +
        RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Empty")
        + ": " + emptyCount + "    " +
        RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Pretranslated")
        + ": " + preCount + "    " +
        RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Fragments")
        + ": " + fragmCount;

      StatusbarHelper.UpdateStatusStripItemText(this.statusStripItemCounts, progress);
      updateStatusBarEditorFields();
      doUpdateCommentInStatusBar();
    }

    #endregion
  }
}
