// Stand-in for the content connector service's management service: keeps the connections, the
// callback addresses and an event log of what it was asked in memory, and hands browsing calls
// to the connector the call names, which it hosts as the service does. Only the calls the
// client's MgtManager makes; the others are refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Bridarix.Utils.Modules;
using RentaZo.CP.Common;
using RentaZo.CP.Common.ContentInterface.Faults;
using RentaZo.CP.Common.MgtInterface;
using RentaZo.CP.Connectors.Interfaces;
using ConnectionParam = RentaZo.CP.Common.MgtInterface.ConnectionParam;

namespace CPService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Single, IncludeExceptionDetailInFaults = true)]
    public class MgtService : IMgtService, IServerApp
    {
        private readonly Dictionary<Guid, ConnectionInfo> connections = new Dictionary<Guid, ConnectionInfo>();
        private readonly List<string> callbackUrls = new List<string>();
        private readonly List<KeyValuePair<CPLogEntry, string>> log = new List<KeyValuePair<CPLogEntry, string>>();
        private readonly ConnectorManager connectors;

        public MgtService()
        {
            connectors = new ConnectorManager(AppDomain.CurrentDomain.BaseDirectory);
            foreach (var connector in connectors.GetConnectorsWithIds())
                connector.Value.ServerApp = this;
        }

        private void addLog(CPLogSeverity severity, ConnectionInfo connection, string evt, string details)
        {
            log.Add(new KeyValuePair<CPLogEntry, string>(new CPLogEntry
            {
                Id = log.Count + 1, TimeStamp = DateTime.Now, Severity = severity, Event = evt,
                Connection = connection == null ? null : connection.Name, Info = details == null ? null : details.Split('\n')[0]
            }, details));
        }

        private ConnectionInfo find(Guid connectionGuid)
        {
            ConnectionInfo info;
            if (!connections.TryGetValue(connectionGuid, out info))
                throw new FaultException<ConnectionNotFoundFault>(new ConnectionNotFoundFault(), "Connection not found: " + connectionGuid);
            return info;
        }

        public string GetApiVersion()
        {
            return GetType().Assembly.GetName().Version.ToString(3);
        }

        public Guid CreateConnection(ConnectionInfo connectionInfo)
        {
            connectionInfo.ConnectionGuid = Guid.NewGuid();
            connections[connectionInfo.ConnectionGuid] = connectionInfo;
            addLog(CPLogSeverity.Normal, connectionInfo, "Connection created", "Connector: " + connectionInfo.ConnectorId);
            return connectionInfo.ConnectionGuid;
        }

        public void UpdateConnection(ConnectionInfo connectionInfo)
        {
            find(connectionInfo.ConnectionGuid);
            connections[connectionInfo.ConnectionGuid] = connectionInfo;
            addLog(CPLogSeverity.Normal, connectionInfo, "Connection updated", "Connector: " + connectionInfo.ConnectorId);
        }

        public void DeleteConnection(Guid connectionGuid)
        {
            ConnectionInfo info = find(connectionGuid);
            connections.Remove(connectionGuid);
            addLog(CPLogSeverity.Normal, info, "Connection deleted", null);
        }

        public ConnectionInfo[] ListConnections()
        {
            return connections.Values.ToArray();
        }

        public ConnectionInfo GetConnection(Guid connectionGuid)
        {
            return find(connectionGuid);
        }

        public CPLogEntry[] GetLogHistory(CPLogEntryFilter filter, bool fillDetails)
        {
            IEnumerable<CPLogEntry> entries = log.Select(l => l.Key).Where(e =>
                e.Severity >= filter.Severity
                && (filter.StartTime == null || e.TimeStamp >= filter.StartTime)
                && (filter.EndTime == null || e.TimeStamp <= filter.EndTime)
                && contains(e.Connection, filter.Connection) && contains(e.Project, filter.Project)
                && contains(e.Event, filter.Event) && contains(e.Info, filter.Info));
            entries = entries.OrderByDescending(e => e.Id);
            if (filter.MaxRows != null)
                entries = entries.Take(filter.MaxRows.Value);
            return entries.ToArray();
        }

        private static bool contains(string value, string part)
        {
            return String.IsNullOrEmpty(part) || (value != null && value.IndexOf(part, StringComparison.InvariantCultureIgnoreCase) >= 0);
        }

        public string GetLogEntryDetails(int entryId)
        {
            if (entryId < 1 || entryId > log.Count)
                throw new FaultException<GenericFault>(new GenericFault { Expected = true }, "No log entry " + entryId);
            return log[entryId - 1].Value;
        }

        private ConnectorDirector connector(string connectorId)
        {
            ConnectorDirector director = connectors.GetConnector(connectorId);
            if (director == null)
                throw new FaultException<GenericFault>(new GenericFault { Expected = true }, "No connector " + connectorId);
            return director;
        }

        /// <summary>
        /// A connector's failure reaches the client as an expected GenericFault with its message, and is logged.
        /// </summary>
        private string[] browse(Func<string[]> call, string path)
        {
            try
            {
                return call();
            }
            catch (Exception e)
            {
                addLog(CPLogSeverity.Error, null, "Browsing failed", path + ": " + e.Message + "\n" + e);
                throw new FaultException<GenericFault>(new GenericFault { Expected = true }, e.Message);
            }
        }

        public string[] GetChildContainers(string fullPath, string connectorId, ConnectionParam[] connectionParams)
        {
            ConnectorDirector director = connector(connectorId);
            return browse(() => director.GetChildContainers(fullPath, SvcAdapter.Out.ConvertConnectionArray(connectionParams)), fullPath);
        }

        public string[] GetChildObjects(string fullPath, string connectorId, ConnectionParam[] connectionParams)
        {
            ConnectorDirector director = connector(connectorId);
            return browse(() => director.GetChildObjects(fullPath, SvcAdapter.Out.ConvertConnectionArray(connectionParams)), fullPath);
        }

        /// <summary>
        /// The installed connectors that report themselves activated.
        /// </summary>
        public string[] ListActivatedConnectorIds()
        {
            return connectors.GetConnectorsWithIds().Where(c => c.Value is IModule && ((IModule)c.Value).IsActivated).Select(c => c.Key).ToArray();
        }

        public string[] ListCallbackUrls()
        {
            return callbackUrls.ToArray();
        }

        public void UpdateCallbackUrl(string oldUrl, string newUrl)
        {
            int i = callbackUrls.IndexOf(oldUrl);
            if (i < 0)
                callbackUrls.Add(newUrl);
            else
                callbackUrls[i] = newUrl;
            addLog(CPLogSeverity.Normal, null, "Callback address changed", oldUrl + " -> " + newUrl);
        }

        // IServerApp: what the stand-in offers the connectors it hosts.
        public string GetTemporaryFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "CPService");
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The stand-in has no activation: no edition.
        /// </summary>
        public Edition GetEdition(int productCode)
        {
            return null;
        }

        // Calls the client's MgtManager does not make.
        private static Exception notServed()
        {
            return new NotSupportedException("The stand-in serves the calls the client makes only.");
        }

        public WsIfConfigInfo GetWsIfConfig() { throw notServed(); }
        public void SetWsIfConfig(WsIfConfigInfo configInfo) { throw notServed(); }
        public ContentObjectInfoEx[] GetContentObjectInfoList(ContentObjectInfoRequest request) { throw notServed(); }
        public string GetFilterConfigType(string fullPath, string connectorId, ConnectionParam[] connectionParams) { throw notServed(); }
        public bool TestCallbackUrl(string callbackUrl) { throw notServed(); }
        public void Test() { throw notServed(); }
        public void ConfigureServerDeleteAfterDays(int deleteAfterThisManyDays) { throw notServed(); }
        public int GetPreviousDeleteAfterThisManyDaysValue() { throw notServed(); }
        public bool IsServerConfigured() { throw notServed(); }
        public void DisablePurge(bool disable) { throw notServed(); }
        public bool IsPurgeDisabled() { throw notServed(); }
    }
}
