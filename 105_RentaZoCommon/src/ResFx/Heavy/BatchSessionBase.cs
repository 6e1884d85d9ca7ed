/*
 * BatchProtectionScope gives one holder exclusive use of a batch session by taking the session
 * object's monitor without waiting, so a competing caller fails at once instead of blocking. If
 * the session derives from BatchSessionStateWithThreadGuardBase, the scope also holds that
 * session's activity scope until it is disposed. BatchSessionBase registers itself with the global
 * lifecycle manager through Register, and its Dispose unregisters it and then runs the subclass
 * disposal at most once. SignalEndWaitForNotUsed sets Cancelled and then blocks until the current
 * scope holder has released the monitor.
 */
using Bridarix.Utils;
using System;
using System.Threading;

namespace RentaZo.Common.ResFx.Heavy
{
	public class BatchProtectionScope : IDisposable
	{
		private readonly BatchSessionBase batchObject;

		private readonly IDisposable batchObjectActivityScope;

		private BatchProtectionScope(BatchSessionBase batchObject)
		{
			this.batchObject = batchObject;
			if (batchObject is BatchSessionStateWithThreadGuardBase batchSessionStateWithThreadGuardBase)
			{
				batchObjectActivityScope = batchSessionStateWithThreadGuardBase.GetActivityScope();
			}
		}

		public static BatchProtectionScope CreateScope(BatchSessionBase batchObject)
		{
			if (batchObject == null)
			{
				throw new ArgumentNullException("batchObject");
			}
			// A timeout of 0 returns at once. Monitors are reentrant, so a thread that already
			// holds a scope on this session gets a second one rather than this exception.
			if (!Monitor.TryEnter(batchObject, 0))
			{
				throw new Exception("There is already a batch operation in progress with the following batch id: " + batchObject.Guid);
			}
			return new BatchProtectionScope(batchObject);
		}

		public static void SignalEndWaitForNotUsed(BatchSessionBase batchObject)
		{
			if (batchObject == null)
			{
				throw new ArgumentNullException("batchObject");
			}
			// Cancel comes first so the current holder can see Cancelled and finish. Enter then
			// blocks until that holder's Dispose releases the monitor, and the immediate Exit
			// means this method only waits and keeps no lock.
			batchObject.Cancel();
			Monitor.Enter(batchObject);
			Monitor.Exit(batchObject);
		}

		public void Dispose()
		{
			if (batchObjectActivityScope != null)
			{
				batchObjectActivityScope.Dispose();
			}
			// Monitor.Exit must run on the thread that entered in CreateScope, and once for each
			// scope created.
			Monitor.Exit(batchObject);
		}
	}

	public abstract class BatchSessionBase : ILifecycleManagedDisposable, ILifecycleManaged, IDisposable
	{
		private readonly object syncRoot = new object();

		public readonly Guid Guid = Guid.NewGuid();

		private bool disposed;

		private HeavyResourceTypes resourceType;

		public abstract DateTime LastAccessed { get; }

		public bool Cancelled { get; private set; }

		public abstract void Touch();

		protected abstract void DoDisposeDirect();

		void ILifecycleManagedDisposable.DisposeDirect()
		{
			// The flag is set under syncRoot so only the first caller goes on to DoDisposeDirect,
			// which runs outside the lock.
			lock (syncRoot)
			{
				if (disposed)
				{
					return;
				}
				disposed = true;
			}
			DoDisposeDirect();
		}

		public void Dispose()
		{
			// The session is unregistered by Guid under the type stored by Register; if Register
			// was never called, resourceType still holds its default value.
			GlobalHrLifecycleManagerService.DisposeUnregisterResourceSafe(Guid, resourceType);
			((ILifecycleManagedDisposable)this).DisposeDirect();
		}

		protected void Register(HeavyResourceTypes resourceType, LifecycleManagedResourceTag tag, string relatedResourceName)
		{
			this.resourceType = resourceType;
			GlobalHrLifecycleManagerService.RegisterResourceSafe(Guid, this, ResourceOwnershipLevel.Two, ResourceDisposalConditions.ConditionForSessions, resourceType, tag, relatedResourceName);
		}

		/// <summary>
		/// Cancel only sets the flag; any running work has to poll Cancelled to stop.
		/// </summary>
		public void Cancel()
		{
			Cancelled = true;
		}
	}
}
