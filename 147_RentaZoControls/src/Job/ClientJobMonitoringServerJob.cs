using System;
using System.Linq;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Utils.Zip;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils.Utils;
using Bridarix.Utils;
using System.Windows.Forms;
using Bridarix.Utils.Delegates;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Superclass for client jobs that start a server job, then monitoring its execution.
	/// The invoking client job becomes "proxy" of the server job: progress info is shown,
	/// result passed.
	/// At the end, the server job is removed from the server, because this is the default setting.
	/// If a custom behavior is needed, override <see cref="JobBaseWithExecutionContext{TGuiContext}.DoJob"/> and
	/// call <see cref="ClientJobExecuter.RegisterServerJobAndWaitForFinish(IGuiContextProgressForm, string, Guid, bool, bool, bool)"/>
	/// with different parameters.
    /// </summary>
    public abstract class ClientJobMonitoringServerJob<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Stays Guid.Empty until startServerJob returns, so any code reading it from
        /// prepareBeforeStartingServerJob sees no server job yet.
        /// </summary>
        protected Guid serverJobId = Guid.Empty;
        protected string serverUrl;
        protected object serverJobResult = null;
        protected bool updateGlobalProgress = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected ClientJobMonitoringServerJob(string serverUrl, bool updateGlobalProgress = true) {
            // An empty URL is rejected the same way as null, so every instance has a server to
            // talk to.
            if (String.IsNullOrEmpty(serverUrl)) throw new ArgumentNullException("serverUrl");
            this.serverUrl = serverUrl;
            this.updateGlobalProgress = updateGlobalProgress;
        }

        /// <summary>
        /// Public method to invoke: executes the job on the client.
        /// </summary>
        public override void DoJob() {
            // Order matters: preparation (for example a file upload) must finish before the server
            // job is started, and onFinished runs only after the wait returns.
            this.prepareBeforeStartingServerJob();

            this.serverJobId = this.startServerJob();
            // Blocks this thread until the server job ends; the flags passed here select the
            // default behaviour described on the class, and the last one is whether global
            // progress is updated.
            this.serverJobResult = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, serverJobId, false, true, this.updateGlobalProgress);

            // Not reached if starting or waiting throws, so onFinished cannot be relied on for
            // cleanup.
            this.onFinished();
        }

        /// <summary>
        /// Starts the server job.
        /// </summary>
        protected abstract System.Guid startServerJob();

        /// <summary>
        /// Prepares before the server job is started.
        /// </summary>
        protected virtual void prepareBeforeStartingServerJob() { }

        /// <summary>
        /// Logic called after the server job is finished.
        /// </summary>
        protected virtual void onFinished() { }
    }
}
