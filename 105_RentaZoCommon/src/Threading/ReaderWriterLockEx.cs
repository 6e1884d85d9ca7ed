/*
 * Wraps a ReaderWriterLock. After each acquire, release, upgrade or downgrade, it reports the
 * operation and caller name to the lock monitor singleton when lock monitoring is enabled. The
 * wrapped call runs first, so a timeout throws before anything is reported, and the monitor sees
 * the state after the change. IsLockHeldByThread reports reader or writer ownership on the calling
 * thread, which the monitor checks to decide whether to add or drop its record.
 */
using RentaZo.Common.Diagnostics;
using RentaZo.Common.LockMonitor;
using System.Threading;

namespace RentaZo.Common.Threading
{
	public class ReaderWriterLockEx : MonitoredLockBase
	{
		private readonly ReaderWriterLock wrappedLock;

		public ReaderWriterLockEx(string lockName) : base(lockName)
		{
			wrappedLock = new ReaderWriterLock();
		}

		#region Wrapper methods for ReaderWriterLock, with added diagnostics functionality

		public void AcquireWriterLock(int msTimeout, string callerName)
		{
			wrappedLock.AcquireWriterLock(msTimeout);
			if (!DiagConfig.Instance.LockMonitorEnabled_Effective)
			{
				return;
			}

			LockMonitor.LockMonitor.Instance.HandleLockChange(this, LockOperation.AcquireWriter, callerName);
		}

		public void ReleaseWriterLock(string callerName)
		{
			wrappedLock.ReleaseWriterLock();
			if (!DiagConfig.Instance.LockMonitorEnabled_Effective)
			{
				return;
			}

			LockMonitor.LockMonitor.Instance.HandleLockChange(this, LockOperation.ReleaseWriter, callerName);
		}

		public void AcquireReaderLock(int msTimeout, string callerName)
		{
			wrappedLock.AcquireReaderLock(msTimeout);
			if (!DiagConfig.Instance.LockMonitorEnabled_Effective)
			{
				return;
			}

			LockMonitor.LockMonitor.Instance.HandleLockChange(this, LockOperation.AcquireReader, callerName);
		}

		public void ReleaseReaderLock(string callerName)
		{
			wrappedLock.ReleaseReaderLock();
			if (!DiagConfig.Instance.LockMonitorEnabled_Effective)
			{
				return;
			}

			LockMonitor.LockMonitor.Instance.HandleLockChange(this, LockOperation.ReleaseReader, callerName);
		}

		/// <summary>
		/// Returns the wrapped lock's cookie; pass it to DowngradeFromWriterLock to restore the
		/// earlier reader state.
		/// </summary>
		public LockCookie UpgradeToWriterLock(int msTimeout, string callerName)
		{
			LockCookie lockCookie = wrappedLock.UpgradeToWriterLock(msTimeout);
			if (!DiagConfig.Instance.LockMonitorEnabled_Effective)
			{
				return lockCookie;
			}

			LockMonitor.LockMonitor.Instance.HandleLockChange(this, LockOperation.UpgradeToWriter, callerName);
			return lockCookie;
		}

		public void DowngradeFromWriterLock(ref LockCookie lockCookie, string callerName)
		{
			wrappedLock.DowngradeFromWriterLock(ref lockCookie);
			if (!DiagConfig.Instance.LockMonitorEnabled_Effective)
			{
				return;
			}

			LockMonitor.LockMonitor.Instance.HandleLockChange(this, LockOperation.DowngradeFromWriter, callerName);
		}

		public bool IsReaderLockHeld => wrappedLock.IsReaderLockHeld;

		public bool IsWriterLockHeld => wrappedLock.IsWriterLockHeld;

		#endregion Wrapper methods for ReaderWriterLock, with added diagnostics functionality

		/// <summary>
		/// True while the calling thread holds either mode, so after releasing one of two nested
		/// reader acquisitions it stays true.
		/// </summary>
		public override bool IsLockHeldByThread() => this.wrappedLock.IsReaderLockHeld || this.wrappedLock.IsWriterLockHeld;
	}
}
