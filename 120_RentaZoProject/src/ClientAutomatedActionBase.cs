/*
 * Drives every client-side automated action: Run logs the action title and a start message to the
 * embedding job, delegates the work to the subclass's RunActionCore, writes the returned result to
 * the progress log and returns its success flag.
 */
using System;

using RentaZo.Common.Job;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.POVReports;
using RentaZo.TranslationEnvironment.ProjectTemplate;

using Bridarix.Utils;

namespace RentaZo.Project
{
  public abstract class ClientAutomatedActionBase : AutomatedActionBase
  {
    /// <summary>
    /// Implementations report expected problems through the returned result; any exception they
    /// throw is turned into failure by Run.
    /// </summary>
    internal abstract ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context);

    public ClientAutomatedActionBase(AutomatedActionSettingsBase settings)
      : base(settings)
    {
    }

    public override bool Run(AutomatedActionContext context)
    {
      try
      {
        context.EmbeddingJob.JobInfo.LogInfo(this.Title);
        context.EmbeddingJob.JobInfo.LogInfo(CommonProgressTexts.StartingTask);

        var result = this.RunActionCore(context as ClientAutomatedActionContext);

        result.WriteToProgressLog(context.EmbeddingJob.JobInfo);

        return result.Success;
      }
      catch (Exception ex)
      {
        // Any exception, including one raised while writing the result, is logged as three
        // progress warnings plus an error log entry, and the action counts as failed.
        context.EmbeddingJob.JobInfo.LogWarning(JobInfo.GetCommonText(CommonProgressTexts.HadError));
        context.EmbeddingJob.JobInfo.LogWarning(ex.Message);
        context.EmbeddingJob.JobInfo.LogWarning(ex.StackTrace);

        Log.WriteError(string.Format("There was an error during running the automated action: {0}.", this.Title), ex);
        return false;
      }
    }
  }
}
