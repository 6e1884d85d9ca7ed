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
        private readonly ClientJobInfoList remembered = new ClientJobInfoList();

        public ClientJobManagerAdapter(ClientJobManager manager)
        {
            this.manager = manager;
        }

        /// <summary>Remembered jobs (server and local) are listed from their saved info, status unknown, without
        /// asking their server: the manager keeps only jobs it can follow, so this adapter keeps them.</summary>
        public void RegisterRememberedTaskTrackerJobs(IEnumerable<Tuple<string, JobInfo>> jobs)
        {
            foreach (var job in jobs)
            {
                var info = job.Item1 == ClientJobInfo.ServerUrlForMyComputer ? ClientJobInfo.CreateForLocalJob(job.Item2, true)
                    : ClientJobInfo.CreateForServerJob(job.Item2, job.Item1, true);
                info.StatusUnknown = true;
                lock (remembered)
                    remembered.Add(info);
            }
        }

        public ClientJobInfoList ListAllJobs()
        {
            var all = manager.ListAllJobs();
            var known = new HashSet<Guid>(all.Select(j => j.JobId));
            lock (remembered)
                all.AddRange(remembered.Where(r => !known.Contains(r.JobId)).ToList());
            return all;
        }

        public void SubscribeToAnyJobChange(ClientJobManager.MultipleJobChangesDelegate callback) => manager.SubscribeToAnyJobChange(callback);

        public void UnSubscribeFromAnyJobChange(ClientJobManager.MultipleJobChangesDelegate callback) => manager.UnSubscribeFromAnyJobChange(callback);

        public List<Guid> RemoveClosed(bool includeEndedWithError)
        {
            var before = ids();
            manager.RemoveClosed(includeEndedWithError);
            lock (remembered)
                remembered.RemoveAll(r => r.JobInfo.IsExecutionFinished && (!r.JobInfo.HadException || includeEndedWithError));
            return before.Except(ids()).ToList();
        }

        public void RemoveJob(Guid id)
        {
            lock (remembered)
                remembered.RemoveAll(r => r.JobId == id);
            manager.RemoveJob(id);
        }

        public void SetJobCancelled(Guid id) => manager.CancelJob(id);

        private List<Guid> ids() => ListAllJobs().Select(j => j.JobId).ToList();
    }
}
