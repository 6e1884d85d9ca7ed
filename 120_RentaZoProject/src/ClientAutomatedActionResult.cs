/*
 * Carries the outcome of one client automated action (success flag, exception, number of items
 * handled and the items that failed) and writes it into a job's progress log. The caller builds it
 * once the work is done and then calls WriteToProgressLog, which picks exactly one of four kinds
 * of report.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project;

internal class ClientAutomatedActionResult : AutomatedActionResult
{
    public readonly int TotalItemCount;

    public readonly IEnumerable<FailedItemDescriptor> FailedItems;

    public ClientAutomatedActionResult(bool isSuccessful, Exception exception, int documentCount, IEnumerable<FailedItemDescriptor> failedItemDescriptors = null)
        : base(isSuccessful, exception)
    {
        TotalItemCount = documentCount;
        FailedItems = failedItemDescriptors;
    }

    /// <summary>
    /// Cases are checked in order: success, failure with failed items, failure with nothing to
    /// process, and any other failure. Example: TotalItemCount 5 with two failed items and Success
    /// false gives a completed warning formatted with 3 and 5, then two item warnings.
    /// </summary>
    public void WriteToProgressLog(JobInfo jobInfo)
    {
        // A null FailedItems list counts as zero failures.
        int num = ((FailedItems == null) ? 0 : FailedItems.Count());
        if (Success)
        {
            jobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("AutomatedAction.Completed"), TotalItemCount - num, TotalItemCount));
            return;
        }
        if (num > 0)
        {
            jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("AutomatedAction.Completed"), TotalItemCount - num, TotalItemCount));
            foreach (FailedItemDescriptor failedItem in FailedItems)
            {
                // Descriptors built from only a problem description have a null ItemName, so only
                // the description is logged.
                if (!string.IsNullOrEmpty(failedItem.ItemName))
                {
                    jobInfo.LogWarning($"{failedItem.ItemName}: {failedItem.ProblemDescription}");
                }
                else
                {
                    jobInfo.LogWarning(failedItem.ProblemDescription);
                }
            }
            return;
        }
        // Zero items with no failed items is reported as having nothing to do rather than as a
        // failure.
        if (TotalItemCount == 0)
        {
            jobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("AutomatedAction.NothingToDo"));
            return;
        }
        jobInfo.LogWarning(JobInfo.GetCommonText(CommonProgressTexts.OperationFailed));
        if (Exception != null)
        {
            jobInfo.LogWarning(Exception.Message);
            if (!string.IsNullOrEmpty(Exception.StackTrace))
            {
                jobInfo.LogWarning(Exception.StackTrace);
            }
        }
    }

    public class FailedItemDescriptor
    {
        public readonly string ItemName;

        public readonly string ProblemDescription;

        public FailedItemDescriptor(string documentName, string language, string problemDescription)
        {
            // Joins the two values as name then language in parentheses, e.g. "a.docx (de)".
            ItemName = $"{documentName} ({language})";
            ProblemDescription = problemDescription;
        }

        public FailedItemDescriptor(string itemName, string problemDescription)
        {
            ItemName = itemName;
            ProblemDescription = problemDescription;
        }

        /// <summary>
        /// ItemName stays null here.
        /// </summary>
        public FailedItemDescriptor(string problemDescription)
        {
            ProblemDescription = problemDescription;
        }
    }
}
