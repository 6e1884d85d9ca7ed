using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject
{
    // stores and manages the project data and alerts
    internal class ServerData
    {
        /// <summary>
        /// Key is the server project id; filled either by a full-server download or by
        /// single-project downloads.
        /// </summary>
        public Dictionary<Guid, ServerProjectData> ProjectData;
        /// <summary>
        /// UTC time of the last full-server download; a failed download sets it too, with
        /// LastUpdateSuccessful false.
        /// </summary>
        public DateTime LastUpdate;
        public bool LastUpdateSuccessful = true;

        public ServerData()
        {
            ProjectData = new Dictionary<Guid, ServerProjectData>();
        }

        public ServerData(Dictionary<Guid, ServerProjectData> projectData)
        {
            ProjectData = projectData;
        }
    }

    internal class ServerProjectData
    {
        public AlertCollection Alerts;

        public DateTime LastUpdate;

        // If this value is false, automatic retry is needed
        public bool LastUpdateSuccessful = true;

        public ServerProjectData()
        {}

        public ServerProjectData(AlertCollection alerts)
        {
            Alerts = alerts;
        }
    }

    // main interface for alert related data of server projects
    // manages caching, and synchronizes server related requests to avoid flood
    internal class AlertDownloadProxy : IAlertDownloadProxy
    {
        #region Constants and Fields

        // The in between request interval
        public static readonly int CacheInvalidationInterval = 180; // 3 minutes

        // Dictionary: key is the server address
        private Dictionary<string, ServerData> dataByServer;

        // To ensure data synchronization
        private static readonly object syncRoot = new object();

        #endregion

        #region Delegates

        /// <summary>
        /// The exception is null when the download finished without error.
        /// </summary>
        public delegate void OnAlertsDownloadedForServerDelegate(string serverAddress, Exception exception = null);

        #endregion

        #region Event Handlers

        /// <summary>
        /// This event is raised after an alert download request intiated for a server is finished
        ///  with the response.
        /// This does not mean that the data is actually downloaded in case of exception, but otherwise it is.
        ///
        /// The event provides some information in case of an error.
        /// </summary>
        public OnAlertsDownloadedForServerDelegate AlertsDownloadedForServer { get; set; }

        #endregion

        public AlertDownloadProxy()
        {
            dataByServer = new Dictionary<string, ServerData>();
        }

        #region IAlertDownloadProxy Members

        /// <summary>
        /// Dismiss a single alert
        /// </summary>
        /// <param name="serverAddress">The server address.</param>
        /// <param name="alertId">The alert id</param>
        public void DismissAlert(string serverAddress, Guid alertId)
        {
            DismissAlerts(serverAddress, new[] { alertId });
        }

        /// <summary>
        /// Dismiss more than one alerts
        /// </summary>
        /// <param name="serverAddress">The server address.</param>
        /// <param name="alertIds">The alert ids</param>
        public void DismissAlerts(string serverAddress, IEnumerable<Guid> alertIds)
        {
            // The server call runs first; if it throws, the cache is left unchanged.
            IServerProjectManager manager = RemotingObjectFactory.GetServerProjectManager(serverAddress);
            manager.DismissAlerts(new DismissAlertRequest(alertIds.ToList()));

            // Modify cache as well
            ServerData data;
            // Dismissed alerts are removed from every cached project of the server so the cache
            // matches without a new download.
            lock (syncRoot)
            {
                if (dataByServer.TryGetValue(serverAddress, out data))
                {
                    // A hash set keeps the per-alert lookup constant time across all projects.
                    HashSet<Guid> alertsHashSet = new HashSet<Guid>(alertIds);

                    foreach (var projectData in data.ProjectData)
                    {
                        // Projects whose Alerts is null are skipped.
                        projectData.Value.Alerts?.RemoveAll(alert => alertsHashSet.Contains(alert.Id));
                    }
                }
            }
        }

        /// <summary>
        /// Download alerts for a server, if needed. Called preemptively.
        /// </summary>
        public void GetAlertsAsync(string serverAddress)
        {
            // Local computer URLs have no server alerts, so nothing is queued.
            if (Defines.IsMyComputerUrl(serverAddress))
            {
                return;
            }

            // Runs on a pool thread; the result is reported only through
            // AlertsDownloadedForServer.
            ThreadPool.QueueUserWorkItem((state) => { StartAlertDownload(serverAddress); });
        }

        /// <summary>
        /// Gets the alerts for project. If needed, it is downloaded, otherwise returns cached results.
        /// If returned null, an exception happened during download.
        /// </summary>
        public AlertCollection GetAlertsForProject(string serverAddress, Guid projectId)
        {
            if (Defines.IsMyComputerUrl(serverAddress))
            {
                return null;
            }

            lock (syncRoot)
            {
                ServerData serverData = null;
                ServerProjectData projectData = null;

                if (dataByServer.TryGetValue(serverAddress, out serverData))
                {
                    if (serverData.ProjectData.TryGetValue(projectId, out projectData))
                    {
                        // A failed entry is returned as is until the three minutes pass, so a
                        // broken server is not requested again on each call.
                        if (IsValid(projectData.LastUpdate) || !projectData.LastUpdateSuccessful)
                        {
                            return projectData.Alerts;
                        }

                        // Runs under the lock, so other callers wait; an exception from the
                        // download leaves this method uncaught.
                        DownloadAlertsForProject(serverAddress, projectId);
                    }
                    else if (!IsValid(serverData.LastUpdate) || !serverData.LastUpdateSuccessful)
                    {
                        DownloadAlertsForProject(serverAddress, projectId);
                    }
                }
                else
                {
                    // The entry is registered before the download, because
                    // DownloadAlertsForProject indexes dataByServer directly.
                    serverData = new ServerData();
                    dataByServer[serverAddress] = serverData;

                    DownloadAlertsForProject(serverAddress, projectId);
                }

                // Reread because the download may have added or replaced the project entry.
                if (serverData.ProjectData.TryGetValue(projectId, out projectData))
                {
                    return projectData.Alerts;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the alerts for project from the cache only, without downloading.
        /// Returns null if there are no cached alerts for the project.
        /// </summary>
        public AlertCollection GetAlertsForProjectFromCache(string serverAddress, Guid projectId)
        {
            if (Defines.IsMyComputerUrl(serverAddress))
            {
                return null;
            }

            // Reads the cache only; stale or failed entries are returned as they are.
            lock (syncRoot)
            {
                ServerData serverData = null;
                ServerProjectData projectData = null;

                if (dataByServer.TryGetValue(serverAddress, out serverData)
                    && serverData.ProjectData.TryGetValue(projectId, out projectData))
                {

                    return projectData.Alerts;
                }
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Copies the project-to-alerts map so callers can iterate without holding the lock; the
        /// collections themselves are shared.
        /// </summary>
        public Dictionary<Guid, AlertCollection> GetAlertsFromCache(string serverAddress)
        {
            if (Defines.IsMyComputerUrl(serverAddress))
            {
                return null;
            }

            lock (syncRoot)
            {
                ServerData serverData = null;

                if (dataByServer.TryGetValue(serverAddress, out serverData))
                {
                    Dictionary<Guid, AlertCollection> alertsByProject = new Dictionary<Guid, AlertCollection>();
                    foreach (var projectAlerts in serverData.ProjectData)
                    {
                        alertsByProject.Add(projectAlerts.Key, projectAlerts.Value.Alerts);
                    }

                    return alertsByProject;
                }
            }

            return null;
        }

        #region Helper Methods

        // Retrieves all alerts to cache
        private void DownloadAlerts(string serverAddress)
        {
            AlertCollection alerts = null;

            try
            {
                // Only active alerts are fetched for the whole server.
                alerts = AlertDownloadHelper.DownloadAlerts(serverAddress, new AlertFilter(activeOnly: true));
            }
            catch (Exception ex)
            {
                // Serves as a cache for invalid responses, only automatic refresh will renew this
                dataByServer[serverAddress] = new ServerData()
                {
                    LastUpdate = DateTime.UtcNow,
                    LastUpdateSuccessful = false
                };

                throw ex;
            }

            // On success the server entry is rebuilt from scratch, so projects with no active
            // alerts drop out of the cache.
            if (alerts != null)
            {
                ServerData serverData = new ServerData();
                dataByServer[serverAddress] = serverData;

                foreach (IGrouping<Guid, AlertInfo> group in alerts.GroupBy(c => c.ServerProjectGuid))
                {
                    AlertCollection projectAlerts = new AlertCollection(group);

                    ServerProjectData projectData = new ServerProjectData(projectAlerts);
                    projectData.LastUpdate = DateTime.UtcNow;
                    // Each group is non-empty, so First() is always available for the key.
                    serverData.ProjectData[group.First().ServerProjectGuid] = projectData;
                }

                // Set after the projects so the server time marks a complete rebuild.
                serverData.LastUpdate = DateTime.UtcNow;
            }
        }

        // Retrieves the alerts of a single project to cache
        private void DownloadAlertsForProject(string serverAddress, Guid projectId)
        {
            AlertCollection alerts = null;

            try
            {
                alerts = AlertDownloadHelper.DownloadAlerts(serverAddress, new AlertFilter(serverProjectId: projectId));
            }
            catch (Exception ex)
            {
                // Serves as a cache for invalid responses, only automatic refresh will renew this
                ServerData failedServerData = dataByServer[serverAddress];
                failedServerData.LastUpdate = DateTime.UtcNow;
                failedServerData.LastUpdateSuccessful = false;

                throw ex;
            }

            if (alerts != null)
            {
                ServerProjectData projectData = null;

                // The server entry always exists here, since every caller adds it before calling.
                if (dataByServer[serverAddress].ProjectData.TryGetValue(projectId, out projectData))
                {
                    // Updated in place so references held by earlier callers keep the same entry
                    // object.
                    projectData.Alerts = alerts;
                }
                else
                {
                    projectData = new ServerProjectData(alerts);
                    dataByServer[serverAddress].ProjectData[projectId] = projectData;
                }

                projectData.LastUpdate = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Full-server refresh when older than three minutes, failed, or missing; otherwise the
        /// cache is used.
        /// </summary>
        private Dictionary<Guid, AlertCollection> GetAlertsThroughCache(string serverAddress)
        {
            if (Defines.IsMyComputerUrl(serverAddress))
            {
                return null;
            }

            lock (syncRoot)
            {
                ServerData serverData = null;

                if (dataByServer.TryGetValue(serverAddress, out serverData))
                {
                    if (!IsValid(serverData.LastUpdate) || !serverData.LastUpdateSuccessful)
                    {
                        DownloadAlerts(serverAddress);
                        // Reread because DownloadAlerts replaces the ServerData object.
                        dataByServer.TryGetValue(serverAddress, out serverData);
                    }
                }
                else
                {
                    DownloadAlerts(serverAddress);
                    dataByServer.TryGetValue(serverAddress, out serverData);
                }

                if (serverData != null)
                {
                    Dictionary<Guid, AlertCollection> alertsByProject = new Dictionary<Guid, AlertCollection>();
                    foreach (var projectAlerts in serverData.ProjectData)
                   {
                        alertsByProject.Add(projectAlerts.Key, projectAlerts.Value.Alerts);
                    }

                    return alertsByProject;
                }
            }

            return null;
        }

        private bool IsValid(DateTime time)
        {
            // Fresh for 180 seconds: an update at 12:00:00 UTC is valid until just before
            // 12:03:00.
            return (DateTime.UtcNow < time + TimeSpan.FromSeconds(CacheInvalidationInterval));
        }

        /// <summary>
        /// Catches any download failure and hands it to the event so the pool thread does not end
        /// on an unhandled exception.
        /// </summary>
        private void StartAlertDownload(string serverAddress)
        {
            Exception exception = null;

            try
            {
                GetAlertsThroughCache(serverAddress);
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            if (AlertsDownloadedForServer != null)
            {
                AlertsDownloadedForServer(serverAddress, exception);
            }
        }

        #endregion
    }
}
