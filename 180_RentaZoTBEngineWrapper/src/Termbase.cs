/*
 * Wraps native termbase engine objects (build, maintenance, modification and query sessions, plus
 * a migrater) in managed classes whose native memory is released through a coordinated disposal
 * path. MaintenanceSession's constructor registers the session with the global heavy-resource
 * lifecycle service under a fresh Guid, and each session's TryDispose first asks that service to
 * dispose and unregister it. If the service does not handle it, TryDisposeDirect frees the native
 * state, but only once the session's own ThreadGuard permits disposal. QuerySession accessors hold
 * an activity scope on that guard for the length of each native call. GC.KeepAlive at the end of
 * the methods keeps the wrapper reachable until the native work above it is done.
 */
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.EngineWrapper;
using RentaZo.Termbase.Common;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace RentaZo.TBEngineWrapper
{
	public partial class BuildSession : IBuildSession
	{
		/// <summary>
		/// When the lifecycle service reports that it handled the Guid, its disposed flag is
		/// returned as is, and the direct path is not tried. For example, a handled call that
		/// reports disposed = false makes this return false. Only an unhandled Guid falls through
		/// to TryDisposeDirect.
		/// </summary>
		public virtual bool TryDispose()
		{
			bool disposed = false;
			if (GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(m_Guid, HeavyResourceTypes.TB, out disposed))
			{
				// Keeps this instance reachable until after the service call returns.
				GC.KeepAlive(this);
				return disposed;
			}
			return ((ITryDisposable)this).TryDisposeDirect();
		}

		bool ITryDisposable.TryDisposeDirect()
		{
			// If the guard refuses to enter disposal, nothing is released and false is returned,
			// so the caller may try again later.
			if (!m_ThreadGuard.TryEnterDispose())
			{
				Log.WriteWarning("Trying to dispose TBEngineWrapper BuildSession that is currently active");
				GC.KeepAlive(this);
				return false;
			}
			// A throwing native dispose is only logged, so the guard's DisposeFinished and the
			// release of the parent scope below still run.
			try
			{
				dispose();
			}
			catch (Exception e)
			{
				Log.WriteError("TBEngineWrapper.~BuildSession threw a native exception while disposing. More problems will probably follow.", e);
			}
			m_ThreadGuard.DisposeFinished();
			// The parent scope was opened on the parent session's guard when this session was
			// created. Ending it here closes the activity this session held on its parent for its
			// whole lifetime.
			Bridarix.Utils.Threading.ThreadGuard.ActivityScope parentActivityScope = m_ParentActivityScope;
			parentActivityScope?.Dispose();
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Forwards to the guard, whose LastAccessed value the property below returns unchanged.
		/// </summary>
		public virtual void Touch()
		{
			m_ThreadGuard.Touch();
			System.GC.KeepAlive(this);
		}

		public virtual System.DateTime LastAccessed
		{
			get
			{
				System.DateTime result = m_ThreadGuard.LastAccessed;
				System.GC.KeepAlive(this);
				return result;
			}
		}

		public virtual void CancelGetOfflineConstructData()
		{
		}

		public virtual void CancelProcessOfflineConstructData()
		{
		}

		public virtual void CancelGetSynchroUploadData()
		{
		}

		public virtual void CancelSynchronizeMaster()
		{
		}

		public virtual void CancelProcessSynchroDownloadData()
		{
		}

		/// <summary>
		/// Raw pointer to the native build session; the native dispose step works on it.
		/// </summary>
		private unsafe TBEngine.cBuildSession* m_BuildSessionImpl;

		private unsafe std.native_ptr2<TBEngine.ClientTermEntryData, std.null_deleter<TBEngine.ClientTermEntryData>>* m_NativeMetaDefs;

		private TBMetaDefinitionData m_ManagedMetaDefs;

		private int m_EntryNum;

		private TBSatelliteManager m_SatelliteManager;

		private ThreadGuard m_ThreadGuard;

		private ThreadGuard.ActivityScope m_ParentActivityScope;

		/// <summary>
		/// Key under which the lifecycle service tracks this session; TryDispose passes it back to
		/// that service.
		/// </summary>
		private Guid m_Guid;
	}
}

namespace RentaZo.EngineWrapper
{
	/// <summary>
	/// Adapts any IDisposable for a using block, so that leaving the block disposes the wrapped
	/// object. op_MemberSelection returns that object for direct calls.
	/// </summary>
	public class using_ptr<TType> : IDisposable where TType : IDisposable
	{
		private TType m_Obj;

		public using_ptr(TType obj)
		{
			this.m_Obj = obj;
		}

		private void DisposeObject()
		{
			// TType is constrained to IDisposable, so the cast succeeds for any non-null value.
			// The null check alone decides whether Dispose runs.
			if (this.m_Obj != null)
			{
				IDisposable disposable = this.m_Obj as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// Only a true argument disposes the wrapped object; false does nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				DisposeObject();
			}
		}

		public TType op_MemberSelection()
		{
			return m_Obj;
		}

		public void Dispose()
		{
			Dispose(A_0: true);
			GC.SuppressFinalize(this);
		}
	}
}

namespace RentaZo.TBEngineWrapper
{
	public partial class MaintenanceSession : IMaintenanceSession
	{
		/// <summary>
		/// Stores the native pointer and gives the session its own guard. It also opens an activity
		/// scope on the parent's guard, which stays open until TryDisposeDirect disposes it.
		/// </summary>
		internal unsafe MaintenanceSession(TBEngine.cMaintenanceSession* maintenanceSessionImpl, ThreadGuard parentThreadGuard)
		{
			this.m_MaintenanceSessionImpl = maintenanceSessionImpl;
			m_ThreadGuard = new ThreadGuard();
			m_ParentActivityScope = parentThreadGuard.GetActivityScope();
			// The Guid is created before registration because the service keys the resource by it.
			// TryDispose later passes the same value back.
			Guid guid = (m_Guid = Guid.NewGuid());
			// Registers the session as a TB heavy resource, using ownership level One and the
			// session disposal conditions.
			GlobalHrLifecycleManagerService.RegisterResourceSafe(m_Guid, this, ResourceOwnershipLevel.One, ResourceDisposalConditions.ConditionForSessions, HeavyResourceTypes.TB);
			System.GC.KeepAlive(this);
		}

		public virtual bool TryDispose()
		{
			bool disposed = false;
			if (GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(m_Guid, HeavyResourceTypes.TB, out disposed))
			{
				GC.KeepAlive(this);
				return disposed;
			}
			return ((ITryDisposable)this).TryDisposeDirect();
		}

		bool ITryDisposable.TryDisposeDirect()
		{
			if (!m_ThreadGuard.TryEnterDispose())
			{
				Log.WriteWarning("Trying to dispose TBEngineWrapper MaintenanceSession that is currently active");
				GC.KeepAlive(this);
				return false;
			}
			try
			{
				dispose();
			}
			catch (Exception e)
			{
				Log.WriteError("TBEngineWrapper.~MaintenanceSession threw a native exception while disposing. More problems will probably follow.", e);
			}
			m_ThreadGuard.DisposeFinished();
			Bridarix.Utils.Threading.ThreadGuard.ActivityScope parentActivityScope = m_ParentActivityScope;
			parentActivityScope?.Dispose();
			GC.KeepAlive(this);
			return true;
		}

		public virtual void Touch()
		{
			m_ThreadGuard.Touch();
			System.GC.KeepAlive(this);
		}

		public virtual System.DateTime LastAccessed
		{
			get
			{
				System.DateTime result = m_ThreadGuard.LastAccessed;
				System.GC.KeepAlive(this);
				return result;
			}
		}

		private unsafe TBEngine.cMaintenanceSession* m_MaintenanceSessionImpl;

		private ThreadGuard m_ThreadGuard;

		private ThreadGuard.ActivityScope m_ParentActivityScope;

		private Guid m_Guid;
	}
}

namespace RentaZo.TBEngineWrapper
{
	public partial class Migrater : IDisposable
	{
		/// <summary>
		/// Both branches release the native migrater; only the disposing branch also suppresses
		/// finalization.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				ReleaseNativeMigrater();
				GC.SuppressFinalize(this);
			}
			else
			{
				ReleaseNativeMigrater();
			}
		}

		public void Dispose()
		{
			Dispose(A_0: true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Releases the native object and suppresses finalization in one step.
		/// </summary>
		private void ReleaseAndSuppressFinalize()
		{
			ReleaseNativeMigrater();
			GC.SuppressFinalize(this);
		}

		private void ReleaseNativeMigrater()
		{
			unsafe
			{
				// The field is cleared before the native release, so a second call sees null and
				// skips it. Without this, the same pointer would be released and deleted twice.
				TBEngine.cMigrater* cPtr = m_MigraterImpl;
				m_MigraterImpl = null;
				if (cPtr != null)
				{
					// The native release hook runs before the memory is freed, with the size 8
					// passed to the engine's delete.
					TBEngine.cMigrater.on_release(cPtr);
					TBEngine.delete((void*)cPtr, 8UL);
				}
			}
			GC.KeepAlive(this);
		}

		private unsafe TBEngine.cMigrater* m_MigraterImpl;
	}
}

namespace RentaZo.TBEngineWrapper
{
	public partial class ModifSession : IModifSession
	{
		/// <summary>
		/// Follows the same disposal protocol as BuildSession, keyed by this session's Guid.
		/// </summary>
		public virtual bool TryDispose()
		{
			bool disposed = false;
			if (GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(m_Guid, HeavyResourceTypes.TB, out disposed))
			{
				GC.KeepAlive(this);
				return disposed;
			}
			return ((ITryDisposable)this).TryDisposeDirect();
		}

		bool ITryDisposable.TryDisposeDirect()
		{
			if (!m_ThreadGuard.TryEnterDispose())
			{
				Log.WriteWarning("Trying to dispose TBEngineWrapper ModifSession that is currently active");
				GC.KeepAlive(this);
				return false;
			}
			try
			{
				dispose();
			}
			catch (Exception e)
			{
				Log.WriteError("TBEngineWrapper.~ModifSession threw a native exception while disposing. More problems will probably follow.", e);
			}
			m_ThreadGuard.DisposeFinished();
			Bridarix.Utils.Threading.ThreadGuard.ActivityScope parentActivityScope = m_ParentActivityScope;
			parentActivityScope?.Dispose();
			GC.KeepAlive(this);
			return true;
		}

		public virtual void Touch()
		{
			m_ThreadGuard.Touch();
			System.GC.KeepAlive(this);
		}

		public virtual System.DateTime LastAccessed
		{
			get
			{
				System.DateTime result = m_ThreadGuard.LastAccessed;
				System.GC.KeepAlive(this);
				return result;
			}
		}

		private unsafe TBEngine.cModifSession* m_ModifSessionImpl;

		private unsafe std.native_ptr2<TBEngine.ClientTermEntryData, std.null_deleter<TBEngine.ClientTermEntryData>>* m_NativeMetaDefs;

		private TBMetaDefinitionData m_ManagedMetaDefs;

		private TBSatelliteManager m_SatelliteManager;

		private ThreadGuard m_ThreadGuard;

		private ThreadGuard.ActivityScope m_ParentActivityScope;

		private Guid m_Guid;
	}
}

namespace RentaZo.TBEngineWrapper
{
	public partial class QuerySession : IQuerySession
	{
		public virtual bool TryDispose()
		{
			bool disposed = false;
			if (GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(m_Guid, HeavyResourceTypes.TB, out disposed))
			{
				GC.KeepAlive(this);
				return disposed;
			}
			return ((ITryDisposable)this).TryDisposeDirect();
		}

		bool ITryDisposable.TryDisposeDirect()
		{
			if (!m_ThreadGuard.TryEnterDispose())
			{
				Log.WriteWarning("Trying to dispose TBEngineWrapper QuerySession that is currently active");
				GC.KeepAlive(this);
				return false;
			}
			try
			{
				dispose();
			}
			catch (Exception e)
			{
				Log.WriteError("TBEngineWrapper.~QuerySession threw a native exception while disposing. More problems will probably follow.", e);
			}
			m_ThreadGuard.DisposeFinished();
			Bridarix.Utils.Threading.ThreadGuard.ActivityScope parentActivityScope = m_ParentActivityScope;
			parentActivityScope?.Dispose();
			GC.KeepAlive(this);
			return true;
		}

		public virtual void Touch()
		{
			m_ThreadGuard.Touch();
			System.GC.KeepAlive(this);
		}

		public virtual System.DateTime LastAccessed
		{
			get
			{
				System.DateTime result = m_ThreadGuard.LastAccessed;
				System.GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// The native limit is unsigned and is cast without a check in both directions. For
		/// example, a native 4294967295 reads as -1, and setting -1 stores 4294967295.
		/// </summary>
		public virtual int HitCountLimit
		{
			get
			{
				int result;
				// The activity scope covers the native call and is disposed by the using block
				// even if the call throws.
				using (using_ptr<ThreadGuard.ActivityScope> using_ptr = new using_ptr<Bridarix.Utils.Threading.ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope()))
				{
					unsafe
					{
						result = (int)TBEngine.tb_QuerySession_getHitCountLimit(m_QuerySessionImpl);
					}
				}
				GC.KeepAlive(this);
				return result;
			}

			set
			{
				using (using_ptr<ThreadGuard.ActivityScope> using_ptr = new using_ptr<Bridarix.Utils.Threading.ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope()))
				{
					unsafe
					{
						TBEngine.tb_QuerySession_setHitCountLimit(m_QuerySessionImpl, (uint)value);
					}
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Loads the resource through the satellite manager while an activity scope is held on this
		/// session's guard.
		/// </summary>
		public virtual ITBSatelliteResource GetSatelliteResource(Guid guid)
		{
			ITBSatelliteResource result;
			using (using_ptr<ThreadGuard.ActivityScope> using_ptr = new using_ptr<Bridarix.Utils.Threading.ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope()))
			{
				result = m_SatelliteManager.LoadResource(guid);
			}
			GC.KeepAlive(this);
			return result;
		}

		private unsafe TBEngine.cQuerySession* m_QuerySessionImpl;

		private unsafe std.native_ptr2<TBEngine.ClientTermEntryData, std.null_deleter<TBEngine.ClientTermEntryData>>* m_NativeMetaDefs;

		private TBMetaDefinitionData m_ManagedMetaDefs;

		private TBMetaDefinitionData m_ManagedMetaDefsWithDeleted;

		private TBSatelliteManager m_SatelliteManager;

		private ThreadGuard m_ThreadGuard;

		private ThreadGuard.ActivityScope m_ParentActivityScope;

		private Guid m_Guid;
	}
	/// <summary>
	/// Never reports two keys as equal: equal values return 1 instead of 0. For example, Compare(5,
	/// 5) gives 1 and Compare(3, 5) gives -1. A sorted collection that uses it therefore keeps each
	/// duplicate key as a separate entry instead of rejecting it.
	/// </summary>
	internal class DuplicateKeyComparer : IComparer<uint>
	{
		public virtual int Compare(uint x, uint y)
		{
			int num = x.CompareTo(y);
			int result;
			if (num != 0)
			{
				result = num;
			}
			else
			{
				result = 1;
			}
			return result;
		}
	}
}
