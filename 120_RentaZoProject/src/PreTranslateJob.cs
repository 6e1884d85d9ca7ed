using System;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
    /// <summary>
    /// The pre-translation of a server project's documents or divisions, run on the server and followed on this client
    /// (in no part; written from its caller, SPPretranslateController): starts the server's pre-translation job and
    /// waits for it under a progress form. Not resumable.
    /// </summary>
    internal class PreTranslateJob : OldClientJobMonitoringServerJob
    {
        private readonly Guid serverProjectGuid;
        private readonly PretranslateOptions options;
        private readonly Guid[] docOrDivisionGuids;

        public PreTranslateJob(Form ownerForm, string serverUrl, Guid serverProjectGuid, PretranslateOptions options, Guid[] docOrDivisionGuids)
            : base(ownerForm, serverUrl)
        {
            this.serverProjectGuid = serverProjectGuid;
            this.options = options ?? throw new ArgumentNullException(nameof(options));
            this.docOrDivisionGuids = docOrDivisionGuids ?? throw new ArgumentNullException(nameof(docOrDivisionGuids));
            this.JobIsNotResumable = true;
        }

        protected override ResumableJobStateBaseOld createJobState()
        {
            throw new NotSupportedException();
        }

        protected override Guid startServerJob()
        {
            IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.Interactive);
            return serverProjectManager.BeginPretranslation(serverProjectGuid, docOrDivisionGuids, options);
        }
    }
}
