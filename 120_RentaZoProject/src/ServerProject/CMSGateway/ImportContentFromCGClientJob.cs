using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.ServerProject;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    /// <summary>
    /// Handlers request of Importing Content From CMS Gateway.
    /// </summary>
    internal class ImportContentFromCGClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly ImportContentFromCGRequest request;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportContentFromCGClientJob" /> class. 
        /// Instantiating inside private constructor since it deffers the job execution for later.
        /// </summary>
        /// <param name="serverUrl">Url for RentaZo Server.</param>
        /// <param name="request">The request.</param>
        private ImportContentFromCGClientJob(string serverUrl, ImportContentFromCGRequest request)
            : base(serverUrl, true)
        {
            this.request = request;
            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("ImportContentFromCGClientJob.Description");
        }

        /// <summary>
        /// Shows the job picker modally, owned by the current thread's parent form. A server job is
        /// started only if the user confirms and some selected job is not Completed.
        /// </summary>
        public static void Execute(Form parentForm, string serverUrl, ServerProjectInfo projectInfo, CGConnectionInfo connectionInfo)
        {
            var model = new AddCGJobsToProjectViewModel(serverUrl, projectInfo, connectionInfo);
            var dialog = new AddCGJobsToProjectForm(model);
            var windowInteropHelper = new WindowInteropHelper(dialog);
            // Setting the owner through WindowInteropHelper keeps the WPF dialog above the Windows
            // Forms parent, even though that parent is not a WPF window.
            windowInteropHelper.Owner = ThreadParentFormHelper.CurrentThreadsParentForm.Handle;
            bool? dialogResult = dialog.ShowDialog();

            // ShowDialog returns a nullable bool. Only an explicit true counts as confirmation.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                var selectedJobs = model.Jobs.SelectedJobs.Where(j => j.Status != CGTranslationJobStatus.Completed).ToArray();

                if (selectedJobs.Length > 0)
                {
                    ImportContentFromCGClientJob importContentFromCGClientJob = new ImportContentFromCGClientJob(serverUrl, new ImportContentFromCGRequest(projectInfo.Guid, selectedJobs));
                    ClientJobExecuter.ExecuteWithProgressForm(importContentFromCGClientJob, parentForm, false, false);
                }
            }
        }

        /// <summary>
        /// Calls the method of <see cref="IServerProjectManager.BeginImportContentFromCG"/> that starts a Job on Server.
        /// </summary>
        /// <returns></returns>
        protected override Guid startServerJob()
        {
            // Returns the server job id, which the base class then monitors.
            // RemotingGuiBehavior.ThrowExceptions lets failures reach the caller as exceptions.
            return RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.ThrowExceptions).BeginImportContentFromCG(request);
        }
    }
}
