using System;
using RentaZo.Common.Job;
using RentaZo.Controls.WPF;

namespace RentaZo.Controls.Job
{
    /// <summary>Refreshes a job row from a changed JobInfo (in no part of the first commit).</summary>
    public static class JobItemViewModelHelper
    {
        public static void RefreshJob(JobItemViewModel jobItem, JobInfo jobInfo, Guid selectedJobId, bool isGroupedView)
        {
            jobItem.Update(jobInfo);
            jobItem.Name = isGroupedView ? jobItem.GroupedName : jobItem.NotGroupedName;
            jobItem.IsSelected = jobItem.Id == selectedJobId;
        }
    }
}
