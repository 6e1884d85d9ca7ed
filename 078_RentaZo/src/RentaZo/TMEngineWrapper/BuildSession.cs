/*
 * Adds entries to a translation memory's build session, either through a native engine object or,
 * when none is attached, by passing the call to the memory's own single build session. With a
 * native object, each add runs inside an activity scope from the thread guard and then under a
 * monitor lock on this instance. Inside that lock a running count calls Commit once it reaches
 * 500. ChangeEntry takes the same locked path with a confirm-style storage behavior. Touch and
 * LastAccessed update and read the thread guard's access time.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Bridarix.Utils.Threading;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.EngineWrapper;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper;

public partial class BuildSession : IBuildSession
{
	private ThreadGuard m_ThreadGuard;

	private ThreadGuard.ActivityScope m_ParentActivityScope;

	private TranslationMemory m_MyTranslationMemory;

	private bool m_ReverseIndex;

	private bool m_KoreanSource;

	private bool m_KoreanTarget;

	private bool m_RtlSource;

	private bool m_RtlTarget;

	private string m_MemoryName;

	private int m_EntryCount;

	private SegmentXml m_SegmentXml;

	private bool m_UseContext;

	private bool m_IceSpice;

	private Guid m_Guid;

	internal CultureInfo m_SrcCulture;

	internal CultureInfo m_TrgCulture;

	internal unsafe TMEngine.cBuildSession* m_BuildSessionImpl;

	internal unsafe CommitObjectHolder* m_CommitObjectHolder;

	private TMStorageResult pThreadSafeAddEntry(TMEntry tmEntry, TMStorageBehavior storageBehavior)
	{
		TMStorageResult result = null;
		// The lock covers both the add and the counter, so the increment and the threshold check
		// see one consistent count across threads.
		Monitor.Enter(this);
		try
		{
			result = pAddEntry(tmEntry, storageBehavior);
			// The count is incremented before the comparison, so starting from 0 the 500th add is
			// the first to reach the threshold and run Commit.
			if (++m_EntryCount >= 500)
			{
				Commit();
			}
		}
		finally
		{
			// Releasing in finally frees the lock even when pAddEntry or Commit throws; the
			// exception then propagates with result unused.
			Monitor.Exit(this);
		}
		return result;
	}

	public virtual void Touch()
	{
		m_ThreadGuard.Touch();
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

	public TranslationMemory GetTranslationMemory()
	{
		return m_MyTranslationMemory;
	}

	public virtual unsafe TMStorageResult AddEntry(TMEntry tmEntry, TMStorageBehavior storageBehavior)
	{
		// A null native pointer means this object has no engine session of its own, so the call
		// goes to the memory's single build session while this guard's access time is still
		// refreshed.
		if (m_BuildSessionImpl == null)
		{
			Touch();
			TMStorageResult singleSessionResult = m_MyTranslationMemory.GetMySingleBuildSession().AddEntry(tmEntry, storageBehavior);
			GC.KeepAlive(this);
			return singleSessionResult;
		}
		// The activity scope is held until the method returns, so it covers the locked add.
		using var _ = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
		GC.KeepAlive(this);
		return pThreadSafeAddEntry(tmEntry, storageBehavior);
	}

	public virtual unsafe void ChangeEntry(TMEntry tmEntry)
	{
		if (m_BuildSessionImpl == null)
		{
			Touch();
			m_MyTranslationMemory.GetMySingleBuildSession().ChangeEntry(tmEntry);
			GC.KeepAlive(this);
			return;
		}
		using var _ = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
		// Changes reuse the add path with a confirm behavior, so they also count toward the
		// 500-entry commit threshold.
		pThreadSafeAddEntry(tmEntry, TMStorageBehavior.CreateConfirm());
		GC.KeepAlive(this);
	}

	public virtual void CancelCommit()
	{
		// Only opens and closes an activity scope; no engine work is done here.
		using var _ = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
		GC.KeepAlive(this);
	}
}
