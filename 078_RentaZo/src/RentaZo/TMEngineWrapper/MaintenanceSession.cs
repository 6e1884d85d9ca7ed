/*
 * Wraps a native maintenance session for a translation memory and ties its lifetime to a global
 * heavy-resource manager. The constructor creates a new thread guard, takes an activity scope from
 * the parent guard, registers the instance under a new Guid, and derives context and Korean
 * settings from the memory. TryDispose first asks the manager to unregister and dispose the
 * session by that Guid. When the manager does not handle it, TryDispose falls back to
 * TryDisposeDirect.
 */
using System;
using System.Runtime.InteropServices;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.EngineWrapper;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper;

public partial class MaintenanceSession : IMaintenanceSession, ITryDisposable
{
	private ThreadGuard m_ThreadGuard;

	private ThreadGuard.ActivityScope m_ParentActivityScope;

	private TranslationMemory m_MyTranslationMemory;

	private SegmentXml m_SegmentXml;

	private bool m_KoreanSource;

	private bool m_KoreanTarget;

	private unsafe TMEngine.cMaintenanceSession* m_MaintenanceSessionImpl;

	private TMDumpStatus m_DumpStatus;

	public Guid m_Guid;

	internal unsafe MaintenanceSession(TMEngine.cMaintenanceSession* maintenanceSessionImpl, ThreadGuard parentThreadGuard, TranslationMemory translationMemory)
	{
		m_ThreadGuard = new ThreadGuard();
		m_MyTranslationMemory = translationMemory;
		m_MaintenanceSessionImpl = maintenanceSessionImpl;
		// The parent's activity scope is kept in a field rather than disposed in the constructor.
		m_ParentActivityScope = parentThreadGuard.GetActivityScope();
		Guid guid = (m_Guid = Guid.NewGuid());
		// The Guid is stored before registration because TryDispose looks the resource up by
		// m_Guid.
		GlobalHrLifecycleManagerService.RegisterResourceSafe(m_Guid, this, ResourceOwnershipLevel.One, ResourceDisposalConditions.ConditionForSessions, HeavyResourceTypes.TM);
		// A SegmentXml is created only when the memory uses context; otherwise m_SegmentXml stays
		// null.
		if (m_MyTranslationMemory.m_UseContext)
		{
			m_SegmentXml = new SegmentXml();
		}
		// Only the Korean flags are derived here, from each culture's two-letter ISO language name.
		string twoLetterISOLanguageName = m_MyTranslationMemory.m_SrcCulture.TwoLetterISOLanguageName;
		m_KoreanSource = (twoLetterISOLanguageName == "ko");
		string twoLetterISOLanguageName2 = m_MyTranslationMemory.m_TrgCulture.TwoLetterISOLanguageName;
		m_KoreanTarget = (twoLetterISOLanguageName2 == "ko");
		GC.KeepAlive(this);
	}

	public TranslationMemory GetTranslationMemory()
	{
		return m_MyTranslationMemory;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool TryDispose()
	{
		var isDisposFinished = false;
		// When the manager returns true, its out flag is the result; when it returns false,
		// disposal is done directly.
		if (GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(m_Guid, HeavyResourceTypes.TM, out isDisposFinished))
		{
			GC.KeepAlive(this);
			return isDisposFinished;
		}
		return TryDisposeDirect();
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
}
