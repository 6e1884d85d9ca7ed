/*
 * Starts a server job that creates LT users and merges users, given a Sid-to-candidate map and a
 * merge list. The security manager is reached with silent GUI behavior. Progress tracking is left
 * to the ClientJobMonitoringServerJob base.
 */
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.Security;
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    public class CreateLTUsersAndMergeClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly Dictionary<Sid, LTUserCandidate> usersToCreateInLT;
        private readonly List<MergeUsersInfo> usersToMergeInMQS;

        public CreateLTUsersAndMergeClientJob(
            Dictionary<Sid, LTUserCandidate> usersToCreateInLT,
            List<MergeUsersInfo> usersToMergeInMQS,
            string serverUrl, bool updateGlobalProgress = true)
            : base(serverUrl, updateGlobalProgress)
        {
            this.usersToCreateInLT = usersToCreateInLT;
            this.usersToMergeInMQS = usersToMergeInMQS;
        }

        protected override Guid startServerJob()
        {
            var jobId = RemotingObjectFactory.GetSecurityManager(serverUrl, RemotingGuiBehavior.Silent).BeginCreateLTUsersAndMerge(usersToCreateInLT, usersToMergeInMQS);
            // Guid.Empty is treated as the server refusing the job. A warning is logged, but the
            // empty id is still returned to the base.
            if (jobId == Guid.Empty)
                jobInfo.LogWarning("The user merge job has failed.");
            return jobId;
        }

        protected override void onGUIContextAttached()
        {
            // The progress form is made hideable before the base attachment logic runs.
            GuiContext.MakeProgressFormHideable();
            base.onGUIContextAttached();
        }
    }
}
