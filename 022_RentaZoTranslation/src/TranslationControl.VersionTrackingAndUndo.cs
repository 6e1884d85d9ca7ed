/*
 * Manages minor-version change tracking, undo/redo handling and the docked layout of the
 * translation view. Each tracking menu handler resolves a comparison base and passes it to
 * doSetMinVersionTrackingBase. That method saves the document, installs the base on the accessor
 * and records it in currentMinVersionTrackBase, which updateVersionMenuSectionStates and the Word
 * export then read. Undo and redo apply row-level items to the active grid row directly. Other
 * items run through the accessor and then cleanupAfterUndoRedoOperation, which refreshes errors,
 * saves, syncs to the server and then inserts or removes grid rows, or rebuilds the data binder
 * when the row-count change exceeds ushort.MaxValue. The nested layout classes build three docking
 * contents once and then place them either with results on the right or results on top.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using Crownwood.DotNetMagic.Docking;
using RentaZo.ApplicationFramework.Docking;
using DockLayout = RentaZo.ApplicationFramework.Docking.DockLayout;
using Bridarix.Utils;
using Bridarix.Utils.Delegates;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Editing;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.QA;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Translation.Antidote;
using RentaZo.Translation.Properties;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory;
using RentaZo.TranslationEnvironment.GUI;
using RentaZo.TranslationEnvironment.Common;
using AppDefines = RentaZo.Common.AppDefines;

namespace RentaZo.Translation
{
  public partial class TranslationControl : RentaZo.ApplicationFramework.AddTermEnabledControl, IAntidoteContentSource, RentaZo.ApplicationFramework.IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IPreviewGuiContext, MouseSB.ISB, IChangeTrackerControl, ITranslationContext
  {

    /// <summary>
    /// Core switch for version tracking: td is the loaded base document, or null when trackBase is
    /// None. The pre-tracking change-tracking states are captured only while no base is active.
    /// Moving from one base to another therefore keeps the user's original states rather than the
    /// forced Show state, and returning to None restores them.
    /// </summary>
    private void doSetMinVersionTrackingBase(TranslationDocumentCore td, MinorVersionTrackBases trackBase)
    {
      if (currentMinVersionTrackBase == MinorVersionTrackBases.None)
      {
        // save the current TS mode if we have not set the min version tracking yet
        ctViewStateBeforeMinVersionDiff = ChangeTrackingViewState;
        ctEnabledStateBeforeMinVersionDiff = ChangeTrackingEnabledState;
      }
      // The active row's pending edits are flushed into the document and saved before the base
      // changes, so the comparison includes them.
      tgrid.FlushRow(tgrid.ActiveRowNum);
      Document.SaveDocument(null);
      Document.Accessor.SetMinorVersionTrackingBase(td);
      currentMinVersionTrackBase = trackBase;
      // currentMinVersionTrackBase has already been updated above, so the warning text matches the
      // new base. The warning appears only when the user had change display turned off and a real
      // base is being set.
      if (ChangeTrackingViewState == TrackChangesViewStates.None && trackBase != MinorVersionTrackBases.None)
        warnAboutSwitchingToMinorVersionTracking();
      if (trackBase == MinorVersionTrackBases.None)
      {
        // restore TS modes
        ChangeTrackingViewState = ctViewStateBeforeMinVersionDiff;
        ChangeTrackingEnabledState = ctEnabledStateBeforeMinVersionDiff;
      }
      else
      {
        // turn on TSing in "show changes" mode
        ChangeTrackingViewState = TrackChangesViewStates.Show;
      }
      // A full redraw is needed because every row's change display depends on the new base. The
      // menu check marks are refreshed from the updated currentMinVersionTrackBase.
      ForceUpdateFullView();
      updateVersionMenuSectionStates();
      // When the document is a read-only old version, all modification commands are disabled.
      if (Document.IsReadOnlyOldVersion)
      {
        DisableAllDocumentModificationCommands();
      }
    }

    /// <summary>
    /// The unique resource string is used as a format string, with the common text inserted at its
    /// {0} placeholder.
    /// </summary>
    private void warnAboutSwitchingToMinorVersionTracking()
    {
      string caption = RentaZoResourceManager.Instance.GetString("TranslationControl.ChangeVsVersionTracking.VersionChanges");
      string commonPart = RentaZoResourceManager.Instance.GetString("TranslationControl.ChangeVsVersionTracking.Common");
      string uniquePart;
      if (currentMinVersionTrackBase == MinorVersionTrackBases.LastInsertedMatch)
        uniquePart = RentaZoResourceManager.Instance.GetString("TranslationControl.ChangeVsVersionTracking.LastInsertedMatch");
      else
        uniquePart = RentaZoResourceManager.Instance.GetString("TranslationControl.ChangeVsVersionTracking.VersionTracking");
      string body = string.Format(uniquePart, commonPart);
      MessageBox.Show(this, body, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Does nothing when no minor-version base is active. Otherwise it tells the user which base is
    /// being dropped, then removes it through onRemoveMinVersionTracking, which restores the saved
    /// change-tracking states.
    /// </summary>
    private void turnOffMinorVersionDiffingIfShowChangesSelected()
    {
      if (currentMinVersionTrackBase == MinorVersionTrackBases.None)
        return;
      string caption = RentaZoResourceManager.Instance.GetString("TranslationControl.ChangeVsVersionTracking.TrackChanges");
      string body;
      if (currentMinVersionTrackBase == MinorVersionTrackBases.LastInsertedMatch)
        body = RentaZoResourceManager.Instance.GetString("TranslationControl.ChangeVsVersionTracking.TurnOffLastInsertedMatch");
      else
        body = RentaZoResourceManager.Instance.GetString("TranslationControl.ChangeVsVersionTracking.TurnOffVersionTracking");
      MessageBox.Show(this, body, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);

      onRemoveMinVersionTracking();
    }

    /// <summary>
    /// Overload taking a minor version number from the current major version. A value of -1 means
    /// no matching version was found. In that case tracking is switched off, the mouse cursor is
    /// shown and a warning appears before returning, so no load is attempted.
    /// </summary>
    private void doSetMinVersionTrackingBase(int minorVer, MinorVersionTrackBases trackBase)
    {
      if (minorVer == -1)
      {
        doSetMinVersionTrackingBase(null, MinorVersionTrackBases.None);
        string msg = RentaZoResourceManager.Instance.GetString("Versioning.MinorVersionNotFound.Text");
        MouseCursor.Show();
        System.Windows.Forms.MessageBox.Show(ParentForm, msg, AppDefines.AppName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        return;
      }

      int major = Document.DocVersion.MajorVersion;
      TranslationDocumentCore td = Document.Accessor.ProjectContext.LoadDocumentMinorVersion(Document.DocumentGuid, major, minorVer);
      doSetMinVersionTrackingBase(td, trackBase);
    }

    /// <summary>
    /// Walks minor versions from the current one down to 0 and returns the newest index whose
    /// CreateReason is among labels and which passes checkPredicate, or -1. A null labels array or
    /// a null predicate skips that test. Calling with no labels passes an empty array, which
    /// matches nothing. Example: current minor 5, versions 5 and 4 have other reasons, version 3
    /// matches, so 3 is returned.
    /// </summary>
    private int getLastMinorWithLabel(Predicate<MinorVersionInfo> checkPredicate, params MinorCreationReason[] labels)
    {
      for (int i = Document.DocVersion.CurrentMinorVersion; i >= 0; i--)
      {
        MinorVersionInfo mvi = Document.DocVersion.GetMinorVersionInfo(i);
        if ((labels == null || Array.IndexOf(labels, mvi.CreateReason) != -1) && (checkPredicate == null || checkPredicate(mvi)))
        {
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// Lets the user pick any major/minor pair in MinorVersionsForm. selectedMinorVersion is stored
    /// because onExportChangesToWord needs it as the start version for the Custom base. Cancelling
    /// leaves tracking unchanged, and true is returned either way.
    /// </summary>
    private bool onSetVersionTrackingCustom()
    {
      using (MinorVersionsForm dlg = new MinorVersionsForm())
      {
        dlg.Document = Document;
        if (dlg.ShowDialog() == DialogResult.OK)
        {
          TranslationDocumentCore otherTd = Document.Accessor.ProjectContext.LoadDocumentMinorVersion(Document.DocumentGuid, dlg.MajorVersion, dlg.SelectedMinorVersion);
          selectedMinorVersion = dlg.SelectedMinorVersion;

          doSetMinVersionTrackingBase(otherTd, MinorVersionTrackBases.Custom);
          // Only while the view pane's second tab is selected is the rrev control's tracking flag
          // cleared, because a custom base is not last-inserted-match tracking.
          if (viewpane.SelectedIndex == 1)
          {
			  rrev.IsMinorVersionTrackingOn = false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Turns tracking off and restores the pre-tracking change-tracking states; the rrev flag is
    /// cleared only when the second view-pane tab is active.
    /// </summary>
    private bool onRemoveMinVersionTracking()
    {
      doSetMinVersionTrackingBase(null, MinorVersionTrackBases.None);
      if (viewpane.SelectedIndex == 1)
      {
		  rrev.IsMinorVersionTrackingOn = false;
      }
      updateVersionMenuSectionStates();
      return true;
    }

    /// <summary>
    /// getLastReceivedOrSimilarVersion yields a minor number. A -1 result reaches the int overload,
    /// which turns tracking off and warns the user.
    /// </summary>
    private bool onSetVersionTrackingLastReceived()
    {
      doSetMinVersionTrackingBase(getLastReceivedOrSimilarVersion(), MinorVersionTrackBases.LastRecieved);
      if (viewpane.SelectedIndex == 1)
      {
	   rrev.IsMinorVersionTrackingOn = false;
      }
      return true;
    }

    /// <summary>
    /// Same pattern as the last-received handler, using the last delivery as the base; -1 again
    /// leads to tracking off plus a warning.
    /// </summary>
    private bool onSetMinVersionTrackingLastDelivery()
    {
      doSetMinVersionTrackingBase(getLastDeliveryOrSimilarVersion(), MinorVersionTrackBases.LastDelivery);
      if (viewpane.SelectedIndex == 1)
      {
		  rrev.IsMinorVersionTrackingOn = false;
      }

      return true;
    }

    /// <summary>
    /// This is the only handler that sets the rrev flag to true, which keeps it consistent with the
    /// toggle below.
    /// </summary>
    private bool onSetMinVersionTrackingLastInsertedMatch()
    {
      doSetMinVersionTrackingBase(Document.GetTrackingBaseForLastInsertedMatch(), MinorVersionTrackBases.LastInsertedMatch);
      if (viewpane.SelectedIndex == 1)
      {
		  rrev.IsMinorVersionTrackingOn = true;
      }

      return true;
    }

    /// <summary>
    /// The current value of the rrev flag chooses between last-inserted-match tracking and no
    /// tracking.
    /// </summary>
    private void onReviewToggleMinVersionTracking(object sender, EventArgs e)
    {
      if (rrev.IsMinorVersionTrackingOn)
        onSetMinVersionTrackingLastInsertedMatch();
      else
        onRemoveMinVersionTracking();
    }

    /// <summary>
    /// Maps the active base to the exporter's base and a start minor version, where minorTo = -1
    /// for every base. LastInsertedMatch passes -1 as the start too. None throws, and
    /// updateVersionMenuSectionStates keeps the export command disabled in that state.
    /// </summary>
    private bool onExportChangesToWord()
    {
      DocxDiffExporter.TrackBases tracksBases;
      int minorFrom;
      int minorTo = -1;
      switch (currentMinVersionTrackBase)
      {
        case MinorVersionTrackBases.None:
          throw new Exception("Tracking base not set");
        case MinorVersionTrackBases.LastDelivery:
          tracksBases = DocxDiffExporter.TrackBases.LastDelivery;
          minorFrom = getLastDeliveryOrSimilarVersion();
          break;
        case MinorVersionTrackBases.LastRecieved:
          tracksBases = DocxDiffExporter.TrackBases.LastRecieved;
          minorFrom = getLastReceivedOrSimilarVersion();
          break;
        case MinorVersionTrackBases.Custom:
          tracksBases = DocxDiffExporter.TrackBases.Custom;
          minorFrom = selectedMinorVersion;
          break;
        case MinorVersionTrackBases.LastInsertedMatch:
          tracksBases = DocxDiffExporter.TrackBases.LastInsertedMatch;
          minorFrom = -1;
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      SaveFileDialog dlg = new SaveFileDialog();
      dlg.Filter = "Docx files (*.docx)|*.docx|All files (*.*)|*.*";
      // Suggested name is the document name, the base in brackets and month-day. Example: document
      // "Manual" with the Custom base gives "Manual[Custom]_" followed by the month and day.
      dlg.FileName = String.Format("{0}[{1}]_{2}", Document.Name, tracksBases.ToString(), DateTime.Now.ToString("MM-dd"));
      DialogResult r = dlg.ShowDialog();
      if (r == DialogResult.OK)
      {
        MajorVersionInfo mvi = Document.DocVersion;
        // Local-copy projects export on the server, identified by the online project GUID and
        // server URL. Otherwise a TranslationDocumentCore is built from the current rows and the
        // export job runs locally.
        if (Document.Accessor.ProjectContext.IsLocalCopyProject)
        {
          DocxDiffExporterHelper.ExportChangesOnServer(dlg.FileName, mvi.MajorVersion, minorFrom, minorTo, Document.DocumentGuid, Document.Accessor.ProjectContext.OnlineDocumentProjectGuid, Document.Accessor.ProjectContext.OnlineDocumentServerUrl, ParentForm);
        }
        else
        {
          TranslationDocumentCore td = new TranslationDocumentCore(Document.DocumentInfo, Document.Accessor.Rows, null);
          DocxDiffExporterJob job = new DocxDiffExporterJob(dlg.FileName, minorFrom, minorTo, td, Document.Accessor.ProjectDirectory, mvi, tracksBases);
          job.ExportToDocx(ThreadParentFormHelper.CurrentThreadsParentForm);
        }
      }
      dlg.Dispose();
      return true;
    }


    /// <summary>
    /// Applies the enabled/disabled state of the document-based version history related commands.
    /// </summary>
    private void updateVersionMenuSectionStates()
    {
      // A document counts as versioned only when it exists and the project holds version history
      // for its GUID. Every history command below depends on this.
      bool versioned = Document != null && Document.Environment.Project.DocumentHasVersionHistory(Document.DocumentGuid);
      commandBindingTable["RevertOldVersion"].IsEnabled = versioned && Document.RowCount > 0 && Document.Accessor.MinorVersionTrackingIsActive;
      commandBindingTable["RowHistory"].IsEnabled = versioned && Document.RowCount > 0;
      commandBindingTable[AppCommands.MinVersionTrackingToggle].IsEnabled = versioned;
      commandBindingTable[AppCommands.MinVersionTrackingOff].IsEnabled = versioned;
      commandBindingTable[AppCommands.MinVersionTrackingLastReceived].IsEnabled = versioned;
      commandBindingTable[AppCommands.MinVersionTrackingLastDelivered].IsEnabled = versioned;
      commandBindingTable[AppCommands.MinVersionTrackingLastInsertedMatch].IsEnabled = versioned;
      commandBindingTable[AppCommands.MinVersionTrackingCustomMinor].IsEnabled = versioned;
      // Export is offered only while a base is active. In local-copy projects it is offered only
      // for the Custom base.
      commandBindingTable[AppCommands.MinVersionTrackingExportChangesToWord].IsEnabled = currentMinVersionTrackBase != MinorVersionTrackBases.None && (!Document.Accessor.ProjectContext.IsLocalCopyProject || currentMinVersionTrackBase == MinorVersionTrackBases.Custom);
      if (versioned)
      {
        commandBindingTable[AppCommands.MinVersionTrackingOff].IsChecked = currentMinVersionTrackBase == MinorVersionTrackBases.None;
        commandBindingTable[AppCommands.MinVersionTrackingLastReceived].IsChecked = currentMinVersionTrackBase == MinorVersionTrackBases.LastRecieved;
        commandBindingTable[AppCommands.MinVersionTrackingLastDelivered].IsChecked = currentMinVersionTrackBase == MinorVersionTrackBases.LastDelivery;
        commandBindingTable[AppCommands.MinVersionTrackingLastInsertedMatch].IsChecked = currentMinVersionTrackBase == MinorVersionTrackBases.LastInsertedMatch;
        // The Custom entry is checked exactly when none of the four named bases is, so one of the
        // five entries is always checked while the document is versioned.
        commandBindingTable[AppCommands.MinVersionTrackingCustomMinor].IsChecked = !commandBindingTable[AppCommands.MinVersionTrackingOff].IsChecked &&
                                                                                    !commandBindingTable[AppCommands.MinVersionTrackingLastReceived].IsChecked &&
                                                                                    !commandBindingTable[AppCommands.MinVersionTrackingLastDelivered].IsChecked &&
                                                                                    !commandBindingTable[AppCommands.MinVersionTrackingLastInsertedMatch].IsChecked;
      }
    }



    #region IUndoable members

    /// <summary>
    /// Raised whenever the suppression flag is assigned, so listeners can re-read the undo and redo
    /// lists.
    /// </summary>
    public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;
    public bool UndoListNotificationsSuppressed
    {
      get
      {
        return undoListNotificationsSuppressed;
      }
      set
      {
        // The event fires on every set, even when the value does not change, and
        // InvokeHelper.SyncInvoke dispatches it.
        undoListNotificationsSuppressed = value;
        if (UndoRedoListChanged != null)
          InvokeHelper.SyncInvoke(this, UndoRedoListChanged);
      }
    }

    /// <summary>
    /// Returns 0 when no document or accessor is loaded, so undo list UI can query this before a
    /// document opens.
    /// </summary>
    public int UndoListLength
    {
      get
      {
        if (Document != null && Document.Accessor != null)
        {
          return Document.Accessor.UndoListLength;
        }
        else
          return 0;
      }
    }

    /// <summary>
    /// ix indexes the accessor's undo list, whose length UndoListLength reports.
    /// </summary>
    public RentaZo.ApplicationFramework.IUndoRedoItem GetUndoListItem(int ix)
    {
      return Document.Accessor.GetUndoListItem(ix);
    }

    public int RedoListLength
    {
      get
      {
        if (Document != null && Document.Accessor != null)
        {
          return Document.Accessor.RedoListLength;
        }
        else
          return 0;
      }
    }

    /// <summary>
    /// ix indexes the accessor's redo list, whose length RedoListLength reports.
    /// </summary>
    public RentaZo.ApplicationFramework.IUndoRedoItem GetRedoListItem(int ix)
    {
      return Document.Accessor.GetRedoListItem(ix);
    }


    #endregion


    /// <summary>
    /// If freezeUpdate=true, undo/redo does NOT redraw the view from top to bottom.
    /// When we set the param to false, we do UpdateView() and a scan, to balance the
    /// updates that were skipped while frozen.
    /// </summary>
    public void SetUndoUIFreeze(bool freezeUpdate)
    {
      // Freezing only sets the flag. handleDocSync reads it and skips the full redraw after
      // document-level undo/redo while it is true.
      undoUIUpdateFrozen = freezeUpdate;
      if (!undoUIUpdateFrozen)
      {
        UpdateView();
        doScanIfAuto();
      }
    }

    #region Undo utils

    /// <summary>
    /// Brings the filter and sort controls in line with the undo tag. A null tag resets filtering
    /// to default options. Filtering options or a sort predicate are applied as they are, and a
    /// boxed int equal to 42 selects OriginalSorting. Any other tag leaves the controls unchanged,
    /// but the views are still refreshed.
    /// </summary>
    private void updateFilterSortGUI(object undoTag)
    {
      if (undoTag == null)
      {
        transFilterControl.FilteringOptions = new DocumentFilteringOptions();
      }
      else if (undoTag is DocumentFilteringOptions)
      {
        DocumentFilteringOptions filterOptions = (DocumentFilteringOptions)undoTag;
        transFilterControl.FilteringOptions = filterOptions;
      }
      else if (undoTag is DocSortPredicate)
      {
        transFilterControl.SortingOptions = (undoTag as DocSortPredicate).SortingOptions;
      }
      else if (undoTag is int && (int)undoTag == 42)
      {
        transFilterControl.SortingOptions = DocumentSortingOptions.OriginalSorting;
      }
      updateProjectAndLocaView();
    }

    /// <summary>
    /// The project document's command UI is refreshed as well, because its commands can depend on
    /// this document's filter and sort state.
    /// </summary>
    private void updateProjectAndLocaView()
    {
      Document projectDocument = MainWindowManager.Instance.ProjectDocument;
      if (projectDocument != null && projectDocument.DocumentControl != null)
      {
        projectDocument.DocumentControl.UpdateCommandUI();
      }
      UpdateView();
    }

    /// <summary>
    /// The accessor pops the row-level item and reports its row. Unlike redo, undo never moves the
    /// selection, so a mismatch with the active row throws. When the accessor marks the row as
    /// explicit, the grid row's dirty state is cleared against the accessor's row data after the
    /// undo.
    /// </summary>
    private void undoLastRowLevel()
    {
      IRowUndoRedoItem undoItem;
      int rowToShow;
      bool rowToShowExplicit;
      Document.Accessor.UndoLastRowLevel(out rowToShow, out undoItem, out rowToShowExplicit);
      if (tgrid.ActiveRowNum != rowToShow)
        throw new InvalidOperationException("Row-level undo but current row is different");
      tgrid.ActiveRow.RowLevelUndo(undoItem);

      //If inserted match was changed, it needs to be updated on the rowreview
      if (viewpane.SelectedIndex == 1)
        rrev.UpdateInsertedMatchDisplay(tgrid.ActiveRow.Data.EditableData.InsertedMatch);

      if (rowToShowExplicit)
        tgrid.ActiveRow.ClearDirty(Document.Accessor[tgrid.ActiveRowNum]);
    }

    /// <summary>
    /// Ignored in edit-source mode. Any autocomplete state in the active edit box is closed first
    /// with ACKill.
    /// </summary>
    public void UndoLast()
    {
      if (dataBinder.EditSourceMode)
      {
        return;
      }
      if (ActiveEditBox != null)
        ActiveEditBox.ACKill();

      // Row-level items are handled inside the active row only, with no save, server sync or
      // row-count handling.
      if (Document.Accessor.IsTopUndoRowLevel)
      {
        undoLastRowLevel();
        updateStatusBars();
        return;
      }

      // In views, an undo that would add or remove rows throws an ApplicationException instead of
      // running.
      if (Document.IsView && Document.Accessor.IsRowCountChangedByLastUndoOperation())
        throw new ApplicationException("Row number changes cannot be undone in views.");

      // Both queries read the top undo item, so they must run before UndoLast consumes it. The
      // filter/sort state is captured so handleFilterSortChanged can tell whether it flipped.
      bool isSplitJoinUndoRedoOperation = Document.Accessor.IsRowCountChangedByLastUndoOperation();

      wasFilteredSortedBeforeUndoRedo = Document.Accessor.IsFilteredSorted;
      DocumentAccessor.UndoRedoResult undoResult = Document.Accessor.UndoLast();

      cleanupAfterUndoRedoOperation(undoResult, isSplitJoinUndoRedoOperation);
    }

    /// <summary>
    /// Mirrors UndoLast for redo, except that views are not checked for row-count changes.
    /// </summary>
    public void RedoLast()
    {
      if (dataBinder.EditSourceMode)
        return;
      if (ActiveEditBox != null)
        ActiveEditBox.ACKill();

      if (Document.Accessor.IsTopRedoRowLevel)
      {
        redoLastRowLevel();
        updateStatusBars();
        return;
      }

      // Must be read before RedoLast consumes the top redo item.
      bool isSplitJoinRedoOperation = Document.Accessor.IsRowCountChangedByLastRedoOperation();

      wasFilteredSortedBeforeUndoRedo = Document.Accessor.IsFilteredSorted;
      DocumentAccessor.UndoRedoResult redoResult = Document.Accessor.RedoLast();

      cleanupAfterUndoRedoOperation(redoResult, isSplitJoinRedoOperation);
    }

    /// <summary>
    /// Order matters. Errors are refreshed and the target row activated first. After a split or
    /// join, the whole preview range is refreshed. The document is then saved and synced, and an
    /// OpenReadOnly sync result returns early, so status bars and side panels are not updated.
    /// </summary>
    private void cleanupAfterUndoRedoOperation(DocumentAccessor.UndoRedoResult result, bool isSplitJoinUndoRedoOperationClean)
    {
      refreshErrorsIfNeeded(result.RowToShow, result.ProvidersToRun, result.RowCountChange);

      if (isSplitJoinUndoRedoOperationClean)
        RefreshPreviewSegmentRange(0, dataBinder.RowCount, true, true);

      Document.SaveDocument(null);
      var syncResult = handleDocSync(result.RowToShow, result.RowCountChange, result.UndoTag);
      if (syncResult == SyncResult.OpenReadOnly)
      {
          return;
      }
      updateStatusBars();
      doUpdateRowReviewControl();
      doUpdateActiveCommentsControl();
    }

    /// <summary>
    /// A row-count change above ushort.MaxValue marks a filter or sort change, and rowToShow -1
    /// means there is no target row; both skip error refresh. Example: a change of 2 with row 7
    /// refreshes row 7's errors and activates it, while 65536 does neither.
    /// </summary>
    private void refreshErrorsIfNeeded(int rowToShow, InfoProvisionType providersToRun, int rowCountChange)
    {
      if (rowCountChange <= ushort.MaxValue && rowToShow != -1)
      {
        if (providersToRun == InfoProvisionType.FastAndSlow)
          Document.RefreshErrorsForRow(rowToShow);
        else if (providersToRun == InfoProvisionType.OnlyFast)
          Document.RefreshErrorsForRowFast(rowToShow, false);

        tgrid.ActiveRowNum = rowToShow;
      }
    }

    /// <summary>
    /// Filter/sort state captured just before an undo or redo, which handleFilterSortChanged
    /// compares with the state afterward.
    /// </summary>
    private bool wasFilteredSortedBeforeUndoRedo;

    /// <summary>
    /// The display name is updated only when the filtered/sorted status flipped during the
    /// operation. The grid is then rebuilt with a fresh data binder, detaching the old one first.
    /// rowToShow is preferred; otherwise the previously active row is kept if it is still within
    /// the new row count.
    /// </summary>
    private void handleFilterSortChanged(int rowToShow, object undoTag)
    {
      bool wasSorted = wasFilteredSortedBeforeUndoRedo;
      if (wasSorted && !Document.Accessor.IsFilteredSorted)
        Document.updateDisplayName();
      else if (!wasSorted && Document.Accessor.IsFilteredSorted)
        Document.updateDisplayName();

      updateFilterSortGUI(undoTag);

      // If sort or filter changed, we need to reload the grid
      int rowToActivate = tgrid.ActiveRowNum;

      tgrid.DataBinder = null;
      dataBinder = new TranslationGridDataBinder(Document);
      tgrid.DataBinder = dataBinder;

      if (rowToShow != -1)
        tgrid.ActiveRowNum = rowToShow;
      else if (rowToActivate >= 0 && rowToActivate < tgrid.RowCount)
        tgrid.ActiveRowNum = rowToActivate;
    }

    /// <summary>
    /// When the item marks its row as explicit, the grid first moves to that row. Otherwise the
    /// active row must already be the item's row, or an exception is thrown.
    /// </summary>
    private void redoLastRowLevel()
    {
      IRowUndoRedoItem redoItem;
      int rowToShow;
      bool rowToShowExplicit;
      Document.Accessor.RedoLastRowLevel(out rowToShow, out redoItem, out rowToShowExplicit);
      if (rowToShowExplicit)
        tgrid.ActiveRowNum = rowToShow;
      else
        if (tgrid.ActiveRowNum != rowToShow)
          throw new InvalidOperationException("Row-level redo but current row is different");
      tgrid.ActiveRow.RowLevelRedo(redoItem);

      //If inserted match was changed, it needs to be updated on the rowreview
      if (viewpane.SelectedIndex == 1)
        rrev.UpdateInsertedMatchDisplay(tgrid.ActiveRow.Data.EditableData.InsertedMatch);
    }

    /// <summary>
    /// Handles three cases: a row-count change above ushort.MaxValue is a filter/sort change, a
    /// positive change is a split that inserts rows, and a negative change is a join that removes
    /// rows. Splits and joins sync to the server first and stop at once on OpenReadOnly. The auto
    /// scan runs only when rows were inserted or removed.
    /// </summary>
    private SyncResult handleDocSync(int rowToShow, int rowCountChange, object undoTag)
    {
      bool updateView = false;
      var syncResult = SyncResult.TransactionOK;
      if (rowCountChange > ushort.MaxValue)
      {
        handleFilterSortChanged(rowToShow, undoTag);
      }
      else if (rowCountChange > 0)
      {
        // a split operation is up
        syncResult = Document.SyncToServer(true);
        if (syncResult == SyncResult.OpenReadOnly)
        {
          return syncResult;
        }
        tgrid.ActiveRowNum = rowToShow;
        tgrid.Sel1.ClearSelection();
        tgrid.InsertRowsAt(rowToShow, rowCountChange, rowToShow);
        updateView = true;
      }
      else if (rowCountChange < 0)
      {
        // a join operation is up
        syncResult = Document.SyncToServer(true);
        if (syncResult == SyncResult.OpenReadOnly)
        {
          return syncResult;
        }
        tgrid.Sel1.ClearSelection();
        // A join removes the rows after rowToShow. Example: rowToShow 10 with a change of -2
        // removes rows 11 and 12. Removing as many rows as the grid holds throws instead.
        if (-rowCountChange == tgrid.RowCount)
          throw new ArgumentException("Grid cannot be empty after removing rows");
        tgrid.RemoveRowsAt(rowToShow + 1, -rowCountChange, rowToShow);
        updateView = true;
      }
      // A full redraw is skipped while undo UI updates are frozen, unless the sync reported
      // OpenForced.
      if (!undoUIUpdateFrozen || syncResult == SyncResult.OpenForced)
        ForceUpdateFullView();
      if (updateView)
        doScanIfAuto();

      return syncResult;
    }


    #endregion

    Form IPreviewGuiContext.ParentForm
    {
      get
      {
        return ParentForm;
      }
    }


    /// <summary>
    /// Each predicate casts Details to a specific details type and throws InvalidCastException for
    /// any other type. Apply them only to versions whose details have that type. This one matches
    /// when the new workflow status belongs to the user's role for the document.
    /// </summary>
    private bool isReceivedByUserRole(MinorVersionInfo mvi)
    {
      return WorkflowStatusHelper.IsSameAsUserRole(((MinorVersionDetailsServerDelivery)mvi.Details).NewWorkflowStatus, Document.Accessor.UserRoleForDocument);
    }

    /// <summary>
    /// Matches when the new workflow status of the server delivery belongs to the user's role.
    /// </summary>
    private bool isReceivedByUserRoleSimilar(MinorVersionInfo mvi)
    {
      return WorkflowStatusHelper.IsSameAsUserRole(((MinorVersionDetailsServerDelivery)mvi.Details).NewWorkflowStatus, Document.Accessor.UserRoleForDocument);
    }

    /// <summary>
    /// Matches when the delivery's handoff role is the user's role for the document.
    /// </summary>
    private bool isHandedOffToUserRole(MinorVersionInfo mvi)
    {
      return WorkflowStatusHelper.IsSameAsUserRole(((MinorVersionDetailsDelivery)mvi.Details).HandoffRole, Document.Accessor.UserRoleForDocument);
    }

    /// <summary>
    /// Matches a server delivery that moved work out of the user's role: the old status matches the
    /// role and the new status does not.
    /// </summary>
    private bool isDeliveredByUserRole(MinorVersionInfo mvi)
    {
      return WorkflowStatusHelper.IsSameAsUserRole(((MinorVersionDetailsServerDelivery)mvi.Details).OldWorkflowStatus, Document.Accessor.UserRoleForDocument) && !WorkflowStatusHelper.IsSameAsUserRole(((MinorVersionDetailsServerDelivery)mvi.Details).NewWorkflowStatus, Document.Accessor.UserRoleForDocument);
    }

    /// <summary>
    /// Same test as isDeliveredByUserRole: the old status matches the user's role and the new
    /// status does not.
    /// </summary>
    private bool isDeliveredByUserRoleSimilar(MinorVersionInfo mvi)
    {
      return WorkflowStatusHelper.IsSameAsUserRole(((MinorVersionDetailsServerDelivery)mvi.Details).OldWorkflowStatus, Document.Accessor.UserRoleForDocument) && !WorkflowStatusHelper.IsSameAsUserRole(((MinorVersionDetailsServerDelivery)mvi.Details).NewWorkflowStatus, Document.Accessor.UserRoleForDocument);
    }

    /// <summary>
    /// Shared base for the two layouts. createContents builds the grid, preview and results
    /// contents, and SetContentControls attaches the control's panels to them. setupContents, in
    /// each subclass, docks them.
    /// </summary>
    public abstract class TranslationDockLayoutBase : DockLayout
    {
      protected Content translationGridContent;
      protected Content translationPreviewContent;
      protected Content translationResultsContent;

      public abstract void SetContentControls();

      /// <summary>
      /// Default sizes: results width in pixels, and preview sizes for auto-hide and docked
      /// display.
      /// </summary>
      protected int defaultTranslationResultsWidth = 390;
      protected Size defaultTranslationPreviewAutohideSize = new Size(500, 500);
      protected Size defaultTranslationPreviewDockSize = new Size(200, 150);

      public TranslationDockLayoutBase(string name, string text, DockingManager dockingManager, UserControl container)
        : base(name, text, dockingManager, container)
      {
      }

      /// <summary>
      /// Hides the results and filter-grid panels and detaches them from their contents so another
      /// layout can attach them. The preview content keeps the view pane.
      /// </summary>
      public void ClearContentControls()
      {
        TranslationControl view = Container;
        view.pnlResults.Visible = false;
        view.pnlFilterGrid.Visible = false;

        if (translationGridContent != null && translationGridContent.Control != null)
        {
          translationGridContent.Control.Visible = false;
          translationGridContent.Control = null;
        }

        if (translationResultsContent != null && translationResultsContent.Control != null)
        {
          translationResultsContent.Control.Visible = false;
          translationResultsContent.Control = null;
        }
      }

      /// <summary>
      /// The grid and results contents start with no control, which SetContentControls supplies
      /// later. The preview gets the view pane at once, with a caption bar, a close button and a
      /// fixed unique name. The results width is set to the default while its current heights are
      /// kept.
      /// </summary>
      protected override void createContents()
      {
        TranslationControl view = Container;

        translationGridContent = DockingManager.Contents.Add(null, "Translation grid");
        translationGridContent.CaptionBar = false;
        AddContent(translationGridContent);

        string contentPreviewTitle = RentaZoResourceManager.Instance.GetTrickyString("TranslationControl.ViewPaneTitle");
        translationPreviewContent = DockingManager.Contents.Add(view.viewpane, contentPreviewTitle);
        translationPreviewContent.CloseButton = true;
        translationPreviewContent.CaptionBar = true;
        translationPreviewContent.UniqueName = "Translation Preview";
        translationPreviewContent.AutoHideSize = defaultTranslationPreviewAutohideSize;
        translationPreviewContent.DisplaySize = defaultTranslationPreviewDockSize;
        AddContent(translationPreviewContent);

        translationResultsContent = DockingManager.Contents.Add(null, "Translation results");
        translationResultsContent.CloseButton = false;
        translationResultsContent.CaptionBar = false;
        translationResultsContent.AutoHideSize = new Size(defaultTranslationResultsWidth, translationResultsContent.AutoHideSize.Height);
        translationResultsContent.DisplaySize = new Size(defaultTranslationResultsWidth, translationResultsContent.DisplaySize.Height);
        AddContent(translationResultsContent);
      }

      protected override void OnBeforeApply()
      {
      }

      protected override void OnAfterApply()
      {
      }

      protected TranslationControl Container
      {
        get { return (TranslationControl)base.Container; }
      }
    }

    /// <summary>
    /// Layout with the results panel docked on the right and the preview below the grid.
    /// </summary>
    public class TranslationDockLayout_ResultsRight : TranslationDockLayoutBase
    {
      public TranslationDockLayout_ResultsRight(string name, string text, DockingManager dockingManager, UserControl container)
        : base(name, text, dockingManager, container)
      {
      }

      public override void SetContentControls()
      {
        // Vertical orientation suits the tall, narrow results area on the right.
        TranslationControl view = Container;

        view.transResultControl.Orientation = Orientation.Vertical;                
        translationResultsContent.Control = view.pnlResults;
		view.pnlResults.BackColor = Color.FromArgb(223,228,240);
        translationGridContent.Control = view.pnlFilterGrid;
      }

      protected override void setupContents()
      {
        WindowContent visibleResults = DockingManager.AddContentWithState(translationResultsContent, State.DockRight); // RIGHT, size=390
        // The grid docks left and then fills from the top. The preview joins the grid's zone at
        // index 1 and docks to the bottom, so it sits under the grid.
        WindowContent visibleGridContent = DockingManager.AddContentWithState(translationGridContent, State.DockLeft); // LEFT
        visibleGridContent.Dock = DockStyle.Top;
        Window watchWindow = DockingManager.AddContentToZone(translationPreviewContent, visibleGridContent.ParentZone, 1); // BOTTOM
        watchWindow.Dock = DockStyle.Bottom;
      }
    }

    /// <summary>
    /// Layout with the results panel docked at the top and the grid below it.
    /// </summary>
    public class TranslationDockLayout_ResultsTop : TranslationDockLayoutBase
    {
      public TranslationDockLayout_ResultsTop(string name, string text, DockingManager dockingManager, UserControl container)
        : base(name, text, dockingManager, container)
      {
      }

      public override void SetContentControls()
      {
        TranslationControl view = Container;

        // Horizontal orientation suits the wide, short results area at the top.
        view.transResultControl.Orientation = Orientation.Horizontal;
        translationResultsContent.Control = view.pnlResults; 
		view.pnlResults.BackColor = Color.FromArgb(223,228,240);
        translationGridContent.Control = view.pnlFilterGrid; 
      }

      protected override void setupContents()
      {
        WindowContent visibleResults = DockingManager.AddContentWithState(translationResultsContent, State.DockTop); 
        visibleResults.Height = 400;
        visibleResults.ParentZone.Height = TranslationControl.msMinAnimationDelay;        
        // The grid docks at the bottom, and the preview is added into the grid's own window
        // content rather than a separate zone.
        WindowContent visibleDockContent = DockingManager.AddContentWithState(translationGridContent, State.DockBottom);        
        DockingManager.AddContentToWindowContent(translationPreviewContent, visibleDockContent);
      }
    }

    public partial class BasicDockLayoutManager : DockLayoutManager
    {
      /// <summary>
      /// Exposes the stored results-right layout.
      /// </summary>
      public TranslationDockLayoutBase ResRightLayout
      {
        get
        {
          return resrightLayout;
        }
      }

      private TranslationDockLayoutBase resrightLayout;
      private TranslationDockLayoutBase restopLayout;
    }
  }
}
