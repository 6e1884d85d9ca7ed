/*
 * Provides an ILockable lock shared across processes through a named system mutex. The name gets
 * an MQ_ prefix and is passed through NamedSystemLock.GetSyncObjectNameWithGlobalPrefix. Everyone
 * gets full control, so processes under any account can open it.
 */
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Security.Permissions;

namespace Bridarix.Utils.Threading
{
    public class SimpleNamedMutex : ILockable
    {
        readonly Mutex mutex;

        public SimpleNamedMutex(string name)
        {
            string mutexName = "MQ_" + name;

            // create the security rule by giving permission to Everyone
            var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            bool mutexCreatedNew;
            var mutexSecurity = new MutexSecurity();
            var rule = new MutexAccessRule(everyone, MutexRights.FullControl, AccessControlType.Allow);
            mutexSecurity.AddAccessRule(rule);
            this.mutex = new Mutex(false/*unlocked*/, NamedSystemLock.GetSyncObjectNameWithGlobalPrefix(mutexName), out mutexCreatedNew, mutexSecurity);
        }

        #region ILockable 成员

        /// <summary>
        /// Blocks with no timeout; mutex ownership belongs to a thread, so ReleaseLock must run on
        /// the thread that entered.
        /// </summary>
        public void WaitEnterLock()
        {
            this.mutex.WaitOne();
        }

        public void ReleaseLock()
        {
            this.mutex.ReleaseMutex();
        }

        #endregion
    }

}
