/*
 * Wraps a native convert-session pointer together with its translation memory and registers itself
 * with the global heavy-resource manager under a fresh Guid. Disposal goes through that manager
 * first, and Touch and LastAccessed are backed by the session's own ThreadGuard.
 */
namespace RentaZo.TMEngineWrapper;

using System;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TranslationMemory.Common;
using TMEngine;

public partial class NGTMConvertSession : ITryDisposable
{
	private ThreadGuard m_ThreadGuard;

	private ThreadGuard.ActivityScope m_ParentActivityScope;

	private TranslationMemory m_MyTranslationMemory;

	private unsafe cNGTMConvertSession* m_NGTMConvertSessionImpl;

	public Guid m_Guid;

	internal unsafe NGTMConvertSession(cNGTMConvertSession* NGTMConvertSessionImpl, ThreadGuard parentThreadGuard, TranslationMemory translationMemory)
	{
		m_ThreadGuard = new ThreadGuard();
		m_MyTranslationMemory = translationMemory;
		m_NGTMConvertSessionImpl = NGTMConvertSessionImpl;
		// The parent guard's activity scope is taken once, at construction.
		m_ParentActivityScope = parentThreadGuard.GetActivityScope();
		Guid guid = Guid.NewGuid();
		m_Guid = guid;
		// The same Guid and resource type are used to unregister in TryDispose.
		GlobalHrLifecycleManagerService.RegisterResourceSafe(m_Guid, this, ResourceOwnershipLevel.One, ResourceDisposalConditions.ConditionForSessions, HeavyResourceTypes.TM);
		GC.KeepAlive(this);
	}

	public TranslationMemory GetTranslationMemory()
	{
		return m_MyTranslationMemory;
	}

	public virtual bool TryDispose()
	{
		bool disposed = false;
		// When the manager handles the resource, its disposed flag is returned; otherwise direct
		// disposal is tried.
		if (GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(m_Guid, HeavyResourceTypes.TM, out disposed))
		{
			GC.KeepAlive(this);
			return disposed;
		}
		return TryDisposeDirect();
	}

	/// <summary>
	///             Touches the session to indicate that it's still used (see <see cref="LastAccessed" />).
	/// </summary>
	public virtual void Touch()
	{
		m_ThreadGuard.Touch();
		// KeepAlive keeps the session reachable until the guard has been updated.
		GC.KeepAlive(this);
	}

	public virtual DateTime LastAccessed
	{
		get
		{
			DateTime lastAccessed = m_ThreadGuard.LastAccessed;
			GC.KeepAlive(this);
			return lastAccessed;
		}
	}
}
