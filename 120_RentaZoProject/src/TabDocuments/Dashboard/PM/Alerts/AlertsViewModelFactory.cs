/*
 * Builds an AlertsViewModel for the given projects, taking the alert download proxy and the
 * Dispatcher from the shared service provider; GetRequiredService throws if either of them is not
 * registered.
 */
using RentaZo.Common;
using RentaZo.Project.ProjectList;
using RentaZo.Project.ServerProject;
using Microsoft.Extensions.DependencyInjection;

using System.Collections.Generic ;
using System.Windows.Threading;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    class AlertsViewModelFactory : IAlertsViewModelFactory
    {
        public IAlertsViewModel CreateAlertsViewModel( IEnumerable<ProjectItemViewModel> projects )
        {
            return new AlertsViewModel( MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IAlertDownloadProxy>(), projects, MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<Dispatcher>() ) ;
        }

     }
}
