/*
 * Client job that asks the server to test the external web service callback of one server project
 * and logs the outcome. startServerJob begins the server job and returns its Guid. onFinished logs
 * the result after the base class has done its own finishing work.
 */
using System;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common;

namespace RentaZo.Project.ServerProject
{
    class WebServiceCallbackTestClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly Guid serverProjectGuid;

        public WebServiceCallbackTestClientJob(string serverUrl, Guid serverProjectGuid)
            : base(serverUrl, true)
        {
            this.serverProjectGuid = serverProjectGuid;

            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("ServerWebServiceCalllback.TestJob.Title");
            
        }

        protected override Guid startServerJob()
        {
            IServerProjectManager spm = RemotingObjectFactory.GetServerProjectManager(this.serverUrl);

            return spm.BeginTestExternalWebServiceCallback(this.serverProjectGuid);
        }

        protected override void onFinished()
        {
            base.onFinished();

            // A null result logs nothing; otherwise a localized heading is logged, followed by the
            // result's ToString text.
            if (this.serverJobResult != null)
            {
                this.JobInfo.LogInfoLocalized(ExceptionMessageSources.ClientRaw, "ServerWebServiceCalllback.TestJob.Result");
                this.JobInfo.LogInfo(this.serverJobResult.ToString());
            }
        }
    }
}
