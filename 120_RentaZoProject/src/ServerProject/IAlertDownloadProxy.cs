using RentaZo.Networking.Client;
using RentaZo.Networking.Common.ServerProject;
using System;
using System.Collections.Generic;

namespace RentaZo.Project.ServerProject
{
    /// <summary>
    /// Downloads server alerts, caches them, and lets users dismiss them.
    /// </summary>
    internal interface IAlertDownloadProxy
    {
        AlertDownloadProxy.OnAlertsDownloadedForServerDelegate AlertsDownloadedForServer { get; set; }

        void DismissAlert(string serverAddress, Guid alertId);

        void DismissAlerts(string serverAddress, IEnumerable<Guid> alertIds);

        /// <summary>
        /// Results arrive through AlertsDownloadedForServer, not as a return value.
        /// </summary>
        void GetAlertsAsync(string serverAddress);

        /// <summary>
        /// Gets the alerts for a project. Waits indefinitely until the alerts are downloaded. Either the alerts or an exception is returned.
        /// </summary>
        /// <param name="serverAddress">The URL of the server</param>
        /// <param name="projectId">Guid of the project</param>
        /// <returns>The alert collection</returns>
        AlertCollection GetAlertsForProject(string serverAddress, Guid projectId);

        /// <summary>
        /// Reads only the cache and does not wait for a download, unlike GetAlertsForProject.
        /// </summary>
        AlertCollection GetAlertsForProjectFromCache(string serverAddress, Guid projectId);

        /// <summary>
        /// Cached alerts for a server, keyed by project Guid.
        /// </summary>
        Dictionary<Guid, AlertCollection> GetAlertsFromCache(string serverAddress);
    }
}
