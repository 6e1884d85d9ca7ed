/*
 * Picks, for each server URL, a protocol the server actually answers on, and keeps that choice in
 * an IProtocolStore. Once Init has set the shared Instance,
 * GetProtocolForServerWithProtocolDetection returns the stored protocol at once for URLs already
 * confirmed since startup. For other URLs, the nested ProtocolDetector retests the stored protocol
 * and, if that fails, probes the other protocols the IWCFPolicy supports in parallel, favouring
 * the TCP kinds. A confirmed result is written back to the store and the URL is marked as
 * confirmed until InvalidateProtocolForServer clears the mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Bridarix.Utils.WCF.ProtocolDetection
{
    public class ClientProtocolManager
    {
        private static ClientProtocolManager instance;
        /// <summary>
        /// Null until Init has run; each Init call replaces it, which discards the set of confirmed
        /// URLs held by the previous instance.
        /// </summary>
        internal static ClientProtocolManager Instance
        {
            get { return instance; }
        }

        public static void Init(IProtocolStore protocolStore, IWCFPolicy wcfPolicy)
        {
            instance = new ClientProtocolManager(protocolStore, wcfPolicy);
        }


        /// <summary>
        /// URLs whose protocol passed a live test in this process. It is guarded by locking the set
        /// itself, because different URLs are handled on different threads at once.
        /// </summary>
        private readonly HashSet<string> serverUrlsWithSuccessfulProtocolDetectionSinceStartup = new HashSet<string>();

        private readonly IProtocolStore protocolStore;
        private readonly IWCFPolicy wcfPolicy;
        private readonly ProtocolDetector protocolDetector;


        private ClientProtocolManager(IProtocolStore protocolStore, IWCFPolicy wcfPolicy)
        {
            if(protocolStore == null) 
                throw new ArgumentNullException("protocolStore");
            if(wcfPolicy == null) 
                throw new ArgumentNullException("wcfPolicy");

            this.protocolStore = protocolStore;
            this.wcfPolicy = wcfPolicy;
            protocolDetector = new ProtocolDetector(wcfPolicy);
        }

        public ProtocolInfo GetProtocolForServerWithProtocolDetection(string serverUrl)
        {
            // Locking the interned string serializes detection per URL. Concurrent callers for the
            // same URL wait, and the later ones then find it in the confirmed set instead of
            // probing again. A null serverUrl throws here.
            lock(string.Intern(serverUrl)) 
            {
                lock(serverUrlsWithSuccessfulProtocolDetectionSinceStartup)
                {
                    // Fast path: no network test, only the stored value.
                    if(serverUrlsWithSuccessfulProtocolDetectionSinceStartup.Contains(serverUrl))
                        return protocolStore.GetProtocolInfo(serverUrl);
                }

                ProtocolInfo cachedProtocol = getCachedProtocolForServer(serverUrl);

                // Blocks until one probe succeeds or all of them fail, and returns null when the
                // server answered on none.
                var knownGoodProtocol = protocolDetector.DetermineProtocol(serverUrl, cachedProtocol);
                if(knownGoodProtocol != null)
                {
                    Log.Write(string.Format("Protocol detection for server {0}: {1}{2}", serverUrl, 
                        knownGoodProtocol.Protocol, knownGoodProtocol.UseReliableSession ? " reliable" : ""));
                    lock(serverUrlsWithSuccessfulProtocolDetectionSinceStartup)
                    {
                        serverUrlsWithSuccessfulProtocolDetectionSinceStartup.Add(serverUrl);
                    }
                    // When the stored protocol passed its retest, DetermineProtocol returns that
                    // same instance, so the store is not rewritten.
                    if(cachedProtocol != knownGoodProtocol)
                        setProtocolForServer(serverUrl, knownGoodProtocol);
                }
            }

            // Read outside the per-URL lock. After a failed detection this is whatever the store
            // already held, possibly null, and the URL stays unconfirmed, so the next call probes
            // again.
            return protocolStore.GetProtocolInfo(serverUrl);
        }

        private ProtocolInfo getCachedProtocolForServer(string serverUrl)
        {
            return protocolStore.GetProtocolInfo(serverUrl);
        }

        private void setProtocolForServer(string serverUrl, ProtocolInfo protocolInfo)
        {
            protocolStore.SetProtocolInfo(serverUrl, protocolInfo);
        }

        public void InvalidateProtocolForServer(string serverUrl)
        {
            // Only the confirmed mark is dropped; the stored protocol stays and is the first one
            // retested on the next call.
            lock(serverUrlsWithSuccessfulProtocolDetectionSinceStartup)
            {
                serverUrlsWithSuccessfulProtocolDetectionSinceStartup.Remove(serverUrl);
            }
        }

        private class ProtocolDetector
        {
            private readonly IWCFPolicy wcfPolicy;

            public ProtocolDetector(IWCFPolicy wcfPolicy)
            {
                if(wcfPolicy == null) 
                    throw new ArgumentNullException("wcfPolicy");
                this.wcfPolicy = wcfPolicy;
            }

            public ProtocolInfo DetermineProtocol(string serverUrl, ProtocolInfo lastKnownGoodProtocol)
            {
                // Every probe takes the reliable-session setting of the last good protocol; with
                // no history, all probes try without a reliable session.
                bool useReliableSession = lastKnownGoodProtocol != null && lastKnownGoodProtocol.UseReliableSession;

                // The last good protocol is retested synchronously first, so a working stored
                // choice costs one test and no parallel probes.
                if(lastKnownGoodProtocol != null && testProtocol(serverUrl, lastKnownGoodProtocol) != null)
                {
                    return lastKnownGoodProtocol;
                }

                // allRunningTasks holds every probe, while rapidRunningTasks holds only the
                // TCP-kind probes that race in the short first window. The last good protocol is
                // left out of both, since it has just failed.
                List<Task<ProtocolInfo>> allRunningTasks = new List<Task<ProtocolInfo>>();
                List<Task<ProtocolInfo>> rapidRunningTasks = new List<Task<ProtocolInfo>>();
                BindingProtocol[] supportedProtocols = wcfPolicy.GetSupportedProtocols();

                Task<ProtocolInfo> rapidTaskTcp = null;
                if(supportedProtocols.Contains(BindingProtocol.Tcp))
                {
                    if(lastKnownGoodProtocol == null || lastKnownGoodProtocol.Protocol != BindingProtocol.Tcp)
                    {
                        rapidTaskTcp = createTestProtocolTask(serverUrl, new ProtocolInfo(BindingProtocol.Tcp, useReliableSession));
                        allRunningTasks.Add(rapidTaskTcp);
                        rapidRunningTasks.Add(rapidTaskTcp);
                    }
                }

                Task<ProtocolInfo> rapidTaskSecureTcp = null;
                if(supportedProtocols.Contains(BindingProtocol.SecureTcp))
                {
                    if(lastKnownGoodProtocol == null || lastKnownGoodProtocol.Protocol != BindingProtocol.SecureTcp)
                    {
                        rapidTaskSecureTcp = createTestProtocolTask(serverUrl, new ProtocolInfo(BindingProtocol.SecureTcp, useReliableSession));
                        allRunningTasks.Add(rapidTaskSecureTcp);
                        rapidRunningTasks.Add(rapidTaskSecureTcp);
                    }
                }

                Task<ProtocolInfo> slowTaskHttps = null;
                if(supportedProtocols.Contains(BindingProtocol.Https))
                {
                    if(lastKnownGoodProtocol == null || lastKnownGoodProtocol.Protocol != BindingProtocol.Https)
                    {
                        slowTaskHttps = createTestProtocolTask(serverUrl, new ProtocolInfo(BindingProtocol.Https, useReliableSession));
                        allRunningTasks.Add(slowTaskHttps);
                    }
                }

                // The policy's other protocols (the security client's BasicHttp, WSHttp and NetTcp) are probed too, its TCP ones
                // in the TCP window.
                foreach(var protocol in supportedProtocols.Except(new[] { BindingProtocol.Tcp, BindingProtocol.SecureTcp, BindingProtocol.Https }))
                {
                    if(lastKnownGoodProtocol == null || lastKnownGoodProtocol.Protocol != protocol)
                    {
                        var task = createTestProtocolTask(serverUrl, new ProtocolInfo(protocol, useReliableSession));
                        allRunningTasks.Add(task);
                        // Probes join the rapid window by their net.tcp address scheme, not by
                        // enum value.
                        if(ProtocolTypeInfo.GetProtocolTypeInfo(protocol).AddressPrefix == Uri.UriSchemeNetTcp)
                            rapidRunningTasks.Add(task);
                    }
                }

                // Phase one: for up to 3 seconds only a TCP-kind success is accepted, so TCP wins
                // over a quicker Https answer. For example, if Tcp fails after 1 s, about 2 s
                // remain to wait on SecureTcp; if SecureTcp is still pending at the deadline, the
                // loop ends and phase two takes over.
                TimeSpan rapidDetectionTimeout = TimeSpan.FromSeconds(3);
                DateTime rapidDetectionEndTime = DateTime.UtcNow + rapidDetectionTimeout;
                while(rapidRunningTasks.Count > 0)
                {
                    var rapidRunningTasksArray = rapidRunningTasks.ToArray();
                    int matchTask = Task.WaitAny(rapidRunningTasksArray, rapidDetectionTimeout);
                    if(matchTask == -1)
                        break;
                    
                    // WaitAny's index refers to the array copy, and it matches the list because
                    // the list is not changed between the copy and this lookup.
                    Task<ProtocolInfo> task = rapidRunningTasks[matchTask];
                    if(task.Result != null)
                        return task.Result;
                    
                    // A failed probe is removed from both lists so phase two does not wait on it
                    // again; probes still pending at the deadline stay in allRunningTasks.
                    rapidRunningTasks.Remove(task);
                    allRunningTasks.Remove(task);
                    
                    rapidDetectionTimeout = rapidDetectionEndTime - DateTime.UtcNow;
                    if(rapidDetectionTimeout < TimeSpan.Zero)
                        break;
                }

                // Phase two: waits with no time limit for the first success among all remaining
                // probes, TCP or not, so it can last as long as the slowest test takes to fail.
                while(allRunningTasks.Count > 0)
                {
                    var allRunningTasksArray = allRunningTasks.ToArray();
                    int matchTask = Task.WaitAny(allRunningTasksArray);
                    if(matchTask == -1)
                        break;
                    
                    Task<ProtocolInfo> task = allRunningTasks[matchTask];
                    if(task.Result != null)
                        return task.Result;
                    
                    allRunningTasks.Remove(task);
                }

                // Every probe failed. Probes still running when an earlier result was returned are
                // not cancelled and run on to their end.
                return null;
            }

            private Task<ProtocolInfo> createTestProtocolTask(string serverUrl, ProtocolInfo protocolInfo)
            {
                TaskScheduler scheduler = TaskScheduler.Default;
                // Each probe runs on the default thread pool with no cancellation, so it holds a
                // pool thread for as long as TestProtocol takes.
                return Task.Factory.StartNew(() => testProtocol(serverUrl, protocolInfo), CancellationToken.None, TaskCreationOptions.None, scheduler);
            }

            private ProtocolInfo testProtocol(string serverUrl, ProtocolInfo protocolInfo)
            {
                try
                {
                    // Success means only that TestProtocol returned without throwing; the same
                    // ProtocolInfo instance is handed back as the result.
                    wcfPolicy.TestProtocol(serverUrl, protocolInfo.Protocol, protocolInfo.UseReliableSession);
                    return protocolInfo;
                }
                catch (EndpointNotFoundException) {}
                catch (TimeoutException) {}
                catch (ServerTooBusyException) {}
                catch (Exception ex)
                {
                    // An unreachable endpoint, a timeout or a busy server counts as a plain
                    // failure and is not logged; any other exception is logged as a warning and
                    // also counts as a failure.
                    Log.WriteWarning("testProtocol unexpected error: " + ex);
                }
                return null;
            }
        }
    }
}
