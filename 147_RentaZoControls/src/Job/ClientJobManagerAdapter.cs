using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Hands the task tracker's calls (IJobManagerAdapter) on to the client job manager, which (105) cannot
    /// implement this part's interface. (In no part of the first commit.)
    /// </summary>
    public class ClientJobManagerAdapter : IJobManagerAdapter
    {
        private readonly ClientJobManager manager;

        public ClientJobManagerAdapter(ClientJobManager manager)
        {
            this.manager = manager;
        }

        /// <summary>Remembered server jobs are registered again by their server and id; the manager cannot take back local ones.</summary>
        public void RegisterRememberedTaskTrackerJobs(IEnumerable<Tuple<string, JobInfo>> jobs)
        {
            foreach (var job in jobs.Where(j => j.Item1 != ClientJobInfo.ServerUrlForMyComputer))
                manager.RegisterServerJob(job.Item1, job.Item2.JobId, true);
        }

        public ClientJobInfoList ListAllJobs() => manager.ListAllJobs();

        public void SubscribeToAnyJobChange(ClientJobManager.MultipleJobChangesDelegate callback) => manager.SubscribeToAnyJobChange(callback);

        public void UnSubscribeFromAnyJobChange(ClientJobManager.MultipleJobChangesDelegate callback) => manager.UnSubscribeFromAnyJobChange(callback);

        public List<Guid> RemoveClosed(bool includeEndedWithError)
        {
            var before = ids();
            manager.RemoveClosed(includeEndedWithError);
            return before.Except(ids()).ToList();
        }

        public void RemoveJob(Guid id) => manager.RemoveJob(id);

        public void SetJobCancelled(Guid id) => manager.CancelJob(id);

        private List<Guid> ids() => manager.ListAllJobs().Select(j => j.JobId).ToList();
    }
}
