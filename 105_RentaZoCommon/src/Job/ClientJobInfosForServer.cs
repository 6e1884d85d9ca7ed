/*
 * Groups the job records this client holds for one server, keyed by job id, so a lookup tells
 * whether a job from that server exists. It also obtains the remote job manager for the same URL
 * on first use. AddJob and RemoveJob keep the sorted list free of duplicate ids, and enumeration
 * walks the stored records in id order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using RentaZo.Common.Remoting;
using RentaZo.Controls.Job;

namespace RentaZo.Common.Job
{
    //this class groups up the  client job infos from this client for a server
    //for quick check wheter he has a job from that server or not.
    //Also has a direct reference to the server job manager
    public class ClientJobInfosForServer : IEnumerable<ClientJobInfo>
    {
        public string ServerURL { get; private set; }
        public bool IsLocalJobs {
            // Only the exact, case-sensitive string "local" marks the group as local jobs.
            get { return ServerURL == "local"; }
        }

        public SortedList<Guid, ClientJobInfo> Jobs = new SortedList<Guid, ClientJobInfo>();

        public ClientJobInfosForServer(string serverUrl)
        {
            ServerURL = serverUrl;
        }

        private IServerJobManager serverJobManager;
        public IServerJobManager ServerJobManager
        {
            get
            {
                if(serverJobManager == null)
                {
                    // The proxy is created on the first read and cached, so every later read
                    // returns the same remote object for ServerURL.
                    serverJobManager = (IServerJobManager)RemotingClientHelper.Instance.GetObject(typeof(IServerJobManager), ServerURL, "ServerJobManager");
                }
                return serverJobManager;
            }
        }

        public void AddJob(ClientJobInfo clientJobInfo)
        {
            if (clientJobInfo == null) throw new ArgumentNullException();
            if(Jobs.ContainsKey(clientJobInfo.JobId))
            {
                throw new ArgumentException("The jobs collection already contains a job with the same id.");
            }
            
            Jobs.Add(clientJobInfo.JobId, clientJobInfo);
        }

        public void RemoveJob(Guid jobId)
        {
            if(!Jobs.ContainsKey(jobId))
            {
                throw new ArgumentException("The jobs collection does not contain a a job with the given id.");
            }

            // An unknown id throws before this point, so nothing is disposed in that case;
            // otherwise the record is disposed before it leaves the list.
            Jobs[jobId].Dispose();
            Jobs.Remove(jobId);
        }

        #region IEnumerable<ClientJobInfo> Members

        public IEnumerator<ClientJobInfo> GetEnumerator()
        {
            return Jobs.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Jobs.Values.GetEnumerator();
        }

        #endregion
    }
}
