using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Contains the list of jobs for all servers.
    /// </summary>
    public class JobListPerServer : SortedList<String, ClientJobInfosForServer>, IEnumerable<ClientJobInfosForServer>
    {
        #region IEnumerable implementation
        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>Enumerator.</returns>
        public new IEnumerator<ClientJobInfosForServer> GetEnumerator() {
            // Enumerates the per-server groups, sorted by server URL as SortedList keeps its keys,
            // rather than key/value pairs.
            return this.Values.GetEnumerator();
        }
        #endregion
        
        /// <summary>
        /// Adds the specified job to the list.
        /// </summary>
        /// <param name="urlOfServer">URL of server.</param>
        /// <param name="jobInfo">Info about job to add.</param>
        public void Add(String urlOfServer, ClientJobInfo jobInfo) {
            ClientJobInfosForServer jInfo;
            // A server gets its group on its first job; groups are never removed here, even after
            // their last job is removed.
            if (!TryGetValue(urlOfServer, out jInfo)) {
                jInfo = new ClientJobInfosForServer(urlOfServer);
                base.Add(urlOfServer, jInfo);
            }
            jInfo.AddJob(jobInfo);
        }

	    /// <summary>
	    /// Removes the job with the specified ID from the list.
	    /// </summary>
	    /// <param name="jobId">ID of job to remove.</param>
	    /// <param name="throwIfNotFound">Whether to throw exception if job is not in this list.</param>
	    public void Remove(Guid jobId, bool throwIfNotFound) {
            // Stops at the first server holding the ID, so a job ID is assumed to appear under one
            // server only.
            foreach (ClientJobInfosForServer jInfosForServer in this) {
                if (jInfosForServer.Jobs.ContainsKey(jobId)) {
                    jInfosForServer.RemoveJob(jobId);
                    return;
                }
            }
		    // Not finding the job is silent unless the caller asks for an exception.
		    if (throwIfNotFound) throw new ArgumentException("No such job found.");
        }

	    /// <summary>
	    /// Tries to get the job with the specified ID.
	    /// </summary>
	    /// <param name="jobId">ID of job to get.</param>
	    /// <param name="jobInfo">Info about job. Undefined if job not found.</param>
	    /// <param name="serverInfo">Info about server running the job. Undefined if job not found.</param>
	    /// <param name="throwExIfNotFound">Whether to throw exception if job not found.</param>
	    /// <returns>True if job is found.</returns>
	    public bool TryGetJobByID(Guid jobId, out ClientJobInfo jobInfo, out ClientJobInfosForServer serverInfo, bool throwExIfNotFound) {
            // The lock is on SyncRoot, not on the list itself, so everyone changing the list must
            // lock the same object for this to protect anything.
            lock (this.SyncRoot) {
                return this.TryGetJobByIDNoLock(jobId, out jobInfo, out serverInfo, throwExIfNotFound);
            }
        }

	    /// <summary>
	    /// Tries to get the job with the specified ID. Caller is assumed to hold a lock on SyncRoot.
	    /// </summary>
	    /// <param name="jobId">ID of job to get.</param>
	    /// <param name="jobInfo">Info about job. Undefined if job not found.</param>
	    /// <param name="serverInfo">Info about server running the job. Undefined if job not found.</param>
        /// <param name="throwExIfNotFound">Whether to throw exception if job not found.</param>
        /// <returns>True if job is found.</returns>
        public bool TryGetJobByIDNoLock(Guid jobId, out ClientJobInfo jobInfo, out ClientJobInfosForServer serverInfo, bool throwExIfNotFound) {
            jobInfo = null;
            serverInfo = null;
            foreach (ClientJobInfosForServer jInfosForServer in this) {
                // A successful lookup counts as an access and refreshes LastAccessed, so reading a
                // job changes its state.
                if (jInfosForServer.Jobs.TryGetValue(jobId, out jobInfo)) {
                    jobInfo.LastAccessed = DateTime.Now;
                    serverInfo = jInfosForServer;
                    return true;
                }
            }
            // Both out values are null when the job is missing, whether or not an exception is
            // thrown.
            if (throwExIfNotFound) throw new JobDoesNotExistException();
            return false;
        }

        /// <summary>
        /// Gets synchronization object. Use this when manipulating the object.
        /// </summary>
        public object SyncRoot {
            get { return this.syncRoot; }
        }
        private readonly object syncRoot = new object();
    }
}
