/*
 * Confirms the selected documents and can also update a translation memory, first filtering out
 * documents whose target language has no TM of the required kind. RunActionCore collects the
 * target languages that have a master or a primary TM, depending on UpdateTMBehavior. It splits
 * the selected documents into those to confirm and failed items carrying a missing-TM message. It
 * then runs ConfirmAllController as an embedded job over the accepted documents only.
 */
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Project.LogicAndData;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project
{
  internal class ClientConfirmAndUpdateAction : ClientAutomatedActionBase
  {
    public ClientConfirmAndUpdateAction(ConfirmAndUpdateSettings settings)
      : base(settings)
    {
    }

    public override string Title
    {
      get { return RentaZoResourceManager.Instance.GetString("ConfirmAndUpdateAction.ProgressTitle"); }
    }

    internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
    {
      ConfirmAndUpdateSettings settings = Settings as ConfirmAndUpdateSettings;

      // This list stays empty when the behavior is NotUpdate, because then no document needs a TM.
      List<string> tmUpdateLangCodes = new List<string>();
      if (settings.UpdateTMBehavior != ConfirmAndUpdateEnums.UpdateTMBehaviors.NotUpdate)
      {
        foreach (string langCode in context.ProjectDocument.TargetLangCodes)
        {
          if (settings.UpdateTMBehavior == ConfirmAndUpdateEnums.UpdateTMBehaviors.UpdateMasterTM && ProjectTMManager.Instance.GetMasterInfo(langCode) != null)
          {
            tmUpdateLangCodes.Add(langCode);
          }
          else if (settings.UpdateTMBehavior == ConfirmAndUpdateEnums.UpdateTMBehaviors.UpdateWorkingTM && ProjectTMManager.Instance.GetPrimaryInfo(langCode) != null)
          {
            tmUpdateLangCodes.Add(langCode);
          }
        }
      }

      List<System.Guid> selectedDocs = new List<System.Guid>();
      List<ClientAutomatedActionResult.FailedItemDescriptor> failedDocuments = new List<ClientAutomatedActionResult.FailedItemDescriptor>();

      string unableToUpdateProblem;

      // The message is empty for NotUpdate, but it is never used then because every document is
      // selected.
      switch (settings.UpdateTMBehavior)
      {
        case ConfirmAndUpdateEnums.UpdateTMBehaviors.UpdateMasterTM:
          unableToUpdateProblem = RentaZoResourceManager.Instance.GetString("ConfirmAndUpdateAction.ProblemDescription.NoMasterTM");
          break;
        case ConfirmAndUpdateEnums.UpdateTMBehaviors.UpdateWorkingTM:
          unableToUpdateProblem = RentaZoResourceManager.Instance.GetString("ConfirmAndUpdateAction.ProblemDescription.NoWorkingTM");
          break;
        default:
          unableToUpdateProblem = string.Empty;
          break;
      }

      // Selected GUIDs that match no translation info are skipped without a failure item, yet the
      // reported total below still uses context.DocumentGuids.Count.
      foreach (ProjectTranslationDocumentInfo docInfo in context.ProjectDocument.TranslationInfos.Where(d => context.DocumentGuids.Contains(d.DocumentGuid)))
      {
        // Example: with target languages de and fr, a master TM only for de, and behavior
        // UpdateMasterTM, the de documents are confirmed and the fr documents become failed items
        // with the no-master-TM text.
        if (settings.UpdateTMBehavior == ConfirmAndUpdateEnums.UpdateTMBehaviors.NotUpdate ||
          tmUpdateLangCodes.Contains(docInfo.TargetLangCode))
        {
          selectedDocs.Add(docInfo.DocumentGuid);
        }
        else
        {
          failedDocuments.Add(new ClientAutomatedActionResult.FailedItemDescriptor(docInfo.Name, docInfo.TargetLangCode, unableToUpdateProblem));
        }
      }

      // This is also reached when no documents were selected at all, giving a failed result with
      // an empty failure list.
      if (selectedDocs.Count == 0)
      {
        return new ClientAutomatedActionResult(false, null, context.DocumentGuids.Count, failedDocuments);
      }

      LogicAndData.ConfirmAllController job = new LogicAndData.ConfirmAllController(context.ProjectDocument, selectedDocs, settings);
      ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, job, false, false, true);

      // Any filtered-out document makes the action fail even if the job itself succeeded.
      return new ClientAutomatedActionResult(job.JobInfo.IsFinishedsuccessfully && failedDocuments.Count == 0, job.JobInfo.Exception, context.DocumentGuids.Count, failedDocuments);
    }
  }
}
