using System;
using RentaZo.Common.Job;
using RentaZo.Controls.WPF;

namespace RentaZo.Controls.Job
{
    /// <summary>A job change queued by the task tracker: the job's info and the server it runs on (in no part of the first commit).</summary>
    public class ChangedJob
    {
        public ChangedJob(JobInfo jobInfo)
        {
            JobInfo = jobInfo;
            foreach (var job in TaskTrackerManager.Instance.ListAllJobs())
                if (job.JobId == jobInfo.JobId)
                    ServerUrl = job.ServerURL;
        }

        public JobInfo JobInfo { get; private set; }
        public string ServerUrl { get; private set; }
    }
}
