/*
 * Starts delivery of one project to the customer portal on the server: startServerJob asks the
 * server project manager at serverUrl to begin the delivery for the stored project Guid and
 * returns the Guid that call gives back to the base class.
 */
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using System;

namespace RentaZo.Project.CustomerPortal
{
    internal class DeliverProjectToCPClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly Guid projectGuid;

        public DeliverProjectToCPClientJob(Guid projectGuid, String serverUrl) : base(serverUrl, true)
        {
            this.projectGuid = projectGuid;
        }

        protected override Guid startServerJob()
        {
            return RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.Manual).BeginDeliverProjectToCustomerPortal(projectGuid);
        }
    }
}
