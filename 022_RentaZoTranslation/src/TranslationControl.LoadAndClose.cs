/*
 * Handles the translation editor control's close, tab activation, load and resize events. OnClose
 * stores the active segment's index, releases notifications and the spelling provider, and syncs
 * to the server when flagged. It also saves layout settings, detaches the data binder from the
 * grid, and tells the preview and Antidote mediators that the document closed; both of its exits
 * return true. TabPageChanged refreshes the view, preview highlight, row focus, menus and status
 * bars when the tab is shown. OnLoad chooses the starting view pane from saved settings, and
 * OnSizeChanged defers resize work through a delayer.
 */
namespace RentaZo.Translation;

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RentaZo.Controls;
using RentaZo.ApplicationFramework;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.ApplicationFramework.Docking;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Controls.Editing;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.Controls.PreviewFramework;
using RentaZo.TranslationMemory;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Translation.Telemetry;

using MouseSB;
using RentaZo.MTInterfaces;
using RentaZo.Muse.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Translation.Antidote;
using RentaZo.Common.Telemetry.AppInsights;

/// <summary>
/// General-purpose translation editor control
/// </summary>
public partial class TranslationControl : AddTermEnabledControl, IAntidoteContentSource, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IPreviewGuiContext, ISB, IChangeTrackerControl, ITranslationContext
{
  protected override bool OnClose(bool closeApp)
  {
    // With no document there is nothing to save or release, so closing is allowed at once.
    if (Document == null)
    {
      return true;
    }

    RentaZo.Controls.WPF.BalloonTip.BalloonTipManagerStore.RemoveObjectsWithId(Document.DocumentGuid);

    if (ActiveEditBox != null)
    {
      ActiveEditBox.ACKill();
    }

    // The stored index defaults to 0 when no row is active (row -1). Otherwise the grid row number
    // is converted through the accessor, so the saved value is the segment's original index.
    int index = 0;

    if (tgrid.ActiveRowNum >= 0)
    {
      index = Document.Accessor.GetOriginalIndex(tgrid.ActiveRowNum);
    }

    Document.DocumentInfo.CurrentSegmentIndex = index;
    sendAntidoteTelemetryMeasurements();
    transResultControl.CloseNotifications();

    // The flag is cleared before the sync, so a sync that throws is not retried on a later close.
    // The exception is swallowed so the rest of the close still runs.
    try
    {
      if (Document.NeedsSynchOnClose)
      {
        Document.NeedsSynchOnClose = false;
        this.Document.SyncToServer(false);
      }
    }
    catch
    {
    }

    if (spellingProvider != null)
    {
      ActiveSpellingServices.Instance.ReleaseActiveSpellingProvider(Document.TargetLangCode, null, false);
      spellingProvider = null;
    }

    // Dropping the binder on an emergency close makes the edit-source exit below be skipped.
    if (EmergencyClose)
    {
      dataBinder = null;
    }

#region Save layout
    // Suspending saving lets the row behavior change be written in one save by
    // ResumeSavingAndSave.
    MQLayoutSettings.Instance.SuspendSaving();
    MQLayoutSettings.Instance.ActiveRowBehavior = tgrid.ActiveRowBehavior;
    
    MQLayoutSettings.Instance.ResumeSavingAndSave();
#endregion

    try
    {
      if (dataBinder != null && dataBinder.EditSourceMode)
      {
        this.doExitEditSourceMode();
      }

      Document.Accessor.MaintainUndoRedo = false;
      tgrid.DataBinder = null;
    }
    catch
    {
    }

    transResultControl.SavePanelRatios();
    closing = true;

    if (dockLayoutManager != null && dockLayoutManager is BasicDockLayoutManager)
    {
      ((BasicDockLayoutManager)dockLayoutManager).ClearContentControls();
    }

    PreviewDispatcher.Instance.OnDocumentClosed(Document.DocumentGuid);
    AntidoteMediator.Instance.OnDocumentClosed(this);

    tgrid.SkipLayout = true;
    transResultControl.SkipLayout = true;

    string myDocType = Document.GetType().ToString();

    // Documents are matched by their exact runtime type name. The dock layout file is written only
    // when exactly one such document is open.
    List<Document> editorDocs = MainWindowManager.Instance.GetAllMatchingOpenedDocuments(doc => doc.GetType().ToString() == myDocType);

    if (dockLayoutManager != null && editorDocs.Count == 1)
    {
      // Need to issue a final save of the dock layout because we had callbacks disabled
      dockLayoutManager.CopyLayoutConfigsToDictionary();
      dockLayoutManager.SaveLayoutConfigsToFile();
    }

    return true;
  }

  public override void TabPageChanged()
  {
    if (IsDisposed || tgrid == null || tgrid.IsDisposed)
    {
      return;
    }

    wrapupTagInsMode();
    UpdateView();
    TagInsMode = false;
    updateRoleSubmenu();
    PreviewDispatcher.Instance.SetActiveDocument(Document.DocumentGuid);
    // A highlight index of -1 is passed when the grid has no active row.
    PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, tgrid.ActiveRowNum > -1 ? Document.Accessor.GetOriginalIndex(tgrid.ActiveRowNum) : -1);
    AntidoteMediator.Instance.OnTabPageChanged(this);

    // If rows exist but none is active, the first row is selected so the block below can focus it.
    if (tgrid.ActiveRow == null && tgrid.RowCount != 0)
    {
      tgrid.ActiveRowNum = 0;
    }

    if (tgrid.ActiveRowNum != -1)
    {
      if (ActiveEditBox != null)
      {
        ActiveEditBox.ACKill();
      }

      tgrid.FocusActiveRow();
      doSetFormatStatesOnEnter();
      doScanIfAuto();
    }

    onUndoRedoListChanged();
    UpdateEditMenuStates();
    this.UpdateFormatMenuStates();
    this.UpdateChangeTrackingStates();
    updateStatusBars();

    if (dockLayoutManager != null && !workCells)
    {
      dockLayoutManager.UpdateLayoutMenuItems();
    }
  }

  protected override void OnLoad(EventArgs e)
  {
    int preferredPanel = (int) MQLayoutSettings.Instance.ViewPaneContent;

    // Only saved values 0 to 2 are used as pane indexes. Any other value, such as 3 or -1, selects
    // pane 0.
    if (preferredPanel >= 0 && preferredPanel < 3)
    {
      viewpane.SelectedIndex = preferredPanel;
    }
    else
    {
      viewpane.SelectedIndex = 0;
    }

    SendTelemetryIfOpenedInInvertedColorScheme();
    base.OnLoad(e);
  }

  private void SendTelemetryIfOpenedInInvertedColorScheme()
  {
    if (UIColorSchemeManager.UIColorScheme == UIColorScheme.InvertedHighContrast)
    {
      rentazoTelemetryLogger?.TrackEvent(new EditorOpenedInInvertedColorSchemeEvent());
    }
  }

  protected override void OnSizeChanged(EventArgs e)
  {
    // The resize handling runs later through the delayer rather than on every size event. The
    // status bars are refreshed only once their item counts exist.
    delayer.Delay(this, () =>
                        {
                          hs(e);

                          if (statusStripItemCounts != null)
                          {
                            updateStatusBars();
                          }
                        }, nameof (OnSizeChanged));
  }
}
