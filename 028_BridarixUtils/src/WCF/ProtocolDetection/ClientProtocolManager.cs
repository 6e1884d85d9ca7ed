/*
 * Decides which binding protocol a client should use for each server URL and remembers the
 * outcome. GetProtocolForServerWithProtocolDetection first checks an in-process set of URLs
 * already detected since startup. On a miss it reads the stored protocol, passes it to the nested
 * ProtocolDetector, records a success in the set and writes a changed result to the
 * IProtocolStore. ProtocolDetector first retries the stored protocol, then tests the other
 * protocols allowed by IWCFPolicy in parallel tasks, favouring the TCP variants for a few seconds.
 * Init must run before Instance is used, because Instance returns the object Init built last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Bridarix.Utils.WCF.ProtocolDetection
{
    public class ClientProtocolManager
    {
        private static ClientProtocolManager instance;
        /// <summary>
        /// Null until Init has been called.
        /// </summary>
        internal static ClientProtocolManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Each call replaces the instance, which drops the set of URLs detected so far.
        /// </summary>
        public static void Init(IProtocolStore protocolStore, IWCFPolicy wcfPolicy)
        {
            instance = new ClientProtocolManager(protocolStore, wcfPolicy);
        }

        /// <summary>
        /// URLs whose detection succeeded in this process; while a URL is in here, its stored
        /// protocol is returned without any network test. Guarded by locking the set itself.
        /// </summary>
        private readonly HashSet<string>
            serverUrlsWithSuccessfulProtocolDetectionSinceStartup = new HashSet<string>();

        private readonly IProtocolStore protocolStore;
        private readonly IWCFPolicy wcfPolicy;
        private readonly ProtocolDetector protocolDetector;

        private ClientProtocolManager(IProtocolStore protocolStore, IWCFPolicy wcfPolicy)
        {
            if (protocolStore == null)
            {
                throw new ArgumentNullException("protocolStore");
            }
            if (wcfPolicy == null)
            {
                throw new ArgumentNullException("wcfPolicy");
            }
            this.protocolStore = protocolStore;
            this.wcfPolicy = wcfPolicy;
            this.protocolDetector = new ProtocolDetector(wcfPolicy);
        }


        public ProtocolInfo GetProtocolForServerWithProtocolDetection(string serverUrl)
        {
            // Interned strings give one lock object per distinct URL text, so detection for the
            // same server runs one call at a time while different servers proceed in parallel.
            lock (string.Intern(serverUrl))
            {
                lock (serverUrlsWithSuccessfulProtocolDetectionSinceStartup)
                {
                    // Fast path: the URL was already detected, so the store alone answers.
                    if (serverUrlsWithSuccessfulProtocolDetectionSinceStartup.Contains(serverUrl))
                    {
                        return protocolStore.GetProtocolInfo(serverUrl);
                    }
                }

                ProtocolInfo cachedProtocolInfo = getCachedProtocolForServer(serverUrl);
                // Can block for as long as the protocol tests take, and the per-URL lock is held
                // throughout.
                ProtocolInfo concreteProtocolInfo = protocolDetector.DetermineProtocol(serverUrl, cachedProtocolInfo);
                
                // On failure the set and the store are left unchanged, so the next call detects
                // again; this call falls through and returns whatever the store holds.
                if(concreteProtocolInfo != null)
                {
                    Log.Write($"Protocol detection for server {serverUrl}: {concreteProtocolInfo.Protocol}{(concreteProtocolInfo.UseReliableSession ? " reliable" : "")}");

                    lock (serverUrlsWithSuccessfulProtocolDetectionSinceStartup)
                    {
                        serverUrlsWithSuccessfulProtocolDetectionSinceStartup.Add(serverUrl);
                    }

                    // DetermineProtocol returns the stored object itself when it still works, so
                    // the store is written only when a different protocol won.
                    if (cachedProtocolInfo != concreteProtocolInfo)
                    {
                        setProtocolForServer(serverUrl, concreteProtocolInfo);
                    }
                }
            }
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

        /// <summary>
        /// Only forgets the in-process success. The stored protocol stays and becomes the first
        /// candidate tested on the next call.
        /// </summary>
        public void InvalidateProtocolForServer(string serverUrl)
        {
            lock (serverUrlsWithSuccessfulProtocolDetectionSinceStartup)
            {
                serverUrlsWithSuccessfulProtocolDetectionSinceStartup.Remove(serverUrl);
            }
        }

        private class ProtocolDetector
        {
            private readonly IWCFPolicy wcfPolicy;

            public ProtocolDetector(IWCFPolicy wcfPolicy)
            {
                this.wcfPolicy = wcfPolicy ?? throw new ArgumentNullException("wcfPolicy");
            }

            public ProtocolInfo DetermineProtocol(string serverUrl, ProtocolInfo lastKnownGoodProtocol)
            {
                // The stored protocol's reliable-session choice is carried over to every new
                // candidate; with nothing stored, candidates are tested without one.
                bool useReliableSession = lastKnownGoodProtocol != null && lastKnownGoodProtocol.UseReliableSession;

                // first we try the last known good protocol
                if (lastKnownGoodProtocol != null && testProtocol(serverUrl, lastKnownGoodProtocol) != null)
                {
                    return lastKnownGoodProtocol;
                }

                // test the rest of the protocols
                var runningTasks = new List<Task<ProtocolInfo>>();
                var preferredRunningTasks = new List<Task<ProtocolInfo>>();

                var protocols = wcfPolicy.GetSupportedProtocols();

                // 1st priority - NetTcpBinding
                Task<ProtocolInfo> prefProtTask = null;
                if (protocols.Contains(BindingProtocol.NetTcpBinding))
                {
                    // Each candidate is skipped when it matches the stored protocol, because that
                    // one was already tested above.
                    if (lastKnownGoodProtocol == null || lastKnownGoodProtocol.Protocol != BindingProtocol.NetTcpBinding)
                    {
                        prefProtTask = createTestProtocolTask(serverUrl, new ProtocolInfo(BindingProtocol.NetTcpBinding, useReliableSession));
                        runningTasks.Add(prefProtTask);
                        preferredRunningTasks.Add(prefProtTask);
                    }
                }

                // 2nd priority - NetTcpBinding with TLS
                Task<ProtocolInfo> prefProtTask2 = null;
                if (protocols.Contains(BindingProtocol.NetTcpsBinding))
                {
                    if (lastKnownGoodProtocol == null || lastKnownGoodProtocol.Protocol != BindingProtocol.NetTcpsBinding)
                    {
                        prefProtTask2 = createTestProtocolTask(serverUrl,
                            new ProtocolInfo(BindingProtocol.NetTcpsBinding, useReliableSession));
                        runningTasks.Add(prefProtTask2);
                        preferredRunningTasks.Add(prefProtTask2);
                    }
                }

                // then all the rest - WSHttpsBinding
                Task<ProtocolInfo> task5 = null;
                // This task is added only to runningTasks, so it can win only after the preferred
                // phase is over.
                if (protocols.Contains(BindingProtocol.WSHttpsBinding))
                {
                    if (lastKnownGoodProtocol == null || lastKnownGoodProtocol.Protocol != BindingProtocol.WSHttpsBinding)
                    {
                        task5 = createTestProtocolTask(serverUrl, new ProtocolInfo(BindingProtocol.WSHttpsBinding, useReliableSession));
                        runningTasks.Add(task5);
                    }
                }

                // Preferred phase: for up to three seconds in total, only the TCP candidates can
                // win. Example: if NetTcp fails after one second, the loop waits at most two more
                // seconds for NetTcps before moving on.
                var preferredTasksWaitTimeout = TimeSpan.FromSeconds(3);
                var testProtocolResultDeadline = DateTime.UtcNow + preferredTasksWaitTimeout;
                while (preferredRunningTasks.Count > 0)
                {
                    var tasksArray = preferredRunningTasks.ToArray();
                    var index = Task.WaitAny(tasksArray, preferredTasksWaitTimeout);
                    if (index == -1)
                    {
                        // no completed task in the remaining preferred tasks wait time, but we can still pick a protocol from the remaining tasks
                        break;
                    }
                    var completedTask = preferredRunningTasks[index];
                    // testProtocol returns null on failure instead of throwing, so a null Result
                    // means this candidate failed.
                    if (completedTask.Result != null)
                    {
                        return completedTask.Result;
                    }
                    // a preferred protocol test failed
                    preferredRunningTasks.Remove(completedTask);
                    runningTasks.Remove(completedTask);

                    // The remaining wait is recomputed from the fixed deadline rather than
                    // restarted at three seconds.
                    preferredTasksWaitTimeout = testProtocolResultDeadline - DateTime.UtcNow;
                    if (preferredTasksWaitTimeout < TimeSpan.Zero)
                    {
                        break;
                    }
                }
                // The second phase waits with no timeout over every task still running, preferred
                // ones included, and returns the first success in completion order. If all fail,
                // or no candidate was started, the result is null.
                while (runningTasks.Count > 0)
                {
                    var tasksArray = runningTasks.ToArray();
                    var index = Task.WaitAny(tasksArray);
                    if (index == -1)
                    {
                        break;
                    }
                    var completedTask = runningTasks[index];
                    if (completedTask.Result != null)
                    {
                        return completedTask.Result;
                    }
                    runningTasks.Remove(completedTask);
                }
                return null;
            }


            private Task<ProtocolInfo> createTestProtocolTask(string serverUrl, ProtocolInfo protocolInfo)
            {
                var scheduler = TaskScheduler.Default;
                // Each test runs on the default scheduler with no cancellation, so tests still
                // running after a winner is returned keep going until they finish on their own.
                return Task.Factory.StartNew(() => testProtocol(serverUrl, protocolInfo), System.Threading.CancellationToken.None,
                    TaskCreationOptions.None, scheduler);
            }

            private ProtocolInfo testProtocol(string serverUrl, ProtocolInfo protocolInfo)
            {
                ProtocolInfo supportedProtocol;
                // Not-found, timeout and server-busy errors count as an ordinary failed test and
                // are not logged. Any other exception is logged as a warning. Every failure yields
                // null.
                try
                {
                    wcfPolicy.TestProtocol(serverUrl, protocolInfo.Protocol, protocolInfo.UseReliableSession);

                    supportedProtocol = protocolInfo;
                    return supportedProtocol;
                }
                catch (EndpointNotFoundException) { } // Server is not yet running or the url / protocol is not correct
                catch (TimeoutException) { }
                catch (ServerTooBusyException) { }
                catch (Exception e)
                {
                    Log.WriteWarning($@"testProtocol unexpected error: {e}");
                }
                return null;
            }
        }
    }
}
