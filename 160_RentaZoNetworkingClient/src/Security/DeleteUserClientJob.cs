using System;
using System.Collections.Generic;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.Security
{
    /// <summary>
    /// Tells the server to start deleting users, and keeps track of the operation using
    /// the server's job. This class assumes the jobServer class is already instanced in the containing
    /// Client-side Job.
    /// </summary>
    internal class DeleteUserClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        /// <summary>
        /// The sequence is kept as given and passed unchanged to the server when the job starts, so
        /// it is enumerated only then, not at construction.
        /// </summary>
        private readonly IEnumerable<Guid> userSids;

        /// <summary>
        /// Single-user form; wraps the id in a one-element array so both constructors share one
        /// path.
        /// </summary>
        public DeleteUserClientJob(string serverUrl, Guid userSid)
            : this(serverUrl, new[] { userSid })
        {
        }

        public DeleteUserClientJob(string serverUrl, IEnumerable<Guid> userSids)
            : base(serverUrl, true)
        {
            this.userSids = userSids;

            JobInfo.Description = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Security.DeleteUser.JobTitle");
        }

        /// <summary>
        /// Called by the base class to launch the server-side deletion; the returned id is the
        /// server job this client job then follows.
        /// </summary>
        protected override Guid startServerJob()
        {
            var securityManager = RemotingObjectFactory.GetSecurityManager(serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Default);
            return securityManager.BeginDeleteUsers(userSids);
        }
    }
}
