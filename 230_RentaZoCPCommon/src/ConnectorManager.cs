using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RentaZo.CP.Connectors.Interfaces;

namespace RentaZo.CP.Common
{
    /// <summary>
    /// The connector plug-ins installed beside the program (RentaZo.CP.Connectors.*.dll), one
    /// director each, keyed by connector id: the plug-in's assembly name. The service and the
    /// client load the same plug-ins, so an id the service sends names the client's director too.
    /// Written from its callers (ConnectorsForm, ConnectorInterface, ConnectionInfoGui); no part holds it.
    /// </summary>
    public class ConnectorManager
    {
        private static ConnectorManager instance;
        private static readonly object instanceLock = new object();

        public static ConnectorManager Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new ConnectorManager(AppDomain.CurrentDomain.BaseDirectory);
                    return instance;
                }
            }
        }

        private readonly Dictionary<string, ConnectorDirector> connectors = new Dictionary<string, ConnectorDirector>();

        public ConnectorManager(string pluginFolder)
        {
            foreach (string file in Directory.GetFiles(pluginFolder, "RentaZo.CP.Connectors.*.dll").OrderBy(f => f))
            {
                Assembly assembly = Assembly.LoadFrom(file);
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                Type directorType = types.FirstOrDefault(t => typeof(ConnectorDirector).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
                // A library beside the program without a director is no connector.
                if (directorType != null)
                    connectors[assembly.GetName().Name] = (ConnectorDirector)Activator.CreateInstance(directorType);
            }
        }

        public IEnumerable<KeyValuePair<string, ConnectorDirector>> GetConnectorsWithIds()
        {
            return connectors;
        }

        /// <summary>
        /// Null for an id with no installed plug-in.
        /// </summary>
        public ConnectorDirector GetConnector(string connectorId)
        {
            ConnectorDirector director;
            return connectorId != null && connectors.TryGetValue(connectorId, out director) ? director : null;
        }

        public string GetConnectorId(ConnectorDirector connectorDirector)
        {
            return connectors.First(c => c.Value == connectorDirector).Key;
        }
    }
}
