/*
 * Lets a server process and its client processes on the same machine coordinate startup through
 * named kernel objects: a mutex that another process holding it marks as "server running", and two
 * manual-reset events for the "resources initialized" and "listening" phases. Initialize must run
 * before Instance is used. The server resets both events and then sets them as each phase
 * completes. Clients call the Wait methods, which return at once when IsServerRunning reports no
 * server and otherwise block for up to 30 seconds. Every object grants full control to the world
 * SID, so processes under different accounts can open the same objects.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Bridarix.Utils.OS;
using Bridarix.Utils.Threading;

namespace Bridarix.Utils.Application
{
	/// <summary>
	/// This class provides tools how a client app can become aware whether the server is running on the local machine.
	/// It also provides tools to wait for the server initialization progress.
	/// </summary>
	public class AppStartupController
	{
		/// <summary>
		/// The Global\ prefix puts both events in the global kernel namespace, so they are shared
		/// across sessions as well as processes.
		/// </summary>
		private const string SyncObjectPrefix = @"Global\Bridarix.AppStartup.";

		/// <summary>
		/// Null until Initialize is called; calling Initialize again replaces the instance and
		/// opens the named objects again.
		/// </summary>
		public static AppStartupController Instance { get; private set; }

		public static void Initialize(string serverWinServiceName, string serverIsRunningMutexName_WithoutGlobalPrefix)
		{
			Instance = new AppStartupController(serverWinServiceName, serverIsRunningMutexName_WithoutGlobalPrefix);
		}

		private Mutex serverRunningMutex;
		private readonly string serverWinServiceName;
		private readonly string serverIsRunningMutexName_WithoutGlobalPrefix;
		/// <summary>
		/// Manual-reset: once set, an event stays signaled for every current and later waiter until
		/// Server_ResetAll clears it.
		/// </summary>
		private readonly EventWaitHandle phase1Event, phaseServerIsListeningEvent;

		private TimeSpan
			phase1WaitTimeoutTimeSpan = new TimeSpan(0, 0, 30), phaseServerIsListeningWaitTimeoutTimeSpan = new TimeSpan(0, 0, 30);

		private AppStartupController(string serverWinServiceName, string serverIsRunningMutexName_WithoutGlobalPrefix)
		{
			this.serverWinServiceName = serverWinServiceName;
			this.serverIsRunningMutexName_WithoutGlobalPrefix = serverIsRunningMutexName_WithoutGlobalPrefix;

			this.serverRunningMutex = createServerRunningMutex(); // required to keep the mutex

			SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			bool createdNew;
			EventWaitHandleSecurity eventWaitHandleSecurity = new EventWaitHandleSecurity();
			EventWaitHandleAccessRule rule = new EventWaitHandleAccessRule(securityIdentifier, EventWaitHandleRights.FullControl, AccessControlType.Allow);
			eventWaitHandleSecurity.AddAccessRule(rule);
			// Starts unsignaled only if the event is new; createdNew is ignored, so an existing
			// event is opened in whatever state it already has.
			this.phase1Event = new EventWaitHandle(false, EventResetMode.ManualReset, SyncObjectPrefix + "Phase1", out createdNew,
				eventWaitHandleSecurity);
			this.phaseServerIsListeningEvent = new EventWaitHandle(false, EventResetMode.ManualReset, SyncObjectPrefix + "ServerIsListening", out createdNew,
				eventWaitHandleSecurity);
		}

		public void Server_SignalServerResFxInitialized()
		{
			this.phase1Event.Set();
		}

		public void Client_WaitForServerResFxInitialized()
		{
			if (!this.IsServerRunning())
				return;
			// The wait result is discarded, so the method returns the same way whether the event
			// was signaled or the 30-second timeout ran out.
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
			if (!IsServerRunning())
				return;
			// Prints True when the event was signaled and False when the timeout expired.
			Console.WriteLine(phaseServerIsListeningEvent.WaitOne(phaseServerIsListeningWaitTimeoutTimeSpan, false));
		}

		public bool IsServerRunning()
		{
			// A service that is not installed counts as not running, without the mutex being
			// checked.
			if (!SetupHelper.IsAppInstalledAsWindowsServiceCached(serverWinServiceName))
				return false;

			try
			{
				// A zero-timeout wait succeeds only when no other process owns the mutex; in that
				// case the mutex is released at once and the server is reported as not running.
				if (serverRunningMutex.WaitOne(0, false))
				{
					serverRunningMutex.ReleaseMutex();
					return false;
				}				
			}
			catch (AbandonedMutexException)
			{
				// This exception is thrown by serverRunningMutex.WaitOne() when the process owning the mutex was terminated.
				// We don't really care about the exception, because it actually tells us that the mutex is free.
				serverRunningMutex.ReleaseMutex();
				return false;	
			}
			// Reached when the zero-timeout wait fails, meaning another owner holds the mutex.
			return true;
		}

		private Mutex createServerRunningMutex()
		{
			SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			bool createdNew;
			MutexSecurity mutexSecurity = new MutexSecurity();
			MutexAccessRule rule = new MutexAccessRule(securityIdentifier, MutexRights.FullControl, AccessControlType.Allow);
			mutexSecurity.AddAccessRule(rule);

			// Not initially owned, so this process takes ownership only briefly, inside
			// IsServerRunning.
			return new Mutex(false, NamedSystemLock.GetSyncObjectNameWithGlobalPrefix(serverIsRunningMutexName_WithoutGlobalPrefix), out createdNew, mutexSecurity);
		}
	}
}
