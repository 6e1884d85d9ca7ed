/*
 * Coordinates startup order between a server running as a Windows service and client processes
 * through machine-wide named kernel objects: a mutex that is held while the server runs, and two
 * manual-reset events for the initialized and listening phases. The server resets both events and
 * sets each one as it reaches that phase. A client checks IsServerRunning and, if it is true,
 * blocks on the matching event for up to 30 seconds. Instance stays null until Initialize runs.
 */
using System;
using System.Threading;
using Bridarix.Utils.Threading;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Bridarix.Utils.Application
{
    public class AppStartupController
    {
        /// <summary>
        /// The Global\ prefix puts the event names in the machine-wide namespace, so a service and
        /// a desktop session see the same objects.
        /// </summary>
        const string SyncObjectPrefix = @"Global\Bridarix.AppStartup.";

        Mutex serverRunningMutex;
        string serverWinServiceName;
        string serverIsRunningMutexName_WithoutGlobalPrefix;

        EventWaitHandle phase1Event;
        EventWaitHandle phaseServerIsListeningEvent;

        public static AppStartupController Instance { get; private set; }

        public static void Initialize(string serverWinServiceName, string serverIsRunningMutexName_WithoutGlobalPrefix)
        {
            Instance = new AppStartupController(serverWinServiceName, serverIsRunningMutexName_WithoutGlobalPrefix);
        }

        /// <summary>
        /// When this wait ends, a client goes on whether or not the event was set.
        /// </summary>
        TimeSpan phase1WaitTimeoutTimeSpan = new TimeSpan(0, 0, 30);
        TimeSpan phaseServerIsListeningWaitTimeoutTimeSpan = new TimeSpan(0, 0, 30);

        private AppStartupController(string serverWinServiceName, string serverIsRunningMutexName_WithoutGlobalPrefix) 
        {
            this.serverWinServiceName = serverWinServiceName;
            this.serverIsRunningMutexName_WithoutGlobalPrefix = serverIsRunningMutexName_WithoutGlobalPrefix;

            this.serverRunningMutex = this.createServerRunningMutex();

            var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            bool EventWaitHandleCreatedNew;

            // The ACL grants Everyone full control so that processes under any account can open,
            // wait on and set the events.
            var waitHandleSecurity = new EventWaitHandleSecurity();
            var rule = new EventWaitHandleAccessRule(everyone, EventWaitHandleRights.FullControl, AccessControlType.Allow);
            waitHandleSecurity.AddAccessRule(rule);

            // If the event already exists, it is opened with its current state, so the false
            // initial state applies only to the process that creates it first.
            this.phase1Event = new EventWaitHandle(false, EventResetMode.ManualReset, SyncObjectPrefix + "Phase1", out EventWaitHandleCreatedNew, waitHandleSecurity);
            this.phaseServerIsListeningEvent = new EventWaitHandle(false, EventResetMode.ManualReset, SyncObjectPrefix + "ServerIsListening", out EventWaitHandleCreatedNew, waitHandleSecurity);
        }

        public void Server_SignalServerResFxInitialized()
        {
            this.phase1Event.Set();
        }

        public void Client_WaitForServerResFxInitialized()
        {
            if (!this.IsServerRunning())
            { return; }
            this.phase1Event.WaitOne(this.phase1WaitTimeoutTimeSpan, false);
        }

        public void Server_ResetAll()
        {
            this.phase1Event.Reset();
            this.phaseServerIsListeningEvent.Reset();
        }

        public void Server_SignalServerIsListening()
        {
            this.phaseServerIsListeningEvent.Set();
        }

        public void Client_WaitForServerIsListening()
        {
            if (!this.IsServerRunning())
            { return; }

            // Prints True if the server signalled in time and False on timeout.
            Console.WriteLine(phaseServerIsListeningEvent.WaitOne(this.phaseServerIsListeningWaitTimeoutTimeSpan, false));
        }

        public bool IsServerRunning()
        {
            if (!SetupHelper.IsAppInstalledAsWindowsServiceCached(this.serverWinServiceName))
            {
                return false;
            }

            try
            {
                // A zero-timeout acquire succeeds only if no one else holds the mutex, which means
                // no server is running; ownership is given back at once.
                if (this.serverRunningMutex.WaitOne(0, false))
                {
                    this.serverRunningMutex.ReleaseMutex();
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (AbandonedMutexException)
            {
                // The holder exited without releasing the mutex, but the wait still gave this
                // thread ownership, so it is released and the server is counted as not running.
                this.serverRunningMutex.ReleaseMutex();
            }
            return false;
        }

        private Mutex createServerRunningMutex()
        {
            var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            bool mutexCreatedNew;
            var mutexSecurity = new MutexSecurity();
            var rule = new MutexAccessRule(everyone, MutexRights.FullControl, AccessControlType.Allow);
            mutexSecurity.AddAccessRule(rule);
            var syncEvent = new Mutex(false, NamedSystemLock.GetSyncObjectNameWithGlobalPrefix(this.serverIsRunningMutexName_WithoutGlobalPrefix), out mutexCreatedNew, mutexSecurity);
            return syncEvent;
        }
    }
}
