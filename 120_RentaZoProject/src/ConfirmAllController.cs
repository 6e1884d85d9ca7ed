/*
 * Confirms translated segments across a chosen scope by writing them into the primary translation
 * memory and marking their rows confirmed. The static entry point creates the controller, and its
 * constructor shows the settings dialog, turns off autopropagation and runs the scope pass.
 * ConfirmTranslationForScope checks that each target language has a primary TM, then runs the
 * per-segment loop in the background with progress. The ScopeManager drives that loop and calls
 * back at each document's start and end and on a target-language change, where the TM batch
 * session is swapped. Entries collect in a batch container and go to the TM when it is full or at
 * document end; the accepted rows are then confirmed and autopropagated once per document.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Translation;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.CoreStructures;
using RentaZo.Application;
using RentaZo.TMEngineWrapper;
using RentaZo.TBEngineWrapper;

namespace RentaZo.Project
{
  public class ConfirmAllController : AsyncProcessingBase
  {
    private LogicAndData.ConfirmTranslationSettings confirmSettings;
    private Scope scope;
    private ProjectDocument projectDocument;
    private TranslationDocument translationDoc;
    /// <summary>
    /// Row indices whose TM entries were accepted for the current document; DocumentProcessingEnd
    /// confirms and autopropagates them, then clears the list.
    /// </summary>
    private List<int> rememberedConfirmationItems;
    private ScopeManager scopeManager;
    /// <summary>
    /// Holds pending TM entries paired with their row indices; its capacity comes from
    /// GlobalApplicationData.BatchSize and applyBatch empties it.
    /// </summary>
    private ObjectBatchContainer<TMEntry> entryBatchContainer;
    /// <summary>
    /// The three counters are reset at the start of each background run and feed the final summary
    /// message.
    /// </summary>
    private int allEmptyOrLockedTargetCount;
    private int allTargetEqualsSourceCount;
    private int allConfirmableTargetCount;
    /// <summary>
    /// Set true by DocumentProcessingEnd; choosing Stop clears it, so the loop keeps skipping items
    /// until the current document ends and then breaks.
    /// </summary>
    private bool docEndReached;
    /// <summary>
    /// True while a TM batch-add session is open, so the session is ended only when one exists, on
    /// a language change or when the run finishes.
    /// </summary>
    private bool hasTMBatchSession;

    #region Api

    /// <summary>
    /// Runs the whole confirm operation synchronously; project-control GUI events are suspended
    /// while the constructor works, so one refresh fires afterwards, even when the user cancels the
    /// dialog.
    /// </summary>
    public static void ExecuteConfirmTranslation(System.Windows.Forms.Form ownerForm, ProjectDocument projectDocument)
    {
      if (projectDocument == null)
      {
        throw new ArgumentNullException("projectLevel");
      }
      GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.ProjectControl);
      new ConfirmAllController(ownerForm, projectDocument);
      GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.ProjectControl);
      GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.ProjectControl, projectDocument.ProjectGuid);
    }
    #endregion

    #region Private funcs
    /// <summary>
    /// Constructing the object performs the operation; the dialog preselects the status stored in
    /// user data, and Cancel returns before any field is set or anything is changed.
    /// </summary>
    private ConfirmAllController(System.Windows.Forms.Form ownerForm, ProjectDocument projectDocument)
      : base(ownerForm)
    {
      ConfirmTranslationForm dialog = new ConfirmTranslationForm();
      dialog.GUImode = RentaZo.TranslationMemory.GUI.Import.TMCustomPropertyValuesControl.GUIModes.NoTab;
      dialog.Settings = new LogicAndData.ConfirmTranslationSettings();
      dialog.Settings.Status = (ConfirmAndUpdateEnums.Statuses)UserApplicationData.Instance.StatusOfSegmentsToUpdate;
      dialog.ShowDialog(ownerForm);

      if (dialog.DialogResult == System.Windows.Forms.DialogResult.Cancel)
      {
        return;
      }
      this.scope = dialog.Scope;
      this.confirmSettings = dialog.Settings;
      // Stores the chosen status so the next dialog opens with it preselected.
      UserApplicationData.Instance.StatusOfSegmentsToUpdate  = (int)this.confirmSettings.Status;
      this.projectDocument = projectDocument;

      // disable autopropagation
      bool autoPropagation = UserApplicationData.Instance.AutoPropagationAllow;
      // Rows confirmed during the pass do not propagate one by one; DocumentProcessingEnd
      // propagates the confirmed rows in one call per document, and the user's setting is restored
      // after the pass.
      UserApplicationData.Instance.AutoPropagationAllow  = false;
      this.ConfirmTranslationForScope();
      UserApplicationData.Instance.AutoPropagationAllow  = autoPropagation;
    }

    private void ConfirmTranslationForScope()
    {
      string targetLangName = null;
      if (projectDocument.CurrentTargetLang != null)
      {
        targetLangName = projectDocument.CurrentTargetLang.LangCode;
      }

      // The ScopeManager is limited to the project's current target language (a null entry when
      // none is set) and reports document start and end to the two callbacks; the using block
      // disposes it on every exit, including the early returns below.
      using (scopeManager = new ScopeManager(scope, new ScopeManagerOptions(new ScopeManager.TranslationDocumentProcessingDelegate(this.DocumentProcessingStart), new ScopeManager.TranslationDocumentProcessingDelegate(this.DocumentProcessingEnd),
        projectDocument, new List<string>(new string[] { targetLangName }), false, true )))
      {
        // The language-change callback opens the TM batch session that the background loop writes
        // into.
        scopeManager.TargetLanguageChangedCallback = new ScopeManager.TargetLanguageChangedDelegate(this.targetLanguageChanged);
        scopeManager.UndoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Confirm");

        // An empty scope ends the operation silently, with no message.
        if (scopeManager.NumberOfDocuments == 0)
        {
          return;
        }

        // first check whether we have a primary TM for every target language involved
        foreach (string targetLangName2 in scopeManager.TargetLanguages)
        {
          // A single target language without a primary TM aborts the whole run with a warning,
          // before anything is written.
          if (ProjectTMManager.Instance.GetPrimaryInfo(targetLangName2) == null)
          {
            System.Windows.Forms.MessageBox.Show(ownerForm,
              RentaZoResourceManager.Instance.GetString("Translation.NoPrimaryTM.Text"),
              AppDefines.AppName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            return;
          }
        }

        // The container and the remembered list are created only after the checks pass; the
        // background loop and the document callbacks both rely on them.
        this.entryBatchContainer = new ObjectBatchContainer<TMEntry>(GlobalApplicationData.BatchSize);
        this.rememberedConfirmationItems = new List<int>();

        string initialText = RentaZoResourceManager.Instance.GetString("Translation.ConfirmTranslation");
        // The generic label is shown first; DocumentProcessingStart replaces it with each
        // document's name.
        this.execInBackgroundWithProgress(this.ConfirmTranslationForScopeInBackground, initialText);

        // Refreshes error marks and views: only the active document for ActiveDocument scope,
        // otherwise every project document that is open in a control.
        if (scope == Scope.ActiveDocument)
        {
          ((TranslationDocument)RentaZoApp.Instance.WindowManager.ActiveDocument).RefreshAllErrorsFast();
          ((TranslationControl)RentaZoApp.Instance.WindowManager.ActiveDocument.DocumentControl).UpdateView();
          ((TranslationDocument)RentaZoApp.Instance.WindowManager.ActiveDocument).UpdateStatusPercent();
        }
        else
        {
          foreach (ProjectTranslationDocumentInfo dinfo in this.projectDocument.TranslationInfos)
          {
            if (dinfo.Document != null && dinfo.Document.DocumentControl != null)
            {
              dinfo.Document.RefreshAllErrorsFast();
              ((TranslationControl)dinfo.Document.DocumentControl).UpdateView();
            }
          }
        }
      }
    }

    /// <summary>
    /// Walks every item in scope, counts it and turns each eligible row into a TM entry. Items
    /// whose status does not match the settings are skipped without a progress step. TM/TB
    /// read-only and exclusive-open exceptions end the run with a message instead of propagating.
    /// </summary>
    private void ConfirmTranslationForScopeInBackground()
    {
      this.allEmptyOrLockedTargetCount = 0;
      this.allConfirmableTargetCount = 0;
      this.allTargetEqualsSourceCount = 0;

      // The overall maximum is the total number of segments in scope; DocumentProcessingStart sets
      // the per-document maximum.
      this.setMaxProgressForAll(this.scopeManager.NumberOfSegmentsInScope);
      this.resetProgress(true);

      try
      {
        ScopeManager.ScopeItem item;
        IEnumerator<ScopeManager.ScopeItem> items = ((IEnumerable<ScopeManager.ScopeItem>)this.scopeManager).GetEnumerator();
        // These flags keep the user's answer from the source-equals-target dialog for the rest of
        // the run.
        bool alwaysSkipTranslSource = false;
        bool dontAskForEqualTranslSource = false;
        bool skipRestOfDocuments = false;
        // MoveNext returning false yields null and ends the loop.
        while ((item = items.MoveNext() ? items.Current : null) != null) // until next returns null
        {
          // After Stop, items are consumed without processing until DocumentProcessingEnd sets
          // docEndReached, so the current document still gets its end handling before the loop
          // breaks.
          if (skipRestOfDocuments)
          {
            if (this.docEndReached)
            {
              break;
            }
            continue;
          }
          if (this.TranslationStatusIsOk(item))
          {
            // Empty, locked or read-only rows are counted here and never sent to the TM.
            if (item.TargetSegment.IsEmpty || item.Decoration.Locked || item.TranslationDocument.Accessor.IsReadonly(item.RowIndex))
            {
              allEmptyOrLockedTargetCount++;
            }
            else
            {
              // Once alwaysSkipTranslSource is set, equal rows are no longer checked and are
              // counted as confirmable.
              if (!alwaysSkipTranslSource && item.TranslationDocument.Accessor.SourceEqualTargetForConfirm(item.RowIndex))
              {
                this.allTargetEqualsSourceCount++;
                if (dontAskForEqualTranslSource)
                {
                  // This continue and those below skip the progress step and the batch-full check
                  // for the item.
                  continue;
                }
                else
                {
                  SourceEqTargetConfirmForm form = new SourceEqTargetConfirmForm();
                  this.progressForm.ShowDialogFromBackgroundThread(form);

                  // Confirm lets this row go on to the TM and treats later equal rows like any
                  // others; ConfirmWhereDiffernent skips this row and every later equal row
                  // without asking; Stop skips the rest as described above.
                  switch (form.Choice)
                  {
                    case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Confirm:
                      alwaysSkipTranslSource = true;
                      break;
                    case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.ConfirmWhereDiffernent:
                      dontAskForEqualTranslSource = true;
                      continue;
                    case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Stop:
                      skipRestOfDocuments = true;
                      this.docEndReached = false;
                      continue;
                  }
                }
              }
              else
              {
                this.allConfirmableTargetCount++;
              }

            }
            // Repeats the earlier test, so an equal-source row accepted through the dialog still
            // gets an entry here.
            if (!(item.TargetSegment.IsEmpty || item.Decoration.Locked || item.TranslationDocument.Accessor.IsReadonly(item.RowIndex)))
            {
              string user = ProjectTMManager.Instance.EntryInfo.UserName;
              // With UseOriginal, DocumentRoleToUse 0, 1 or 2 picks the translator, first reviewer
              // or second reviewer commit name; any other value keeps the entry-info user name,
              // and an empty result falls back to DefaultUserName.
              if (this.confirmSettings.UserNameBehavior == ConfirmAndUpdateEnums.UserNameBehaviors.UseOriginal)
              {
                // get username stored with row
                if (this.confirmSettings.DocumentRoleToUse == 0)
                {
                  user = item.Decoration.GetTranslatorCommitUserName();
                }
                else if (this.confirmSettings.DocumentRoleToUse == 1)
                {
                  user = item.Decoration.GetReviewer1CommitUserName();
                }
                else if (this.confirmSettings.DocumentRoleToUse == 2)
                {
                  user = item.Decoration.GetReviewer2CommitUserName();
                }

                // default
                if (string.IsNullOrEmpty(user))
                {
                  user = this.confirmSettings.DefaultUserName;
                }
              }
              // Creation and change are both stamped with the current time and the chosen user;
              // the context sources come from the document recorded by DocumentProcessingStart.
              TMEntry entry = new TMEntry(
                item.SourceSegment, item.TargetSegment, false, false, Roles.None,
                DateTime.Now, user, 
                DateTime.Now, user, 
                ProjectTMManager.Instance.EntryInfo.Subject,
                ProjectTMManager.Instance.EntryInfo.Domain,
                ProjectTMManager.Instance.EntryInfo.ClientID,
                ProjectTMManager.Instance.EntryInfo.ProjectID,
                item.TranslationDocument.Name,
                translationDoc.Accessor.GetPrecedingSource(item.RowIndex),
                translationDoc.Accessor.GetFollowingSource(item.RowIndex), item.Meta.ContextId,
                this.confirmSettings.TMCustomProperties
                );
              // The row index is stored beside the entry so that rows can be confirmed after the
              // TM accepts them.
              this.entryBatchContainer.Add(entry, item.RowIndex);
            }
            // Flushing when full keeps each TM call to at most BatchSize entries.
            if (this.entryBatchContainer.IsFull())
            {
              this.applyBatch();
            }
            this.stepProgress(false);
            if (this.cancelled)
            {
              break;
            }
          }
        }
        // Sends whatever remains after the loop ends normally.
        this.applyBatch();
      }
      catch (RentaZo.TranslationMemory.Common.TMReadOnlyException)
      {
        this.hasError = true;
        this.finalMessage = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMReadonly");
        this.progressForm.Cancel();
      }
      catch (TBReadOnlyException)
      {
        this.hasError = true;
        this.finalMessage = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBReadonly");
        this.progressForm.Cancel();
      }
      catch (RentaZo.TranslationMemory.Common.TMExclusionException)
      {
        this.hasError = true;
        this.finalMessage = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMExclusiveOpen");
        this.progressForm.Cancel();
      }
      catch (TBExclusionException)
      {
        this.hasError = true;
        this.finalMessage = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBExclusiveOpen");
        this.progressForm.Cancel();
      }
      finally
      {
        // Ends the batch session whether the loop finished, failed or was cancelled.
        if (this.hasTMBatchSession)
          ProjectTMManager.Instance.EndBatchAddEntry();
      }

      // A cancelled run keeps any error text already set and skips the summary.
      if (this.progressForm.IsCancelled || this.cancelled)
      {
        return;
      }
      // The second figure adds equal-source rows to empty or locked rows; for example, 3 empty
      // plus 2 equal reports 5.
      finalMessage =
        RentaZoResourceManager.Instance.GetString("Translation.NumOfConfirmedSegments") + this.allConfirmableTargetCount + "\r\n" +
        RentaZoResourceManager.Instance.GetString("Translation.NumOfEmptySegments") + (allEmptyOrLockedTargetCount + this.allTargetEqualsSourceCount).ToString();
    }

    /// <summary>
    /// Closes any open session, then opens one on the new language's primary TM, which
    /// ConfirmTranslationForScope checked for every target language.
    /// </summary>
    private void targetLanguageChanged(TranslationDocument transDoc, LanguagePair newLangPair)
    {
      if (this.hasTMBatchSession)
        ProjectTMManager.Instance.EndBatchAddEntry();
      this.hasTMBatchSession = false;
      ProjectTMManager.Instance.BeginBatchAddEntry(ProjectTMManager.Instance.GetPrimaryInfo(newLangPair.Target.LangCode).GenericGlobalInfo as TMGlobalInfo);
      this.hasTMBatchSession = true;
    }

    /// <summary>
    /// Matches on the name of the chosen status value, so a name that contains several of these
    /// words accepts several states; PreTranslated rows qualify only with a match rate of 100 or
    /// more.
    /// </summary>
    private bool TranslationStatusIsOk(ScopeManager.ScopeItem item)
    {
      // Check if segments status corresponds to status selected in combo: "Edited" or "Confirmed"
      string selectedStatus = this.confirmSettings.Status.ToString();
      if (item.Decoration.TranslationState == CoreStructures.TranslationStates.PartiallyEdited && selectedStatus.Contains("Edited"))
        return true;

      if (item.Decoration.TranslationState == CoreStructures.TranslationStates.ManuallyConfirmed || item.Decoration.TranslationState == CoreStructures.TranslationStates.Proofread)
      {
        if (item.Decoration.TranslationState != CoreStructures.TranslationStates.Proofread && selectedStatus.Contains("Confirmed"))
          return true;

        if (item.Decoration.TranslationState == CoreStructures.TranslationStates.Proofread && selectedStatus.Contains("Proofread"))
          return true;
      }

      if (item.Decoration.TranslationState == CoreStructures.TranslationStates.PreTranslated && item.Decoration.MatchRate >= 100 && selectedStatus.Contains("PreTranslated"))
        return true;

      return false;
    }

    /// <summary>
    /// Resets the per-document progress, shows the document name and records the document used for
    /// entry context and for ConfirmEntry.
    /// </summary>
    private void DocumentProcessingStart(TranslationDocument doc, int segmCount, CoreStructures.IDocumentInfo documentInfo)
    {
      this.setMaxProgress(segmCount);
      this.resetProgress(false);
      this.updateProgressLabelText(doc.Name);
      this.translationDoc = doc;
    }

    /// <summary>
    /// Flushes the pending batch first, so its accepted rows are among those confirmed, then
    /// propagates them in one call, clears the list and updates the status percentage.
    /// </summary>
    private void DocumentProcessingEnd(TranslationDocument doc, int segmCount, CoreStructures.IDocumentInfo documentInfo)
    {
      this.docEndReached = true;
      applyBatch();
      this.markBatchContainerItemsConfirmed();
      doc.AutoPropagate(this.rememberedConfirmationItems.ToArray(), true);
      this.rememberedConfirmationItems.Clear();
      doc.UpdateStatusPercent();
    }

    /// <summary>
    /// Takes the first itemCountAdded row indices, in the order the entries were added, as the rows
    /// the TM accepted.
    /// </summary>
    private void rememberBatchContainerItemsConfirmed(int itemCountAdded)
    {
      for (int i = 0; i < itemCountAdded; i++)
      {
        rememberedConfirmationItems.Add(this.entryBatchContainer.Indices[i]);
      }
    }

    private void markBatchContainerItemsConfirmed()
    {
      for (int i = 0; i < this.rememberedConfirmationItems.Count; i++)
      {
        this.translationDoc.ConfirmEntry(this.rememberedConfirmationItems[i], false, false);
      }
    }

    /// <summary>
    /// The indices are read before Clear, since they come from the container.
    /// </summary>
    private void applyBatch()
    {
      int itemCountAdded = this.addBatchToTM();
      this.rememberBatchContainerItemsConfirmed(itemCountAdded);
      this.entryBatchContainer.Clear();
    }

    private int addBatchToTM()
    {
      // The number of accepted entries is the length of the array the TM returns.
      return ProjectTMManager.Instance.BatchAddEntry((TMEntry[])this.entryBatchContainer.Objects).Length;
    }

    private void markBatchContainerItemsConfirmed(int itemCountAdded)
    {
      for (int i = 0; i < itemCountAdded; i++)
      {
        this.translationDoc.ConfirmEntry(this.entryBatchContainer.Indices[i], false, false);
        this.rememberedConfirmationItems.Add(this.entryBatchContainer.Indices[i]);
      }
    }

    /// <summary>
    /// Cancelling also tells the TM manager to cancel its current operation.
    /// </summary>
    protected override void handleCancel()
    {
      base.handleCancel();
      ProjectTMManager.Instance.CancelOperation(true);
    }
    #endregion
  }
}
