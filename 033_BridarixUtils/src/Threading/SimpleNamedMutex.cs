/*
 * Provides a machine-wide ILockable over a named mutex called "MQ_" plus the given name, built
 * through NamedSystemLock's global-prefix helper and opened to the world SID so processes under
 * any account share it. WaitEnterLock blocks with no timeout, and ReleaseLock must run on the
 * thread that entered.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Bridarix.Utils.Threading;

namespace Bridarix.Utils.Threading
{
	public class SimpleNamedMutex : ILockable
	{
		private readonly Mutex mutex;

		public SimpleNamedMutex(string name)
		{
			string s = "MQ_" + name;
			SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			bool createdNew;
			MutexSecurity mutexSecurity = new MutexSecurity();
			MutexAccessRule rule = new MutexAccessRule(securityIdentifier, MutexRights.FullControl, AccessControlType.Allow);
			mutexSecurity.AddAccessRule(rule);

			this.mutex = new Mutex(false, NamedSystemLock.GetSyncObjectNameWithGlobalPrefix(s), out createdNew, mutexSecurity);
		}

		public void WaitEnterLock()
		{
			this.mutex.WaitOne();
		}

		public void ReleaseLock()
		{
			this.mutex.ReleaseMutex();
		}
	}
}
