using Bridarix.Utils.Delegates;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.Security;
using System;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.Security
{
    /// <summary>
    /// Tells the server to start deleting a group, and keeps track of the operation using
    /// the server's job.
    ///
    /// This class assumes the jobServer class is already instanced in the containing
    /// Client-side Job.
    /// </summary>
    internal class DeleteGroupClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        /// <summary>
        /// Stored at construction; the server is contacted only when the job starts.
        /// </summary>
        private readonly Sid groupSid;

        public DeleteGroupClientJob(string serverUrl, Sid groupSid)
            : base(serverUrl, true)
        {
            this.groupSid = groupSid;

            // The title is looked up from resources when the job is constructed.
            JobInfo.Description = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Security.DeleteGroup.JobTitle");
        }

        /// <summary>
        /// Called by the base class; the returned id is the server job that this client job then
        /// follows.
        /// </summary>
        protected override Guid startServerJob()
        {
            ISecurityManager securityManager = RemotingObjectFactory.GetSecurityManager(serverUrl, RemotingGuiBehavior.Default);
            // The second argument is passed as true every time; this class gives no way to change
            // it.
            return securityManager.BeginDeleteGroup(groupSid, true);
        }
    }
}
