/*
 * Locks segments in the selected documents by running LocalLockUnlockJob as an embedded job with
 * the action's settings, and reports the job's outcome.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.TranslationEnvironment.ProjectTemplate;

using Bridarix.Utils;

namespace RentaZo.Project
{
  internal class ClientLockSegmentsAction : ClientAutomatedActionBase
  {
    public ClientLockSegmentsAction(LockSegmentsSettings settings)
      : base(settings)
    {
    }

    public override string Title
    {
      get { return RentaZoResourceManager.Instance.GetString("LockSegmentsAction.ProgressTitle"); }
    }

    internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
    {
      LockSegmentsSettings settings = this.Settings as LockSegmentsSettings;

      // An empty selection fails with zero items and no job is run.
      if (context.DocumentGuids.Count == 0)
      {
        return new ClientAutomatedActionResult(false, null, 0);
      }

      LocalLockUnlockJob job = new LocalLockUnlockJob(context.ProjectDocument, context.DocumentGuids, settings);
      ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, job, false, false, true);

      // Success and any exception are taken from the job info; there are no per-document failure
      // items.
      return new ClientAutomatedActionResult(job.JobInfo.IsFinishedsuccessfully, job.JobInfo.Exception, context.DocumentGuids.Count);
    }
  }
}
