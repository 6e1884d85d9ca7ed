using System;
using System.Threading;

namespace RentaZo.Common.Application {
	/// <summary>
	/// Coordinates client and server startup through machine-wide named kernel objects. The Global\
	/// prefix makes them shared across sessions.
	/// </summary>
	public class AppStartupController {
		public static readonly AppStartupController Instance = new AppStartupController();

		private const string SyncObjectPrefix = @"Global\Bridarix.RentaZo.AppStartup.";
		private Mutex serverRunningMutex;
		private EventWaitHandle phase1Event;
		private EventWaitHandle phaseServerIsListeningEvent;
		private TimeSpan phase1WaitTimeoutTimeSpan = new TimeSpan(0, 0, 30);
		private TimeSpan phaseServerIsListeningWaitTimeoutTimeSpan = new TimeSpan(0, 0, 30);

		private AppStartupController() {
			serverRunningMutex = createServerRunningMutex();
			bool createdNew;
			// The world SID gets full control so processes under different accounts can open the
			// same events.
			System.Security.Principal.SecurityIdentifier sid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null);
			System.Security.AccessControl.EventWaitHandleSecurity ews = new System.Security.AccessControl.EventWaitHandleSecurity();
			System.Security.AccessControl.EventWaitHandleAccessRule ear = new System.Security.AccessControl.EventWaitHandleAccessRule(sid, System.Security.AccessControl.EventWaitHandleRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
			ews.AddAccessRule(ear);
			// Manual reset: once set, an event stays signalled for every waiting client until
			// Server_ResetAll resets it.
			phase1Event = new EventWaitHandle(false, EventResetMode.ManualReset, SyncObjectPrefix + "Phase1", out createdNew, ews);
			phaseServerIsListeningEvent = new EventWaitHandle(false, EventResetMode.ManualReset, SyncObjectPrefix + "ServerIsListening", out createdNew, ews);
			Console.WriteLine(createdNew);
		}

		/// <summary>
		/// Server: signals that server initialization (basically ResFx container initialization) is complete.
		/// </summary>
		public void Server_SignalServerResFxInitialized() {
			phase1Event.Set();
		}
		/// <summary>
		/// Client: waits for server to get through ResFx initialization.
		/// </summary>
		public void Client_WaitForServerResFxInitialized() {
			// With no server running there is nothing to wait for. Otherwise waits up to 30
			// seconds, and a timeout is ignored so the client continues.
			if (!IsServerRunning())
				return;
			phase1Event.WaitOne(phase1WaitTimeoutTimeSpan, false);
		}

		public void Server_ResetAll() {
			phase1Event.Reset();
			phaseServerIsListeningEvent.Reset();
		}

		/// <summary>
		/// Server: signals that server process has initialized remoting so that the server accepts incoming connections.
		/// </summary>
		public void Server_SignalServerIsListening() {
			phaseServerIsListeningEvent.Set();
		}
		/// <summary>
		/// Client: waits for server to get to the stage where it has remoting listeners waiting for incoming connections.
		/// </summary>
		public void Client_WaitForServerIsListening() {
			if (!IsServerRunning())
				return;
			bool ret = phaseServerIsListeningEvent.WaitOne(phaseServerIsListeningWaitTimeoutTimeSpan, false);
			Console.WriteLine(ret);
		}

		/// <summary>
		/// Reports false when the server is not installed. A running server holds the mutex, so a
		/// successful zero-timeout acquire means no owner, and the mutex is released at once.
		/// </summary>
		public bool IsServerRunning() {
			if (!SetupHelper.IsRentaZoServerInstalledCached())
				return false;

			try {
				//if the mutex is free, there is no server process running
				if (serverRunningMutex.WaitOne(0, false)) {
					serverRunningMutex.ReleaseMutex();
					return false;
				}
			} catch (AbandonedMutexException) {//if the mutex was from a crashed server process or such
				serverRunningMutex.ReleaseMutex();
				return false;
			}
			return true;
		}

		private Mutex createServerRunningMutex() {
			bool createdNew;
			System.Security.Principal.SecurityIdentifier sid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null);
			System.Security.AccessControl.MutexSecurity ms = new System.Security.AccessControl.MutexSecurity();
			System.Security.AccessControl.MutexAccessRule mar = new System.Security.AccessControl.MutexAccessRule(sid, System.Security.AccessControl.MutexRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
			ms.AddAccessRule(mar);
			return new Mutex(false, NamedSystemLock.GetSyncObjectNameWithGlobalPrefix(AppDefines.RentaZoServerIsRunningMutexName_WithoutGlobalPrefix), out createdNew, ms);
		}
	}
}
