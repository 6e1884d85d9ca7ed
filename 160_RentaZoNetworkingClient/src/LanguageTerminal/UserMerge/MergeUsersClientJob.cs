/*
 * Starts a user merge on the server and follows it as a server job. startServerJob asks the
 * server's security manager to begin merging the given pairs and returns the job id. A Guid.Empty
 * result is logged as a failure and is still returned to the base class.
 */
using System;
using System.Collections.Generic;
using RentaZo.Networking.Common.Security;
using RentaZo.Controls.Job;
using RentaZo.Controls;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    public class MergeUsersClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        readonly List<UserPair> userPairs = null;

        public MergeUsersClientJob(List<UserPair> userPairs, string serverUrl)
            : base(serverUrl, true)
        {
            this.userPairs = userPairs;
        }

        protected override Guid startServerJob()
        {
            Guid jobGuid = RemotingObjectFactory.GetSecurityManager(this.serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Normal).BeginMergeUsers(this.userPairs);
            if (jobGuid == Guid.Empty)
            {
                this.jobInfo.LogWarning("The user merge job has failed.");
            }
            return jobGuid;
        }

        protected override void onGUIContextAttached()
        {
            // Lets the progress form be hidden; this is done before the base handler runs.
            this.GuiContext.MakeProgressFormHideable();
            base.onGUIContextAttached();
        }
    }
}
