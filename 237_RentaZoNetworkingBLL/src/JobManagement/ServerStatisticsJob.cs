using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.BLL.Security;
using RentaZo.Networking.BLL.ServerDocument;
using RentaZo.Networking.Common.Security;
using RentaZo.Security.Server;

// The namespaces RentaZo.Networking.Common.JobManagement and RentaZo.Networking.BLL.ProjectStatistics it named are in no part
// (they held nothing it uses).
using StatisticsOptions = RentaZo.Networking.Common.ServerProject.StatisticsOptions; // the server's (062's), as ServerProjectManager passes it

namespace RentaZo.Networking.BLL.JobManagement
{
    /// <summary>
    /// Job for calculating statistics in a server project in the background.
    /// </summary>
    public class ServerStatisticsJob : JobBase
    {
        private ServerProjectDetailedInfo projectDetailedInfo;
        private ServerProjectTranslationDocInfo[] documentInfos;
        private StatisticsOptions options;
        private ServerStatisticsController ctrl;

        public ServerStatisticsJob(ServerProjectDetailedInfo serverProjectInfo, 
            ServerProjectTranslationDocInfo[] documentInfos,
            StatisticsOptions options)
        {
            this.projectDetailedInfo = serverProjectInfo;
            this.documentInfos = documentInfos;
            this.options = options;
        }

        public override void DoJob()
        {
            try
            {
                ctrl = ServerStatisticsController.CreateStatisticsController(projectDetailedInfo, documentInfos, options);
                // The job runs in the background, so the controller's own progress display is
                // switched off and progress is forwarded through the event instead.
                ctrl.ProgressVisible = false;
                ctrl.ProgressChanged += this.ctrl_ProgressChanged;
                // CalculateStatistics(true) is the only step that yields a result; any throw
                // before it leaves Result unset and still reaches the cleanup below.
                this.Result = ctrl.CalculateStatistics(true);    
            }
            finally
            {
                // ctrl is null here when CreateStatisticsController threw, so the handler is only
                // detached from a controller that was created.
                if (ctrl != null)
                {
                    ctrl.ProgressChanged -= this.ctrl_ProgressChanged;
                    ctrl.Dispose();
                }
                // Clearing the field makes the later Cancel, doDispose and
                // UpdateResourceLastUsedTime calls no-ops once the job has finished.
                ctrl = null;
            }

        }

        private void ctrl_ProgressChanged()
        {
            handleProgressChangedFromAsyncProcessingBase(ctrl);
        }

        public override void Cancel()
        {
            // Cancel can come before DoJob has created the controller or after it has cleared it,
            // so the null check is required. The field is read once: DoJob's finally clears it on
            // its own thread, and cancelling a controller already disposed only sets its flag.
            ServerStatisticsController current = ctrl;
            if (current != null)
            {
                current.Cancel();
            }
            base.Cancel();
        }

        protected override void doDispose()
        {
            if (ctrl != null)
            {
                ctrl.Dispose();
                ctrl = null;
            }
        }

        public override void UpdateResourceLastUsedTime()
        {
            if (ctrl != null)
            {
                ctrl.UpdateResourceLastUsedTime();
            }
        }
    }
}
