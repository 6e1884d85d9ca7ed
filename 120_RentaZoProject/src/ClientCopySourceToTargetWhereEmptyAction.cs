/*
 * Copies source text into empty target segments of the selected documents by running
 * CopySourceToTargetController as an embedded job and reporting its outcome.
 */
using System;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.TranslationEnvironment.ProjectTemplate;

using Bridarix.Utils;

namespace RentaZo.Project
{
  internal class ClientCopySourceToTargetWhereEmptyAction : ClientAutomatedActionBase
  {
    public ClientCopySourceToTargetWhereEmptyAction(CopySourceToTargetWhereEmptySettings settings)
      : base(settings)
    {
    }

    public override string Title
    {
      get { return RentaZoResourceManager.Instance.GetString("CopySourceToTargetWhereEmptyAction.ProgressTitle"); }
    }

    internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
    {
      // An empty selection is reported as a failed action with zero items instead of running an
      // empty job.
      if (context.DocumentGuids.Count == 0)
      {
        return new ClientAutomatedActionResult(false, null, 0);
      }

      CopySourceToTargetController copyController = new CopySourceToTargetController(context.ProjectDocument, context.DocumentGuids);
      ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, copyController, false, false, true);

      // Success and any exception come straight from the job's info; no per-document failures are
      // reported.
      return new ClientAutomatedActionResult(copyController.JobInfo.IsFinishedsuccessfully, copyController.JobInfo.Exception, context.DocumentGuids.Count);
    }
  }
}
