/*
 * Common base for monitored locks: it stores the lock name, turning null into an empty string, and
 * leaves the held check to subclasses.
 */
namespace RentaZo.Common.Threading
{
    public abstract class MonitoredLockBase : LockMonitor.ILockInfoSource
    {
        private readonly string lockName;

        protected MonitoredLockBase(string lockName)
        {
			this.lockName = lockName ?? string.Empty;
        }

        public string LockName => this.lockName;

		public abstract bool IsLockHeldByThread();
    }
}
