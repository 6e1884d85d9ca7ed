/*
 * Keeps a process-wide registry of proxy wrappers grouped by server URL. A one-shot maintenance
 * timer closes the proxies whose last access is older than the inactivity span, and re-arms itself
 * after each run. Proxies are registered and unregistered by URL. AbortAll aborts every proxy of
 * one server. Cleanup stops the timer and closes every registered proxy. All dictionary access
 * goes through syncObject.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Threading;
using System.Linq;
using System.Net.Sockets;
using Bridarix.Utils;

namespace RentaZo.Security.Client.WCF
{
    class ConnectionManager
    {
        public static readonly ConnectionManager Instance = new ConnectionManager();

        readonly Dictionary<string, List<IProxyWrapper>> proxies = new Dictionary<string, List<IProxyWrapper>>();

        private ConnectionManager()
        {
            // The period is Infinite, so the timer fires once after a minute. The callback re-arms
            // it, so maintenance runs never overlap.
            maintenanceTimer = new Timer(maintenenceTimerCallback, null, maintenanceTimerInterval, Timeout.Infinite);
        }

        const int maintenanceTimerInterval = 60 * 1000;
        readonly Timer maintenanceTimer;

        readonly object syncObject = new object();
        /// <summary>
        /// Defaults to four minutes of inactivity before a proxy is closed.
        /// </summary>
        TimeSpan proxyInactivityForCloseTimeSpan = new TimeSpan(0, 4, 0);

        // 170's WcfClientHelper: a configured idle time after which proxies are closed
        public void SetInactivityForCloseTimeSpan(TimeSpan timeSpan)
        {
            // Written without the lock; the value takes effect on the next maintenance run, which
            // reads it when computing its cutoff.
            proxyInactivityForCloseTimeSpan = timeSpan;
        }

        public void Cleanup()
        {
            // Disposing first stops further runs. A run already in progress hits
            // ObjectDisposedException when re-arming, and that exception is caught there.
            maintenanceTimer.Dispose();

            try
            {
                IProxyWrapper[] proxiesToClose;
                lock (syncObject)
                {
                    // Proxies are copied under the lock and closed after it is released, so no
                    // lock is held during TryClose. An exception from one proxy skips the
                    // remaining ones.
                    proxiesToClose = proxies.Values.SelectMany(p => p).ToArray();
                }

                foreach (var proxy in proxiesToClose)
                {
                    proxy.TryClose();
                }
            }
            catch (Exception ex)
            {
                Log.WriteWarning("There was an error closing a proxy in ConnectionManager.Cleanup" + ex);
            }
        }

        public void RegisterProxy(string serverUrl, IProxyWrapper proxyWrapper)
        {
            List<IProxyWrapper> proxiesOnTheSameServer;
            lock (syncObject)
            {
                bool foundProxiesForTheGivenServer = proxies.TryGetValue(serverUrl, out proxiesOnTheSameServer);
                // A server's list is created on first registration and stays in the dictionary
                // even after it becomes empty.
                if (!foundProxiesForTheGivenServer)
                {
                    proxiesOnTheSameServer = new List<IProxyWrapper>();
                    proxies.Add(serverUrl, proxiesOnTheSameServer);
                }

                // Registering the same wrapper twice only logs a warning, so each wrapper appears
                // at most once per URL.
                if (proxiesOnTheSameServer.Contains(proxyWrapper))
                {
                    Log.WriteWarning("Proxy wrapper has been found in proxies, why ???");
                }
                else
                {
                    proxiesOnTheSameServer.Add(proxyWrapper);
                }
            }
        }

        public void UnregisterProxy(string serverUrl, IProxyWrapper proxyWrapper)
        {
            lock (syncObject)
            {
                List<IProxyWrapper> proxiesOnTheSameServer;
                bool foundProxiesForTheGivenServer = proxies.TryGetValue(serverUrl, out proxiesOnTheSameServer);
                if (!foundProxiesForTheGivenServer)
                {
                    // An unknown URL is a no-op, and so is removing a wrapper that is not in the
                    // list.
                    return;
                }

                proxiesOnTheSameServer.Remove(proxyWrapper);
            }
        }

        public void AbortAll(string serverUrl)
        {
            IProxyWrapper[] proxiesToAbort;

            lock (syncObject)
            {
                List<IProxyWrapper> proxiesOnTheSameServer;
                bool foundProxiesForTheGivenServer = proxies.TryGetValue(serverUrl, out proxiesOnTheSameServer);

                if (!foundProxiesForTheGivenServer)
                {
                    return;
                }

                // Unlike Cleanup and maintenance, abort is called on a copy while syncObject is
                // still held.
                proxiesToAbort = proxiesOnTheSameServer.ToArray();

                foreach (var proxy in proxiesToAbort)
                {
                    proxy.Abort();
                }
            }
        }

        void maintenenceTimerCallback(object state)
        {
            try
            {
                try
                {
                    // With the default span, a run at 12:10:00 UTC closes proxies last accessed
                    // before 12:06:00 UTC.
                    DateTime minLastAccessedForClose = DateTime.UtcNow - proxyInactivityForCloseTimeSpan;

                    IProxyWrapper[] proxiesToClose;

                    lock (syncObject)
                    {
                        proxiesToClose = proxies.Values.SelectMany(p => p).Where(p => p.LastAccessed < minLastAccessedForClose).ToArray();
                    }

                    // The description list is built only when verbose tracing is on.
                    if (Log.TraceLevel >= Log.LevelVerbose)
                    {
                        string s = string.Join(", ", proxiesToClose.Select(p => p.GetDescription()).ToArray());
                        Log.WriteVerbose("ConnectionManager.maintenenceTimerCallback called, closing proxies: " + s);
                    }

                    foreach (var proxy in proxiesToClose)
                    {
                        proxy.TryClose();
                    }

                    Log.WriteVerbose("ConnectionManager.maintenenceTimerCallback finished");
                }
                catch (Exception ex)
                {
                    Log.WriteWarning("There was an error auto closing a proxy: " + ex);
                }
            }
            finally
            {
                try
                {
                    // Re-arming in finally keeps maintenance running even after a failed pass.
                    maintenanceTimer.Change(maintenanceTimerInterval, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                    // Cleanup has disposed the timer; it is not re-armed.
                }
            }
        }
    }
}
